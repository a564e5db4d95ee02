/*
 * Makes an object the player can grab and drop. Start caches the player's hand anchors and
 * Controls, records the spawn pose, then disables the component so Update runs only while the bloc
 * is held. ShowActivationIcon and RemoveActivationIcon animate the prompt icon. FingerHit toggles
 * between ActivateBloc and DeactivateBloc, which also set the shared held-bloc state on Controls.
 * While held, Update copies the hand anchor's pose each frame once the grab tween's callback
 * OnCubeInHands clears the transition flag. Kill-zone triggers and teleports reset the bloc and
 * drop it through DeactivateBloc.
 */
using UnityEngine;

public class BlocScript : MonoBehaviour 
{
    public Vector3 respawnPosition;
    public Vector3 respawEulerAngles;
    public Transform respawnParent;
    public Vector3 targetScale = Vector3.one;

    GameObject character;
    GameObject hand;
    Transform handBook;
    public bool activationIcon;
	public bool activateSwitches  = true;
    public GameObject icon;
    Controls controlScript;
    
    UILabel  interactionLabel;

    bool canBeUsed;

    public AudioClip iconActivationSound;
    public AudioClip iconDeactivationSound;
    public AudioClip ActivateButtonSound;

    bool activated;
    
    public Material normalMaterial;
    public Material transparentMaterial;

    public bool isLog;
    public bool isPandora;
    public bool isBook;
    /// <summary>
    /// Reported by GetCurrentCanActivate; false while held and restored from activateSwitches on
    /// drop.
    /// </summary>
    bool _currentCanACtivateSwitches = true;
    public Transform previousParent;
    /// <summary>
    /// True from the start of a grab until the position tween finishes; Update leaves the bloc
    /// alone meanwhile so the tween can move it.
    /// </summary>
    bool inTransition;

    AvoidPlayer m_avoidPlayer;

    public bool GetCurrentCanActivate()
    {
        return _currentCanACtivateSwitches;
    }

    void Start() 
	{
        // The size a respawn grows back to, unless a grow-in is running at that moment.
        targetScale = transform.localScale;
        inTransition = false;

        //save positions
        respawnPosition = transform.position;
        respawEulerAngles = transform.localEulerAngles;
        // A drop, respawn or teleport before any grab puts the bloc back under its own parent.
        previousParent = transform.parent;
        // A bloc not yet grabbed follows the inspector setting too.
        _currentCanACtivateSwitches = activateSwitches;

        //disable script
        enabled = false;

        //find objects
        character = GameObject.Find("Character");
        // Anchors are found by path under the object named Character; book blocs follow the
        // separate HandBook anchor instead of Hand.
        hand = character.transform.FindChild("PlayerContainer").FindChild("Player").FindChild("Hand").gameObject;
        if(isBook)
        {
            handBook = character.transform.FindChild("PlayerContainer").FindChild("Player").FindChild("HandBook");
        }
        controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
        // Replaces any inspector value with the child named Icon.
        icon = transform.FindChild("Icon").gameObject;
        canBeUsed = true;

		activated = false;
        // Builds the label at start so the prompt reads Grab before any interaction.
        ChangeIconString();

	}

    void Update() 
	{
		// Follows the hand only once held and the grab tween has ended.
		if(activated && !inTransition)
		{
			Transform handTrans = hand.transform;
			if(isBook) handTrans = handBook;
			transform.position =handTrans.position;
			// Logs are tipped 90 degrees about X relative to the hand.
			if(isLog) transform.rotation = Quaternion.Euler(handTrans.transform.eulerAngles + new Vector3(90f,0f,0f));
			else transform.rotation = handTrans.rotation;
			// For Pandora blocs this replaces the rotation set just above with the hand angles
			// plus 90 degrees about Y.
			if(isPandora) transform.rotation = Quaternion.Euler(handTrans.transform.eulerAngles + new Vector3(0f,90f,0f));
		}
    }

    public bool IsInHands()
    {
        return activated; 
    }

    public void SetCanBeUsed(bool _state)
    {
        canBeUsed = _state;
    }

