/*
 * Opens and closes a door by playing its Open animation forward or backward. It keeps an occlusion
 * portal open until the closing animation has had time to finish, and switches the two door leaves
 * between two shared materials. Activate and Deactivate each fall through to the other, so both
 * act as a toggle. Switches drive the door through those calls and the OnTriggerActivated and
 * OnTriggerDeactivated messages, and CheckBlocSwitchs opens it once every BlocSwitchScript in
 * BlocSwitchs reports activated.
 */
using UnityEngine;

public class PorteScript : MonoBehaviour {
	
	public bool playerInRadius;
	public bool openAtStart;
	public bool open;
	public GameObject[] BlocSwitchs;
	
	Transform doorMesh;
	public AudioClip openSound;
	public AudioClip closeSound;
	
	bool allBlocSwitchesOn;

	public float openIn; //Open X seconds after the activation of the object. The call is only one time.

	OcclusionPortal portal;

    public GameObject m_lock;

    Transform activationTrigger;

    bool isRed;

	// Use this for initialization
	void Start () 
	{
		portal = GetComponentInChildren<OcclusionPortal>();
		
		doorMesh = transform.FindChild("Mesh");
		open = false;
		enabled = false;
		allBlocSwitchesOn = false;

		if(openAtStart)
		{
			Activate();
		}
		
		// Any non-zero value schedules a single Activate after Start.
		if(openIn != 0)
			Invoke("Activate", openIn);

        activationTrigger = transform.FindChild("ActivateTrigger");

        // This runs after any openAtStart activation. It marks the door red when its
        // ActivateTrigger is missing, inactive or has a disabled BoxCollider, or when a
        // Porte-tagged door did not open at start.
        if(activationTrigger == null || !activationTrigger.gameObject.activeInHierarchy || !activationTrigger.GetComponent<BoxCollider>().enabled || (tag == "Porte" && !openAtStart))
        {
            SetToRedColor();
        }
	}

    public void OnTriggerActivated()
    {
        if(isRed)
        {
            SetToGreenColor();
        }
    }

    public void OnTriggerDeactivated()
    {
        if(!isRed)
        {
            SetToRedColor();
        }
    }

    /// <summary>
    /// Red here means propsV2 on both leaves. Only the right leaf's presence is checked, and isRed
    /// changes only when it exists.
    /// </summary>
    public void SetToRedColor()
    {
        if(doorMesh.transform.FindChild("porte1/droite") != null)
        {
            doorMesh.transform.FindChild("porte1/droite").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV2;
            doorMesh.transform.FindChild("porte1/gauche").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV2;
            isRed = true;
        }
    }

    public void SetToGreenColor()
    {
        if(doorMesh.transform.FindChild("porte1/droite") != null)
        {
            doorMesh.transform.FindChild("porte1/droite").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV1;
            doorMesh.transform.FindChild("porte1/gauche").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV1;
            isRed = false;
        }
    }

	public void Activate()
	{
		if(!open)
		{
			// Cancels a portal close still pending from Deactivate, so reopening mid-close keeps
			// the portal open.
			CancelInvoke("PortalClosed");
			portal.open = true;
			// If the animation is still running, for example halfway through closing, its time is
			// kept so the door reverses from where it is.
			if(!doorMesh.GetComponent<Animation>().IsPlaying("Open"))
			{
				doorMesh.GetComponent<Animation>()["Open"].time = 0.0f;
			}
			doorMesh.GetComponent<Animation>()["Open"].speed = 1.0f;
			doorMesh.GetComponent<Animation>().CrossFade("Open");
			
			open = true;
			
			GetComponent<AudioSource>().clip = openSound;
			GetComponent<AudioSource>().Play();

            if(m_lock != null)
            {
                m_lock.gameObject.SetActive(true);
                m_lock.transform.FindChild("Icon").GetComponent<UISprite>().color = new Color32(144, 255, 144, 255);
            }

            if(isRed)
            {
                SetToGreenColor();
            }
		}
		else
		{
			Deactivate();
		}
	}

	public void Deactivate()
	{
		if(open)
		{
			if(!doorMesh.GetComponent<Animation>().IsPlaying("Open"))
			{
			doorMesh.GetComponent<Animation>()["Open"].time = doorMesh.GetComponent<Animation>()["Open"].length;
			}
			doorMesh.GetComponent<Animation>()["Open"].speed = -1.0f;
			doorMesh.GetComponent<Animation>().CrossFade("Open");
			
			open = false;
			
			GetComponent<AudioSource>().clip = closeSound;
			GetComponent<AudioSource>().Play();

			// The portal closes after the full clip length, even when closing started partway
			// through the animation.
			Invoke("PortalClosed", doorMesh.GetComponent<Animation>()["Open"].length);

            if(m_lock != null)
            {
                m_lock.gameObject.SetActive(true);
                m_lock.transform.FindChild("Icon").GetComponent<UISprite>().color = new Color32(255, 64, 64, 255);
            }

            // Doors whose names contain Auto stay green while their ActivateTrigger is active and
            // enabled; all others turn red when closed.
            if(name.Contains("Auto"))
            {
                if(activationTrigger == null || !activationTrigger.gameObject.activeInHierarchy || !activationTrigger.GetComponent<BoxCollider>().enabled)
                {
                    if(!isRed)
                    {
                        SetToRedColor();
                    }
                }
            }
            else
            {
                if(!isRed)
                {
                    SetToRedColor();
                }
            }
		}
		else
		{
			Activate();
		}
	}

	void PortalClosed()
	{
		portal.open = false;
	}
	
	/// <summary>
	/// Opens the door when every BlocSwitchScript becomes on, and toggles it once more when the set
	/// stops being complete; a check while all stay on changes nothing. Objects without the script
	/// count as on.
	/// </summary>
	public void CheckBlocSwitchs()
	{
		if(BlocSwitchs.Length > 0)
		{
			bool allOn = true;
			
	        foreach(GameObject go in BlocSwitchs)
	        {
	            BlocSwitchScript bswScr = go.GetComponent<BlocSwitchScript>();
	
	            if(bswScr != null)
	            {
	                if(!bswScr.activated)
	                {
	                    allOn = false;
	                    break;
	                }
	            }
	        }
			
			if(allOn)
			{
			    if(!allBlocSwitchesOn)
			        Activate();
			    allBlocSwitchesOn = true;
			}       
	        else
	        {
			    if(allBlocSwitchesOn)
				{
					allBlocSwitchesOn = false;
					// Activate toggles, so an open door closes here when a switch drops out of the
					// set.
					Activate();
	            }
	        }    
		}
	}
}
