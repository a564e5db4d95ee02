/*
 * Each frame the code casts a ray from the player's game camera and highlights at most one block
 * (BlocScript) or one switch (InterrupteurController) by showing its activation icon, and it
 * removes the icon from whatever was highlighted before. When Interact is pressed, the highlighted
 * switch or block gets a "FingerHit" message. Highlighting pauses while the player carries a
 * block, is in a kinematic or is in a mini game. Interact presses are still handled during those
 * times. Switches marked laserOnly never get an icon from this code.
 */
using UnityEngine;

public class ActivableController : MonoBehaviour {

	public float interactionDistance = 5f;

	private InterrupteurController activeSwitchScript;


    /// <summary>
    /// Static, so it is shared by every instance; null means no block is highlighted.
    /// </summary>
    public static BlocScript activeCube = null;
	private Controls controlScript;
    private GUIController guiController;

	/// <summary>
	/// Only colliders on these layers can be hit, so objects on other layers do not block the ray.
	/// </summary>
	public LayerMask m_layer;

    private bool leapAskedInteraction;

	// Use this for initialization
	void Start () {
		activeSwitchScript = null;

		// Character/PlayerContainer/Player must exist when Start runs, or this chain fails.
		controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
        // The System object is optional; without it guiController stays null and the tutorial
        // checks in Update are skipped.
        if (GameObject.Find("System") != null)
        {
			guiController = GameObject.Find("System").transform.FindChild("GUI").GetComponent<GUIController>(); 
        }
		
	}
	
	// Update is called once per frame
	void Update () {
		RaycastHit hit;

        if (!controlScript.GetPlayerBlocState() && !controlScript.inKinematic && !controlScript.GetInMiniGame())
        {
            // Only the nearest collider within interactionDistance is considered.
            if (Physics.Raycast(controlScript.gameCamera.transform.position, controlScript.gameCamera.transform.forward, out hit, interactionDistance, m_layer))
            {
                InterrupteurController switchScript = hit.collider.GetComponent<InterrupteurController>();
                BlocScript cubeScript = hit.collider.GetComponent<BlocScript>();
				
                if (cubeScript != null)
                {
                    // Clearing activeCube here lets the check below hand the highlight to the new
                    // block in the same frame.
                    if (activeCube != null && activeCube != cubeScript)
                    {
                        activeCube.GetComponent<BlocScript>().RemoveActivationIcon();
                        activeCube = null;
                    }

                    // A cube hit clears the switch highlight as well, so one Interact never uses both.
                    if (activeSwitchScript != null && activeSwitchScript.laserOnly == false)
                    {
                        activeSwitchScript.RemoveActivationIcon();
                        activeSwitchScript = null;
                    }

				// Nothing is shown while the icon is already on or its "IconTouched" animation
				// plays; activeCube stays null and the check repeats next frame.
				if(cubeScript.activationIcon == false && activeCube == null && cubeScript.icon.GetComponent<Animation>().IsPlaying("IconTouched") == false)
					{
						cubeScript.ShowActivationIcon();
						activeCube = cubeScript;
					}
                }
                else
                {
                    if (activeCube != null)
                    {
                        activeCube.GetComponent<BlocScript>().RemoveActivationIcon();
                        activeCube = null;
                    }

                    if (switchScript != null)
                    {
                        // Looking straight from one switch onto another clears the old icon.
                        if (activeSwitchScript != null && activeSwitchScript != switchScript && activeSwitchScript.laserOnly == false)
                        {
                            activeSwitchScript.RemoveActivationIcon();
                        }
                        // A laserOnly switch is stored but gets no icon. The miss branch below
                        // never clears a laserOnly switch, so it stays stored until another switch
                        // is targeted.
                        activeSwitchScript = switchScript;
                        if (activeSwitchScript.activationIcon == false && activeSwitchScript.laserOnly == false)
                        {
                            activeSwitchScript.ShowActivationIcon();
                        }
                    }
                }
            }
            else
            {
                // The ray hit nothing in range.
                if (activeCube != null)
                {
                    activeCube.GetComponent<BlocScript>().RemoveActivationIcon();
                    activeCube = null;
                }

                if (activeSwitchScript != null)
                {
                    if (activeSwitchScript.laserOnly == false)
                    {
                        activeSwitchScript.RemoveActivationIcon();
                        activeSwitchScript = null;
                    }

                }
            }
        }

		if(InControlSingleton.playerActions != null)
		{
		if (InControlSingleton.playerActions.Interact.WasPressed  && controlScript.inKinematic == false && controlScript.GetCameraTransitionState() == false && controlScript.canControl)
        {

			if (controlScript == null)
            {
			controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
                guiController = GameObject.Find("System").transform.FindChild("GUI").GetComponent<GUIController>();
            }
            leapAskedInteraction = false;

            // The switch must show its icon and not already be activating; clearing it means the
            // player must look at it again before the next press.
            if (activeSwitchScript != null && activeSwitchScript.activationIcon && !activeSwitchScript.IsUnderActivation() && activeSwitchScript.laserOnly == false)
			{
                activeSwitchScript.SendMessage("FingerHit", SendMessageOptions.DontRequireReceiver);
				activeSwitchScript = null;
			}

			if (activeCube != null && activeCube.IsGettingGrabbed() == false)
			{
				bool resetActiveC = false;

				// The carry state is read before FingerHit so it reflects the moment of the press;
				// a block already held is released from activeCube afterwards.
				if (controlScript.GetPlayerBlocState())
				{
					resetActiveC = true;
				}

				activeCube.SendMessage("FingerHit", SendMessageOptions.DontRequireReceiver);
                
                if (guiController != null && guiController.IsActiveTutorial("Bloc"))
                {
                    controlScript.RemoveTutorialNow("Bloc");
                }

                // Bloc2 is removed only if the player holds no block after the message is handled.
                if (controlScript.GetPlayerBlocState() == false && guiController != null && guiController.IsActiveTutorial("Bloc2"))
                {
                    controlScript.RemoveTutorialNow("Bloc2");
                }

				if (resetActiveC)
				{
					activeCube = null;
				}
            }
        }
		}

	}

    /// <summary>
    /// Can return null or a laserOnly switch.
    /// </summary>
    public InterrupteurController GetActiveSwitchScript()
    {
        return activeSwitchScript;
    }


	void OnTriggerEnter(Collider collider){
	}
	
	void OnTriggerExit(Collider collider){
	}

    /// <summary>
    /// Update sets this back to false on every accepted Interact press.
    /// </summary>
    public void LeapAskedInteraction(bool state)
    {
        leapAskedInteraction = state;
    }
}