    public void ShowActivationIcon() 
	{
		//only activate icon if there are none acitvated blocs or if the currently activated bloc is this script's
        if (canBeUsed)
        {
            // Passes when the player holds nothing, or when the bloc held is this one.
            if (!controlScript.GetPlayerBlocState() || this == Controls.Instance.GetActiveBloc())
            {

                // Skipped when the icon is already up or the bloc is held, so the spawn animation
                // and sound don't restart.
                if (!activationIcon && !activated)
                {
                    ChangeIconString();
                    activationIcon = true;
                    // Cancels a pending hide from RemoveActivationIcon, so an icon shown again
                    // within 0.5 s isn't switched off.
                    CancelInvoke("DeactivateIconNow");
                    icon.SetActive(true);

                    icon.GetComponent<Animation>()["IconSpawn"].time = 0;
                    icon.GetComponent<Animation>()["IconSpawn"].speed = 1;
                    icon.GetComponent<Animation>().Play("IconSpawn");

                    GetComponent<AudioSource>().clip = iconActivationSound;
                    GetComponent<AudioSource>().Play();

                    if(m_avoidPlayer != null)
                    {
                        // While the prompt is shown, this clears the AvoidPlayer flag.
                        m_avoidPlayer.m_avoidPlayer = false;
                    }
                }
            }
        }
    }

    public void RemoveActivationIcon()
    {
        if (activationIcon)
        {
            activationIcon = false;

            // Plays the spawn animation backwards from its end, then hides the icon after 0.5 s.
            icon.GetComponent<Animation>()["IconSpawn"].time = icon.GetComponent<Animation>()["IconSpawn"].length;
            icon.GetComponent<Animation>()["IconSpawn"].speed = -1;
            icon.GetComponent<Animation>().Play("IconSpawn");

            Invoke("DeactivateIconNow", 0.5f);

            GetComponent<AudioSource>().clip = iconDeactivationSound;
            GetComponent<AudioSource>().Play();
        }
    }

    public bool IsGettingGrabbed()
    {
        return inTransition;
    }

    public void DeactivateIconNow()
    {
        icon.GetComponent<Animation>().Stop();
        icon.SetActive(false);
    }

    public void FingerHit()
	{
        // Acts only while the prompt is up and the bloc is usable: a held bloc is dropped,
        // otherwise it is grabbed.
        if (activationIcon && canBeUsed)
		{
			if(activated)
			{
                DeactivateBloc();
			} 
			else if (!activated)
			{
                ActivateBloc();
                icon.GetComponent<Animation>().Play("IconTouched");
                // Hides the icon after the touched animation, 0.4 s later.
                Invoke("DeactivateIconNow", 0.4f);
			}

            GetComponent<AudioSource>().clip = ActivateButtonSound;
            GetComponent<AudioSource>().Play();
            // Delayed 0.2 s, after activated has changed, so the label shows Drop after a grab and
            // Grab after a drop.
            Invoke("ChangeIconString", 0.2f);
		}
    }

    public void ActivateBloc()
    {

        // A grab happens only when the player holds nothing; otherwise the call does nothing.
        if (!controlScript.GetPlayerBlocState() )
        {
            inTransition = true;
            activated = true;
            enabled = true;
            controlScript.SetPlayerHasBloc(true);
            Controls.Instance.SetActiveBloc(this);

            previousParent = transform.parent;
            Transform handTrans = hand.transform;
            if (isBook) handTrans = handBook;
            // A trigger collider and a kinematic body keep the held bloc from pushing or being
            // pushed.
            GetComponent<BoxCollider>().isTrigger = true;

            Quaternion rotT = handTrans.transform.rotation;
            if(isLog) rotT = Quaternion.Euler(handTrans.transform.eulerAngles + new Vector3(90f,0f,0f));
            else if(isPandora) rotT = Quaternion.Euler(handTrans.transform.eulerAngles + new Vector3(0f,90f,0f));
            // Parenting to the hand makes the tween to local zero move the bloc onto the hand over
            // 0.2 s; OnCubeInHands then restores the old parent and Update takes over.
            transform.parent = handTrans;
            UITweener uitween = TweenPosition.Begin(this.gameObject,0.2f,Vector3.zero);
            transform.rotation = rotT;
            EventDelegate.Set(uitween.onFinished,OnCubeInHands);

            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Renderer>().sharedMaterial = transparentMaterial;
            // A held bloc can't activate switches.
            _currentCanACtivateSwitches = false;
            if(isLog)
            {
                Controls.Instance.SetHasLog(true);
                Controls.Instance.SetHasPandoraBox(false);

                // Level4 plays one log dialog; every other level plays the two-line one.
                if(Application.loadedLevelName =="Level4") Controls.Instance.PlayDialog(new string[]{"PickUpLog1"},0f,false,false);
                else Controls.Instance.PlayDialog(new string[]{"PickUpLog_Level5_1","PickUpLog_Level5_2"},0f,false,false);

            }
            else if(isPandora)
            {
                Controls.Instance.SetHasLog(false);
                Controls.Instance.SetHasPandoraBox(true);
                if(m_avoidPlayer != null) m_avoidPlayer.OnPickup();
            }
            else if(isBook)
            {
                // The dialog key comes from the object name, e.g. a bloc named Diary plays
                // "PickupDiary1".
                Controls.Instance.PlayDialog(new string[]{"Pickup" + transform.name+ "1"},0.5f,false,false);

            }

        }
    }
    Quaternion GetClosestRotation(Transform _anchorToUse)
    {
        Quaternion rot = _anchorToUse.rotation;
		
        float yAngle = _anchorToUse.eulerAngles.y;
        
		if(!isLog)
        {
			if(!isBook)
			{
            	if(!isPandora)
            	{
		            float angles = _anchorToUse.eulerAngles.y;
		            yAngle = Mathf.Round(angles / 90) * 90;
            	}

        	}
        }

        rot = Quaternion.Euler(0, yAngle, 0);

        return rot;
    }

