/*
 * Acts as a floor switch that a bloc presses by entering its trigger and releases by leaving it. A
 * press records the bloc, plays the mesh's Activate clip forward and notifies every linked object
 * and messenger. A release by that same bloc plays the clip backward and notifies them again. The
 * unavailble flag, set by OneTimeOnly or SetUnavailble, freezes the switch in whatever state it is
 * in.
 */
using UnityEngine;

public class BlocSwitchScript : MonoBehaviour
{
	public bool activated;
	public GameObject[] objectsToActivate;

	private Controls controlScript;
	private GUIController guiController;

	/// <summary>
	/// Set on press and cleared on release or ForceDeactivate; OnTriggerExit compares against it so
	/// a second bloc leaving cannot release the switch.
	/// </summary>
	[HideInInspector] public BlocScript currentDroppedBloc;

	public MONO_Messenger onDrop;
	public MONO_Messenger[] onDropElements;
	public MONO_Messenger[] onRemoveElements;
	public MONO_Messenger onRemove;

	/// <summary>
	/// Once true, neither trigger handler changes state, and no shown code clears it.
	/// </summary>
	private bool unavailble;

	public Animation cageAnim;
	public GameObject cage3Bars;
	public GameObject crowsStatic;

	public bool m_hasBeenActivated;
	public bool logOnly;

	public bool onlyOnce;

	/// <summary>
	/// Checked on entry only; with onlyOnce set, the first press clears it.
	/// </summary>
	public bool canBeUsed = true;

	public void SetCanBeUsed(bool state)
	{
		canBeUsed = state;
	}
	
	void Start () 
	{
		activated = false;
		currentDroppedBloc = null;

		guiController = GameObject.Find("System").transform.FindChild ("GUI").GetComponent<GUIController>();
		
		controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
	}
		
	void Update () 
	{
	}
	
	void OnTriggerEnter(Collider other) 
	{
		BlocScript tempScript = other.GetComponent<BlocScript>();
		if(tempScript != null && canBeUsed)
		{
			// A bloc that cannot activate now, or any entry while unavailble, falls through to the
			// PandorasBox check below.
			if(tempScript.GetCurrentCanActivate() && !unavailble)
			{
				// Exactly one kind of bloc qualifies: with logOnly false any bloc not named Log,
				// with logOnly true only Log. An already active switch ignores a further bloc.
				if(((!logOnly && other.name != "Log" ) || (logOnly && other.name == "Log")) && !activated)
				{
					activated = true;
					currentDroppedBloc = tempScript;

					// Speed 1 from time 0 plays the clip forward from its start, whatever reversed
					// playback a release left behind.
					transform.FindChild("Mesh").GetComponent<Animation>()["Activate"].speed = 1.0f;
					transform.FindChild("Mesh").GetComponent<Animation>()["Activate"].time = 0.0f;
					transform.FindChild("Mesh").GetComponent<Animation>().Play("Activate");
					
					if(canBeUsed ==true)
					{
						foreach(GameObject tempObj in objectsToActivate)
						{
							// Kinematic-tagged objects get a direct call; others get the message
							// only if they have a handler, with no error otherwise.
							if(tempObj.tag == "Kinematic")
								tempObj.GetComponent<KineScript>().CheckBlocSwitchs();
							else
								tempObj.SendMessage("CheckBlocSwitchs", SendMessageOptions.DontRequireReceiver);

							if(tempObj.GetComponent<PlayAnimation>() != null)
								tempObj.GetComponent<PlayAnimation>().Activate();
						}
						
						if(onDrop != null)
							onDrop.Send();
						if(onDropElements != null)	
						{
							for(int i = 0; i<onDropElements.Length; i++)
							{
								if(onDropElements[i] != null && onDropElements[i].target != null)
									onDropElements[i].Send();	
							}
						}
					}

					m_hasBeenActivated = true;
					if(onlyOnce)
					{
							canBeUsed = false;
							OneTimeOnly();
					}
					// Returning here keeps a successful press from also starting the PandorasBox
					// dialog.
					return;
				}
			}
			if(other.gameObject.name == "PandorasBox")
			{
				string[] sentence = new string[2] {"PandoraBoxDropOnBloc1","PandoraBoxDropOnBloc2"};
				if (controlScript != null)
					controlScript.PlayDialog(sentence,0f,false,false);
			}
		}
	}
	
