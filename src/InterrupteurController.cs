/*
 * Drives an in-world switch and the objects it controls. The icon is shown and hidden as the
 * player comes in or out of reach. A finger touch, a laser hit or a GUI call flips the switch by
 * running ActivateSwitch or DeactivateSwitch, chosen by the activated flag. Each pass sends the
 * listed MONO_Messenger components, turns objects on or off, destroys others, and handles each
 * objectsToActivate entry by its tag or components: doors, saws, lasers, platforms and similar.
 * The canBeUsed and busy flags gate repeat use, UpdateStrings fills the localized prompt, and the
 * static AskForKineEvent schedules a delayed Activate on one object.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MONO_Messenger : MonoBehaviour
{
	public GameObject target;
	public string methodName;
	/// <summary>
	/// Send never reads this value. The callers in this file use RequestToSend when it is above
	/// zero and call Send at once otherwise.
	/// </summary>
	public float delay;
	/// <summary>
	/// When set, Send turns an inactive target on before messaging it; otherwise an inactive target
	/// is messaged as it stands.
	/// </summary>
	public bool forceActive;
	[HideInInspector]
	public string name = "Notify";

    public void Activate()
    {
        Send();
    }

	public void RequestToSend()
	{
		// Hands this messenger to Utils.instance.MessengerSend as a one-element array; nothing is
		// sent here directly.
		Utils.instance.MessengerSend(new[]{ this });
	}

	public void Send()
	{
		// A null target makes Send a no-op.
		if (this.target != null) {
			if (this.target.activeSelf == false && this.forceActive) {
				this.target.SetActive(true);
			}
			// SendMessage is called without options, so Unity logs an error when no component on
			// target has a method named methodName.
			this.target.SendMessage(this.methodName);
		}
	}
}

public class InterrupteurController : MonoBehaviour {

    public GameObject player; 
    /// <summary>
    /// True while the icon is shown. FingerHit refuses input unless it is set, so touching needs
    /// ShowActivationIcon to have run first.
    /// </summary>
    public bool activationIcon;
    private GameObject icon;

    /// <summary>
    /// When above zero, busy is set for this many seconds after each use, but only while canBeUsed
    /// is still true at that moment.
    /// </summary>
    public float delayBetween; //Some switches cannot be used 2 times in a short time

    /// <summary>
    /// Gates icon display and all three input paths: FingerHit, LaserHit and ActivateFromGUI.
    /// </summary>
    public bool canBeUsed;
    /// <summary>
    /// Selects which of ActivateSwitch or DeactivateSwitch the next input runs, so every input
    /// toggles the switch.
    /// </summary>
    public bool activated;

    /// <summary>
    /// Cleared by the input handlers after their first use. DeactivateSwitch also clears canBeUsed,
    /// but only when objectsToActivate has entries.
    /// </summary>
    public bool usableOnce;
    public bool destroyOnUse;

	/// <summary>
	/// Icon show and hide do nothing unless Controls.Instance.hasBlowTorch. Since FingerHit needs
	/// the icon, a touch needs the torch too, while LaserHit and ActivateFromGUI do not check it.
	/// </summary>
	public bool requiresBlowTorch;

    /// <summary>
    /// Sent in array order before anything else happens on activation; one with a delay goes through Utils.
    /// </summary>
    public MONO_Messenger[] messagesOnActivate;
    /// <summary>
    /// Sent first by DeactivateSwitch, following the same delay rule as messagesOnActivate.
    /// </summary>
    public MONO_Messenger[] messagesOnDeactivate;

    /// <summary>
    /// Each entry is handled by tag or component in both switch directions; see the dispatch inside
    /// ActivateSwitch and DeactivateSwitch.
    /// </summary>
    public GameObject[] objectsToActivate;
    /// <summary>
    /// Turned on by ActivateSwitch and off by DeactivateSwitch, with no tag dispatch; only an entry
    /// named ActivateTrigger also notifies its parent.
    /// </summary>
    public GameObject[] objectsToEnableOnly;
    public GameObject[] objectsToDestroy;
	public string[] dialogToActivate;
	public bool dialogsCanRepeat;
    public float dialogTimeStart;

    /// <summary>
    /// These hold the component of the last matching target only, overwritten for each entry of
    /// objectsToActivate.
    /// </summary>
    ScieScript scieToActivateScript;
    PorteScript porteToActivateScript;
    Laser_H_Controller laserToActivateScript;
    MovingPlatformController liftToActivateScript;

    public AudioClip iconActivationSound;
    public AudioClip iconDeactivationSound;
    public AudioClip ActivateButtonSound;

    /// <summary>
    /// The most recent Kinematic target; ResetCamera hides this object, so it must have been set by
    /// an earlier activation.
    /// </summary>
    GameObject kineToActivate;

    public bool ignoreLaser;
    Controls controlScript;
	/// <summary>
	/// Assigned only by UpdateStrings, so it stays null until that first runs.
	/// </summary>
	UILabel interactionLabel;

    public bool laserOnly;
    /// <summary>
    /// True during the delayBetween cooldown; NoLongerBusy clears it through Invoke.
    /// </summary>
    bool busy;

    void Awake()
    {
        // Requires a child named Icon; without it FindChild returns null and this line throws.
        icon = transform.FindChild("Icon").gameObject;
        activationIcon = false;
        icon.SetActive(false);
    }

    void Start()
    {
        // The label is filled 0.2 seconds after Start; ShowActivationIcon also refreshes it before
        // use.
        Invoke("UpdateStrings", 0.2f);
        player = Controls.Instance.gameObject;
        controlScript = Controls.Instance;
    }

    public void OnEnable()
    {
    }

	public void ShowActivationIcon()
	{
		if(canBeUsed && !busy)
		{
			if(!requiresBlowTorch || Controls.Instance.hasBlowTorch)
			{
                // Refreshes interactionLabel first, since the next line needs it assigned.
                UpdateStrings();
                interactionLabel.spacingY = 20;

				activationIcon = true;

				// Cancels a hide still pending from RemoveActivationIcon, which would otherwise
				// switch off the icon just shown.
				CancelInvoke("DeactivateIconNow");

				icon.SetActive(true);
				// Restarting at time 0 with speed 1 plays the spawn animation forward from its
				// start, even if it was last played in reverse.
				icon.GetComponent<Animation>()["IconSpawn"].time = 0.0f;
				icon.GetComponent<Animation>()["IconSpawn"].speed = 1.0f;
				icon.GetComponent<Animation>().Play("IconSpawn");

				// The sound plays only when the icon is active in the hierarchy, which also needs
				// every parent to be active.
				if(icon.activeInHierarchy)
				{
					GetComponent<AudioSource>().clip = iconActivationSound;
					GetComponent<AudioSource>().Play();
				}
			}
		}
	}

	public void RemoveActivationIcon()
	{
	    // Uses the same blow torch condition as ShowActivationIcon, but not the canBeUsed or busy
	    // checks, so a shown icon can always be withdrawn.
	    if(!requiresBlowTorch || Controls.Instance.hasBlowTorch)
		{
			activationIcon = false;

			// Starting at the clip's end with speed -1 plays the spawn animation backwards.
			// DeactivateIconNow then hides the icon 0.5 seconds later.
			icon.GetComponent<Animation>()["IconSpawn"].time = icon.GetComponent<Animation>()["IconSpawn"].length;
			icon.GetComponent<Animation>()["IconSpawn"].speed = -1.0f;
			icon.GetComponent<Animation>().Play("IconSpawn");

			Invoke("DeactivateIconNow", 0.5f);

			if(icon.activeInHierarchy)
			{
				GetComponent<AudioSource>().clip = iconDeactivationSound;
				GetComponent<AudioSource>().Play();
			}
		}
	}

    public void DeactivateIconNow()
    {
        icon.GetComponent<Animation>().Stop();
        icon.SetActive(false);

        activationIcon = false;
    }

    public void DeactivateSwitch()
    {
        // Messengers go out before anything else changes, while activated still reads true.
        if(messagesOnDeactivate != null)
        {
            if(messagesOnDeactivate.Length > 0)
            {
                for(int i = 0; i < messagesOnDeactivate.Length; i++)
                {
                    if(messagesOnDeactivate[i].delay > 0f)
                        messagesOnDeactivate[i].RequestToSend();
                    else
                        messagesOnDeactivate[i].Send();
                }
            }
        }

        // Read once here and acted on only at the very end, so every step below runs before the
        // switch is destroyed.
        bool destroyAfter = false;
        if(destroyOnUse)
        {
            destroyAfter = true;
        }

		activated = false;

		for(int i = 0; i < objectsToEnableOnly.Length; i++)
		{
			if(objectsToEnableOnly[i] != null)
			{
				objectsToEnableOnly[i].gameObject.SetActive(false);

                // An entry named ActivateTrigger tells its parent. PorteScript answers
                // OnTriggerDeactivated by setting its door leaves to its red material.
                if(objectsToEnableOnly[i].name == "ActivateTrigger" && objectsToEnableOnly[i].transform.parent != null) objectsToEnableOnly[i].transform.parent.SendMessage("OnTriggerDeactivated", SendMessageOptions.DontRequireReceiver);
			}
		}

		for(int i = 0; i < objectsToDestroy.Length; i++)
		{
			if(objectsToDestroy[i] != null)
			{
				Destroy(objectsToDestroy[i]);
			}
		}

        if(objectsToActivate.Length > 0)
        {
            // This usableOnce check applies only when there are targets; the input handlers clear
            // canBeUsed afterwards in any case.
            if(usableOnce)
            {
                canBeUsed = false;
            }

            if(objectsToActivate.Length > 0)
            {
                foreach(GameObject go in objectsToActivate)
                {
                    if(go != null)
                    {
                        if(go.activeInHierarchy == false)
                        {
                            // These named objects are turned on even when deactivating, and the
                            // tag dispatch below still runs on them.
                            if(go.name == "BlowTorch" || go.name == "TrapCut1" || go.name == "CutTrap2_Mesh" || go.name == "CutTrap3_Mesh" || go.name == "BlowTorchUse1" || go.name == "EnableCosmosRoom")
                            {
                                go.SetActive(true);
                            }
                        }

                        // Tags are tested in order and the first match wins. For example, a Porte
                        // target calls PorteScript.Deactivate, which opens the door if it was
                        // already closed, so doors toggle.
                        if(go.tag == "Scie")
                        {
                            scieToActivateScript = go.GetComponent<ScieScript>();
                            scieToActivateScript.Deactivate();
                        }
                        else
                        {
                            if(go.tag == "Porte")
                            {
                                porteToActivateScript = go.GetComponent<PorteScript>();
                                porteToActivateScript.Deactivate();
                            }
                            else
                            {
                                if(go.tag == "Laser")
                                {
                                    laserToActivateScript = go.GetComponent<Laser_H_Controller>();

                                    // Lasers and platforms toggle on their own activated state, so
                                    // activating and deactivating the switch act on them the same
                                    // way.
                                    if(laserToActivateScript.activated)
                                    {
                                        laserToActivateScript.Deactivate();
                                    }
                                    else
                                    {
                                        laserToActivateScript.Activate();
                                    }
                                }
                                else
                                {
                                    if(go.tag == "Lift" || go.tag == "MovingPlatform")
                                    {
                                        liftToActivateScript = go.GetComponent<MovingPlatformController>();

                                        if(liftToActivateScript.activated)
                                        {
                                            liftToActivateScript.Deactivate();
                                        }
                                        else
                                        {
                                            liftToActivateScript.Activate();
                                        }

                                        // A Lift target locks the switch and hides the icon 0.5
                                        // seconds later; SetCanBeUsed(true) makes it usable again.
                                        if(go.tag == "Lift")
                                        {
                                            canBeUsed = false;
                                            Invoke("DeactivateIconNow", 0.5f);
                                        }
                                    }
                                    else
                                    {
                                        if(go.tag == "Kinematic")
                                        {
                                            kineToActivate = go.gameObject;

                                            KineScript kineScr = kineToActivate.GetComponent<KineScript>();
                                            kineScr.Play();
                                        }
                                        else
                                        {
                                            if(go.tag == "Timer" || go.tag == "LightMirror")
                                            {
                                                // Called without options, so Unity logs an error
                                                // when no receiver exists; Bridge and Teleporter
                                                // below pass DontRequireReceiver.
                                                go.SendMessage("Activate");
                                            }
                                            else
                                            {
												if(go.tag == "Objective")
												{
													go.SendMessage("Activate");
												}
											   else
												{
													if(go.tag == "Bridge")
													{
														go.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
													}
													else if(go.tag == "Teleporter")
													{
														go.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
													}
                                                    else if(go.tag == "Keycode")
                                                    {
                                                        go.SetActive(true);
                                                    }
                                                    else if(go.tag == "Trigger")
                                                    {
                                                        // Trigger targets are turned off here and turned
                                                        // back on by ActivateSwitch.
                                                        go.SetActive(false);
                                                    }
                                                    else
                                                    {
                                                        // Untagged fallback: an occlusion portal is turned
                                                        // on and has its open flag flipped, a
                                                        // RealtimeCeilingLight is activated, and anything
                                                        // else is turned off.
                                                        if(go.GetComponent<OcclusionPortal>() != null)
                                                        {
                                                            go.SetActive(true);
                                                            go.GetComponent<OcclusionPortal>().open =! go.GetComponent<OcclusionPortal>().open;
                                                        }
                                                        else if(go.GetComponent<RealtimeCeilingLight>() != null)
                                                        {
                                                            go.GetComponent<RealtimeCeilingLight>().Activate();
                                                        }
                                                        else 
                                                        {
	                                                        go.SetActive(false);
                                                        }
                                                    }
												}
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Uses the GameObject's name. Objects whose names contain Key, the one named Donation,
            // and any without a Mesh child keep their material. Pupitre and Flower swap
            // Desk/Red_btn to propsV1_Unlit, others swap Mesh to propsV1, and ActivateSwitch
            // applies the V2 counterparts.
            if(!name.Contains("Key") && name != "Donation" && transform.FindChild("Mesh") != null)
            {
                if(name.Contains("Pupitre") || name == "Flower")
                {
                    transform.FindChild("Desk/Red_btn").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV1_Unlit;
                }
                else
                    transform.FindChild("Mesh").GetComponent<Renderer>().sharedMaterial = Controls.propsV1;
            }
        }

        // With delayBetween 2, FingerHit and ShowActivationIcon are refused for two seconds.
        // LaserHit and ActivateFromGUI do not check busy. A switch whose canBeUsed was just
        // cleared, for example by a Lift target, is not marked busy.
        if(delayBetween > 0)
        {
            if(canBeUsed)
            {
                busy = true;
                Invoke("NoLongerBusy", delayBetween);
            }
        }

        if(destroyAfter)
        {
            Destroy(gameObject);
        }
    }

    public void NoLongerBusy()
    {
        busy = false;
    }

    /// <summary>
    /// Reports true while the IconTouched animation started by FingerHit is playing or while the
    /// cooldown runs.
    /// </summary>
    public bool IsUnderActivation()
    {
        bool isIt = false;

        if(icon.GetComponent<Animation>().IsPlaying("IconTouched") || busy)
        {
            isIt = true;
        }

        return isIt;
    }
    /// <summary>
    /// Undoes a Kinematic target's takeover. It hides kineToActivate, re-enables the player's
    /// PlayerCamera camera and listener, clears inKinematic and turns the environment camera back
    /// on.
    /// </summary>
    public void ResetCamera()
    {
        Debug.Log("Ingame");
        kineToActivate.SetActive(false);
        player.transform.FindChild("PlayerCamera").gameObject.GetComponent<Camera>().enabled = true;
        player.transform.FindChild("PlayerCamera").gameObject.GetComponent<AudioListener>().enabled = true;

        controlScript.inKinematic = false;
        controlScript.envCamera.GetComponent<Camera>().enabled = true;

    }

    public void ActivateSwitch()
    {
        // Messengers go out while activated still holds its old value.
        if(messagesOnActivate != null)
        {
            if(messagesOnActivate.Length > 0)
            {
                for(int i = 0; i < messagesOnActivate.Length; i++)
                {
                    if(messagesOnActivate[i].delay > 0f)
                        messagesOnActivate[i].RequestToSend();
                    else
                        messagesOnActivate[i].Send();
                }
            }
        }

        activated = true;

        bool destroyAfter = false;
        if(destroyOnUse)
        {
            destroyAfter = true;
        }

        // dialogToActivate must not be null, since its Length is read directly.
        if(dialogToActivate.Length > 0)
        {
            // Covers a call made before Start has assigned controlScript.
            if(controlScript == null)
            {
                controlScript = Controls.Instance;
            }
			
            // Zero or less plays the dialog at once; otherwise InGameUIManager delays it by
            // dialogTimeStart seconds on an object of its own, which outlives a switch destroyed on use.
            if(dialogTimeStart <= 0)
			    InGameUIManager.Instance.PlayDialog(dialogToActivate, 0, dialogsCanRepeat, false, false);
            else
            {
                InGameUIManager.Instance.PlayDialog(dialogToActivate, dialogTimeStart, dialogsCanRepeat, false, false);
            }
        }

        if(objectsToEnableOnly != null)
        {
            if(objectsToEnableOnly.Length > 0)
            {
                for(int i = 0; i < objectsToEnableOnly.Length; i++)
                {
                    if(objectsToEnableOnly[i] != null)
                    {
                        objectsToEnableOnly[i].gameObject.SetActive(true);

                        if(objectsToEnableOnly[i].name == "ActivateTrigger" && objectsToEnableOnly[i].transform.parent != null) objectsToEnableOnly[i].transform.parent.SendMessage("OnTriggerActivated", SendMessageOptions.DontRequireReceiver);
					}
                }
            }
        }

        for(int i = 0; i < objectsToDestroy.Length; i++)
        {
            if(objectsToDestroy[i] != null)
            {
                Destroy(objectsToDestroy[i]);
            }
        }

        if(objectsToActivate.Length > 0)
        {
            foreach(GameObject go in objectsToActivate)
            {
                if(go != null)
                {
                    if(go.activeInHierarchy == false)
                    {
                        // The same forced-on list as in DeactivateSwitch, plus objects named Icon.
                        if(go.name == "BlowTorch" || go.name == "TrapCut1" || go.name == "CutTrap2_Mesh" || go.name == "CutTrap3_Mesh" || go.name == "BlowTorchUse1" || go.name == "Icon" || go.name == "EnableCosmosRoom")
                        {
                            go.SetActive(true);
                        }
                    }

                    // Same tag order as DeactivateSwitch, with some differences: Scie and Porte
                    // get Activate (Porte still toggles), Objective tolerates a missing receiver,
                    // Bridge is turned on first, and Trigger is turned on.
                    if(go.tag == "Scie")
                    {
                        scieToActivateScript = go.GetComponent<ScieScript>();
                        scieToActivateScript.Activate();
                    }
                    else
                    {
                        if(go.tag == "Porte")
                        {
                            porteToActivateScript = go.GetComponent<PorteScript>();
                            porteToActivateScript.Activate();
                        }
                        else
                        {
                            if(go.tag == "Laser")
                            {
                                laserToActivateScript = go.GetComponent<Laser_H_Controller>();

                                if(laserToActivateScript.activated)
                                {
                                    laserToActivateScript.Deactivate();
                                }
                                else
                                {
                                    laserToActivateScript.Activate();
                                }
                            }
                            else
                            {
                                if(go.tag == "Lift" || go.tag == "MovingPlatform")
                                {
                                    liftToActivateScript = go.GetComponent<MovingPlatformController>();

                                    if(liftToActivateScript.activated)
                                    {
                                        liftToActivateScript.Deactivate();
                                    }
                                    else
                                    {
                                        liftToActivateScript.Activate();
                                    }

                                    if(go.tag == "Lift")
                                    {
                                        canBeUsed = false;
                                        Invoke("DeactivateIconNow", 0.5f);
                                    }
                                }
                                else
                                {
                                    if(go.tag == "Kinematic")
                                    {
                                        kineToActivate = go.gameObject;

                                        KineScript kineScr = kineToActivate.GetComponent<KineScript>();
                                        kineScr.Play();
                                    }
                                    else
                                    {
                                        if(go.tag == "Timer" || go.tag == "LightMirror")
                                        {
                                            go.SendMessage("Activate");
                                        }
                                        else
                                        {
											if(go.tag == "Objective")
											{
												go.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
											}
											
											else
											{
												if(go.tag == "Bridge")
												{
													go.SetActive(true);
													go.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
												}
												else if(go.tag == "Teleporter")
												{
													go.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
												}
                                                else if(go.tag == "Keycode")
                                                {
                                                    go.SetActive(true);
                                                }
                                                else if(go.tag == "Trigger")
                                                {
                                                    go.SetActive(true);
                                                }
                                                else if(go.GetComponent<RealtimeCeilingLight>() != null)
                                                {
                                                    go.GetComponent<RealtimeCeilingLight>().Activate();
                                                }
                                                else 
                                                {
	                                                go.SetActive(true);
                                                    if(go.name == "ActivateTrigger" && go.transform.parent != null) go.transform.parent.SendMessage("OnTriggerActivated", SendMessageOptions.DontRequireReceiver);
                                                }
											}
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Runs after the tag branch and independently of it, so any target carrying an
                    // OcclusionPortal has its open flag flipped, whatever its tag.
                    if(go.GetComponent<OcclusionPortal>() != null)
                    {
                        go.SetActive(true);
                        go.GetComponent<OcclusionPortal>().open =! go.GetComponent<OcclusionPortal>().open;
                    }
                }
            }
        }

        // Same material rule as DeactivateSwitch with V2 materials, but this path also requires a
        // Renderer on Mesh.
        Transform mesh = transform.FindChild("Mesh");
        if(!name.Contains("Key") && name != "Donation" && mesh != null && mesh.GetComponent<Renderer>() != null)
        {
            if(name.Contains("Pupitre") || name == "Flower")
            {
                transform.FindChild("Desk/Red_btn").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV2_Unlit;
            }
            else
                transform.FindChild("Mesh").GetComponent<Renderer>().sharedMaterial = Controls.propsV2;
        }

        if(controlScript != null)
        {
            // Runs on every activation whenever controlScript is set.
            controlScript.RemoveTutorialNow("FirstGunSwitch");
        }

        // Same cooldown rule as in DeactivateSwitch; usableOnce is left to the input handlers
        // here.
        if(delayBetween > 0)
        {
            if(canBeUsed)
            {
                busy = true;
                Invoke("NoLongerBusy", delayBetween);
            }
        }

        if(destroyAfter)
        {
            Destroy(gameObject);
        }

    }
    
    /// <summary>
    /// Plays the switch's dialogs at once, with no dialogTimeStart delay and no switch state
    /// change.
    /// </summary>
    public void PlayDialogNow()
    {
		InGameUIManager.Instance.PlayDialog(dialogToActivate, 0, dialogsCanRepeat, false, false);
    }

    /// <summary>
    /// Schedules an Activate call on eventAsked after time seconds. For example, with time 2 on a
    /// Porte object, PorteScript.Activate runs two seconds later and toggles the door. A null
    /// object does nothing.
    /// </summary>
    public static void AskForKineEvent(GameObject eventAsked, float time)
    {
        if(eventAsked != null)
        {
            // A DialogController is scheduled in addition to whatever the tag dispatch below
            // picks.
            DialogController dialScr = eventAsked.GetComponent<DialogController>();
			if(dialScr != null)
			{
                dialScr.Invoke("Activate", time);
			}	
        }

        if(eventAsked != null)
        {
            if(eventAsked.tag == "Porte")
            {
                eventAsked.GetComponent<PorteScript>().Invoke("Activate", time);
            }
            else
            {
                if(eventAsked.tag == "Laser")
                {
					// A LightLaserController takes precedence; otherwise a Laser_H_Controller must
					// be present.
					LightLaserController scr = eventAsked.GetComponent<LightLaserController>();
					if(scr != null)
					{
						eventAsked.GetComponent<LightLaserController>().Invoke("Activate", time);
					}
					else
					{
						eventAsked.GetComponent<Laser_H_Controller>().Invoke("Activate", time);
					}
                }
                else
                {
                    if(eventAsked.tag == "Scie")
                    {
                        eventAsked.GetComponent<ScieScript>().Invoke("Activate", time);
                    }
                    else
                    {
                        // Only the MovingPlatform tag is handled here; a Lift-tagged object falls
                        // through to the component checks.
                        if(eventAsked.tag == "MovingPlatform")
                        {
                            eventAsked.GetComponent<MovingPlatformController>().Invoke("Activate", time);
                        }
                        else
                        {   
							if(eventAsked.tag == "Bridge")
							{
								eventAsked.GetComponent<BridgeController>().Invoke("Activate", time);
							}
                            else
                            if(eventAsked.tag == "Teleporter")
							{
								eventAsked.GetComponent<TeleporterController>().Invoke("Activate", time);
							}
                            else
							if(eventAsked.tag == "Objective")
							{
								eventAsked.GetComponent<ObjectiveController>().Invoke("Activate", time);
							}
                            else
                            if(eventAsked.GetComponent<DestroyObjects>())
                            {
                                eventAsked.GetComponent<DestroyObjects>().Invoke("Activate", time);
                            }
                            else
                            if(eventAsked.GetComponent<PlayAnimation>())
                            {
                                eventAsked.GetComponent<PlayAnimation>().Invoke("Activate", time);
                            }
                            else if(eventAsked.GetComponent<DoorLock>())
                            {
                                eventAsked.GetComponent<DoorLock>().Invoke("Activate", time);
                            }
                            else if(eventAsked.GetComponent<MONO_Messenger>())
                            {
                                // Sent at once: time is ignored, and so is the messenger's own
                                // delay.
                                eventAsked.GetComponent<MONO_Messenger>().Send();
                            }
                            else if(eventAsked.GetComponent<FallingTilesController>())
                            {
                                eventAsked.GetComponent<FallingTilesController>().Invoke("Activate", time);
                            }
                            else if(eventAsked.GetComponent<RealtimeCeilingLight>() != null)
                            {
                                eventAsked.GetComponent<RealtimeCeilingLight>().Invoke("Activate", time);
                            }
                            else
                            {
                                // An object already active in the hierarchy is left unchanged.
                                if(eventAsked.activeInHierarchy == false)
                                {
                                    eventAsked.gameObject.SetActive(true, time);

                                    // The parent is notified at once, not after time.
                                    if(eventAsked.name == "ActivateTrigger" && eventAsked.transform.parent != null) eventAsked.transform.parent.SendMessage("OnTriggerActivated", SendMessageOptions.DontRequireReceiver);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Needs only canBeUsed and !ignoreLaser; busy and the icon are not checked, so a laser can
	/// flip the switch during the cooldown.
	/// </summary>
	public void LaserHit()
	{
	    if(canBeUsed)
		{
	        if(!ignoreLaser)
	        {
				if(activated)
	            {
					DeactivateSwitch();
	            }
	            else
	            {
	                if(!activated)
	                {
	                    ActivateSwitch();
	                }
	            }

	            // The button sound plays after the toggle, including when the switch destroyed
	            // itself on use.
	            GetComponent<AudioSource>().clip = ActivateButtonSound;
	            GetComponent<AudioSource>().Play();

	            if(usableOnce)
	            {
	                canBeUsed = false;
	            }
			}
        }
	}

    public void FingerHit()
    {
        // All three conditions are needed, so a touch works only while the icon is shown and
        // outside the cooldown.
        if(activationIcon && canBeUsed && !busy)
        {
			if(activated)
            {
				DeactivateSwitch();
            }
            else
            {
                if(!activated)
                {
                    ActivateSwitch();
                }
            }

            // IconTouched is the animation IsUnderActivation watches.
            icon.GetComponent<Animation>().CrossFade("IconTouched");

            GetComponent<AudioSource>().clip = ActivateButtonSound;
            GetComponent<AudioSource>().Play();

            if(usableOnce)
            {
                canBeUsed = false;
            }

			// Hides the icon 0.4 seconds after the touch.
			Invoke("DeactivateIconNow", 0.4f);
        }
    }
    /// <summary>
    /// Toggles like the other handlers but plays no sound and leaves the icon alone.
    /// </summary>
    public void ActivateFromGUI()
    {
        if(canBeUsed)
        {
			if(activated)
            {
				DeactivateSwitch();
            }
            else
            {
                ActivateSwitch();
            }
            
            if(usableOnce)
            {
                canBeUsed = false;
            }
        }
    }

    public static void UpdateAllStrings()
    {
        // FindObjectsOfType returns only active, loaded switches; inactive ones keep their old
        // label.
        InterrupteurController[] swScr = FindObjectsOfType(typeof(InterrupteurController)) as InterrupteurController[];

        for(int i = 0; i < swScr.Length; i++)
        {
            swScr[i].UpdateStrings();
        }
    }

    public void UpdateStrings()
    {
        // Default localization key; the checks below replace it by GameObject name.
        string value = "Activate";

        if(gameObject.name == "BlowTorch")
        {
            // Once the blow torch is recorded in PlayerPrefs, the BlowTorch switch removes itself;
            // its label is still written below.
            if(PlayerPrefs.GetString("Has_BlowTorch") == "Yes")
            {
                Destroy(gameObject);
            }
        }
        else
        {
            if(gameObject.name == "CuttableTrap" || gameObject.name == "CuttableTrap2" || gameObject.name == "CuttableTrap3")
            {
                value = "Cut";
            }
            else
            {
                if(gameObject.name == "Generator")
                {
                    value = "Repair";
                }
                else
                {
                    if(gameObject.name == "Generator2")
                    {
                        value = "RestartGenerator";
                    }
                    else
                    {
                        if(gameObject.name == "LightLaser")
                        {
                            value = "TurnOn";
                        }
                        else
                        {
                            if(gameObject.name == "BigDoor")
                            {
                                value = "Open";
                            }
                        }
                    }
                }
            }
        }

        if(transform.parent != null)
        {
            // Checked after the name mapping, so a switch under LightMirrors or LightMirrors2
            // always shows Rotate.
            if(transform.parent.name == "LightMirrors" || transform.parent.name == "LightMirrors2")
        	{
        	    value = "Rotate";
        	}
        }

        // Takes the first UILabel among the children, inactive ones included; a switch with no
        // label makes this index throw.
        interactionLabel = GetComponentsInChildren<UILabel>(true)[0];

        // For example, an object named Generator gets the key Repair, and the text becomes the
        // interaction key, a line break and Localization.Get("Repair"), each preceded by an NGUI
        // colour tag.
        if(interactionLabel != null && MenuController.GetInstance() != null) interactionLabel.text = "[22FF22]" + MenuController.GetInstance().GetInteractionKey() + "[77FFFF]\n" + Localization.Get(value);
    }

    public void SetCanBeUsed(bool state)
    {
        if(state)
        {
            // Re-runs initialisation: the icon is found and hidden, activationIcon is reset, the
            // label refresh is rescheduled and the player references are refreshed.
            Awake();
            Start();
        }

        canBeUsed = state;
        Debug.Log("SetCANBEUSED: " + state);
        if(state)
        {
            // Pupitre and Flower buttons show propsV2_Unlit while usable and propsV1_Unlit while
            // not.
            if(name.Contains("Pupitre") || name == "Flower")
            {
                transform.FindChild("Desk/Red_btn").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV2_Unlit;
            }
        }
        else
        {
            if(name.Contains("Pupitre") || name == "Flower")
            {
                transform.FindChild("Desk/Red_btn").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV1_Unlit;
            }
        }       
    }

    /// <summary>
    /// Parameterless wrappers, so a MONO_Messenger, whose SendMessage carries no argument, can
    /// target them.
    /// </summary>
    public void IsNowUsable()
    {
        SetCanBeUsed(true);
    }

    public void IsNowUnusable()
    {
        SetCanBeUsed(false);
    }
}