    public void OnCubeInHands()
    {
        // Also called by DeactivateBloc, so a drop during the grab tween still restores the parent
        // and removes the tween.
        inTransition = false;
        transform.parent = previousParent;
        if(GetComponent<TweenPosition>()!= null)
        {
            Destroy(GetComponent<TweenPosition>());
        }
    }

    public void DeactivateBloc()
	{
        OnCubeInHands();
        activated = false;
        enabled = false;
        // Clears the player's held state, log and Pandora's box flags only if this bloc is the one
        // held.
        if(controlScript.GetActiveBloc() == this)
        {
        	controlScript.SetPlayerHasBloc(false);
        	Controls.Instance.SetActiveBloc(null);
        	Controls.Instance.SetHasLog(false);
        	Controls.Instance.SetHasPandoraBox(false);
        }
        // Physics, material and solid collider are restored for the dropped bloc.
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Renderer>().sharedMaterial = normalMaterial;
        
	
        _currentCanACtivateSwitches = activateSwitches;
        GetComponent<BoxCollider>().isTrigger = false;
        // The prompt must be shown again before the next FingerHit can act.
        activationIcon = false;

        if(m_avoidPlayer != null) m_avoidPlayer.OnDrop();
    }

    public void ChangeIconString()
    {

        if(interactionLabel == null)
        {
            // Cached on first call; inactive children are searched too, since the icon may be
            // hidden.
            interactionLabel = transform.GetComponentsInChildren<UILabel>(true)[0];
        }

        if (interactionLabel != null && MenuController.GetInstance() != null)
        {
            // NGUI colour tags wrap the interaction key, then a localized Drop or Grab on a new
            // line, chosen by the held state.
            interactionLabel.text = "[22FF22]" + MenuController.GetInstance().GetInteractionKey() + "[77FFFF]\n" + Localization.Get((activated)? "Drop" : "Grab");
        }

    }

       //Respawn
    void OnTriggerEnter(Collider collider) 
		{
		  if (collider.name == "KillZone" || collider.name == "KillZoneCube")
		  {
				// Only kill zones parented under an object named KillZones cause a respawn.
				if(collider.transform.parent.name == "KillZones")
				{
					RespawnCubeNow();
				}

		  }
     }
     
    public void RespawnCubeNow()
    {
		// Physics is paused and velocity cleared so nothing moves the bloc while it is placed
		// back.
		enabled = false;
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		icon.GetComponent<Animation>().Stop();
		transform.position = respawnPosition;
		transform.localEulerAngles = respawEulerAngles;
		enabled = true;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().useGravity = true;
        // Drops the bloc if held; forcing activationIcon true lets RemoveActivationIcon run its
        // reverse animation and scheduled hide.
        DeactivateBloc();
        activationIcon = true;
        RemoveActivationIcon();
        activated = false;

        // Shrinks to 1% and grows back over 0.2 s, e.g. scale 2 starts at 0.02. A respawn during a
        // grow-in aims at that grow-in's end, not at the small scale it has reached.
        TweenScale growIn = GetComponent<TweenScale>();
        targetScale = (growIn != null && growIn.enabled) ? growIn.to : transform.localScale;
        transform.localScale = targetScale * 0.01f;
        TweenScale.Begin(gameObject,0.2f,targetScale);
    }

    public void TeleportToPosition(Vector3 _newPosition)
    {
        // Same reset as a respawn, but to the given position, keeping rotation and scale.
        enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        icon.GetComponent<Animation>().Stop();

        transform.position = _newPosition;
        enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().useGravity = true;
        DeactivateBloc();
        activationIcon = true;
        RemoveActivationIcon();
        activated = false;
    }

    public void OnEnable()
    {
        // Fetched on each enable; null when there is no AvoidPlayer, which every caller checks.
        m_avoidPlayer = GetComponent<AvoidPlayer>();
    }
}