	void OnTriggerExit(Collider other) 
	{
		BlocScript tempScript = other.GetComponent<BlocScript>();
		// Only the bloc that owns the switch releases it. Removal needs activateSwitches, not the
		// enter check, so that bloc can still release the switch once picked up.
		if(activated && tempScript != null && tempScript == currentDroppedBloc && tempScript.activateSwitches && !unavailble)
		{
			if(((!logOnly && other.name != "Log" ) || (logOnly && other.name == "Log")) && activated)
			{
				activated = false;
				currentDroppedBloc = null;

				// Speed -1 starting at the clip's length plays Activate backward to its first
				// frame.
				transform.FindChild("Mesh").GetComponent<Animation>()["Activate"].speed = -1.0f;
				transform.FindChild("Mesh").GetComponent<Animation>()["Activate"].time = transform.FindChild("Mesh").GetComponent<Animation>()["Activate"].length;
				transform.FindChild("Mesh").GetComponent<Animation>().Play("Activate");
				
				foreach(GameObject tempObj in objectsToActivate)
				{
					if(tempObj.tag == "Kinematic")
						tempObj.GetComponent<KineScript>().CheckBlocSwitchs();
					else
					tempObj.SendMessage("CheckBlocSwitchs", SendMessageOptions.DontRequireReceiver);

					if(tempObj.GetComponent<PlayAnimation>() != null)
						tempObj.GetComponent<PlayAnimation>().Deactivate();
				}
				
				if(onRemove != null)
					onRemove.Send();
				
				if(onRemoveElements != null)	
				{
					for(int i = 0; i<onRemoveElements.Length; i++)
					{
						if(onRemoveElements[i] != null && onRemoveElements[i].target != null)
							onRemoveElements[i].Send();	
					}
				}
			}
		}
	}

	/// <summary>
	/// Releases without a trigger exit and re-notifies linked objects, but sends no messengers and
	/// skips PlayAnimation.Deactivate.
	/// </summary>
	public void ForceDeactivate()
	{
		activated = false;
		currentDroppedBloc = null;
		transform.FindChild("Mesh").GetComponent<Animation>()["Activate"].speed = -1.0f;
		transform.FindChild("Mesh").GetComponent<Animation>()["Activate"].time = transform.FindChild("Mesh").GetComponent<Animation>()["Activate"].length;
		transform.FindChild("Mesh").GetComponent<Animation>().Play("Activate");
		
		foreach(GameObject tempObj in objectsToActivate)
		{
			if(tempObj.tag == "Kinematic")
				tempObj.GetComponent<KineScript>().CheckBlocSwitchs();
			else
				tempObj.SendMessage("CheckBlocSwitchs", SendMessageOptions.DontRequireReceiver);
		}
	}


	/// <summary>
	/// Disabling the BoxCollider stops further trigger events from reaching this switch.
	/// </summary>
	public void OneTimeOnly()
	{
		unavailble = true;
		gameObject.GetComponent <BoxCollider>().enabled = false;
	}

	/// <summary>
	/// Both delays are measured from this call: the cage opens after 1 s and the achievement
	/// unlocks after 7.5 s. Invoke finds them by name, so renaming either method breaks it.
	/// </summary>
	public void SetUnavailble()
	{
		unavailble = true;
		string[] sentence = new string[1] {"DropLog1"};
		Controls.Instance.PlayDialog(sentence,0f,false,false);
		Invoke("OpenCage",1f);
		Invoke ("CrowAchievement",7.5f);
	}

	void CrowAchievement()
	{
		Trollpants.CloudOnce.Achievements.freeCrows.Unlock(null);
	}

	/// <summary>
	/// Starts the cage animation, then removes the static crows, the cage's ActivateTrigger child,
	/// its two BoxColliders and its InterrupteurController.
	/// </summary>
	public void OpenCage()
	{
		cageAnim.Play();
		Destroy(crowsStatic);
		Destroy(cage3Bars.transform.FindChild("ActivateTrigger").gameObject);
		Destroy(cage3Bars.transform.FindChild("Mesh").GetComponent<BoxCollider>());
		Destroy(cage3Bars.GetComponent <InterrupteurController>());
		Destroy(cage3Bars.GetComponent <BoxCollider>());
	
	}
}
