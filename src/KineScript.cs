/*
 * Runs a camera cutscene that temporarily replaces the player's camera. Play, or CheckBlocSwitchs
 * once its switches change state, saves the player camera's local pose and sets playing. With
 * hasTransition, Play enables Update, which glides the player camera onto this object's transform
 * before calling PlayNow; otherwise PlayNow runs at once. PlayNow swaps the active camera and
 * listener, plays the Animation, queues the kine events and schedules a reset after one clip
 * length. ResetCamera restores the saved pose, while ResetCameraWithCurrentVal leaves the player
 * camera at the pose where the clip ended. Awake must have run first, since every method relies on
 * the references it finds.
 */
using UnityEngine;

/// <summary>
/// Kinematics script, supporting multiples kine event fired by a switch at a set time of the kineamtic.
/// </summary>
public class KineScript : MonoBehaviour {

    /// <summary>
    /// Set true by PlayNow and false by Start; within this class it is only read through GetPlayed.
    /// </summary>
    private bool alreadyPlayed;
    /// <summary>Only plays once</summary>
    public bool playOnce = false;
    public GameObject[] kineEvents;// events to call when we reach a certain point in the kine
    /// <summary>
    /// Read in parallel with kineEvents by index, so it needs at least as many entries as
    /// kineEvents or PlayNow throws an IndexOutOfRangeException.
    /// </summary>
    public float[] kineTimeEvents; //the time corresponding to kine events  
	public GameObject[] BlocSwitchs;// switchs that we need to check
    /// <summary>
    /// Remembers whether the previous CheckBlocSwitchs call saw every switch on, so that changes in
    /// either direction can be detected.
    /// </summary>
    private bool allBlocSwitchesOn = false;//keep tracks of switchs
    public bool hasTransition = true;
    /// <summary>
    /// Scales both transition speeds: with 2.0 the camera moves 14 units and turns 240 degrees per
    /// second.
    /// </summary>
    public float transitionSpeedMultiplier = 1.0f;
    /// <summary>
    /// teleportAtEnd picks ResetCameraWithCurrentVal over ResetCamera as the end-of-clip callback.
    /// </summary>
    public bool fadeAtEnd = true, teleportAtEnd;
    public Transform teleportTransform;
    /// <summary>
    /// When true, both reset methods do nothing, so this camera stays active after the clip.
    /// </summary>
    public bool finalKine;


    public Controls controlScript;
    bool playing;

    GameObject player;
    bool movePlayerToCorrectPosition;
    Transform correctTransform;
    /// <summary>
    /// Local pose of the PlayerCamera saved by Play and restored by ResetCamera; PlayWithoutTP does
    /// not update it, so after that path ResetCamera restores the last saved pose, or zero and
    /// identity from Awake.
    /// </summary>
    Vector3 positionBeforePlay;
    Quaternion rotationBeforePlay;
    /// <summary>
    /// Captured in Start, before any animation has moved the object, and written back by both reset
    /// methods so each play starts from the same pose.
    /// </summary>
    Vector3 kineInitialPos;
    Quaternion kineInitialRot;
    GUIController guiController;

    /// <summary>
    /// Initialisation
    /// </summary>
    void Start()
    {
        alreadyPlayed = false;
        kineInitialPos = transform.position;
        kineInitialRot = transform.rotation;
    }

	/// <summary>
	/// Verifying that the script is hooked to the player
	/// </summary>
	void Awake () 
    {
        // Awake runs before Start; if the Character, PlayerContainer or Player objects are
        // missing, this line throws a NullReferenceException.
        player = GameObject.Find("Character").transform.FindChild("PlayerContainer").transform.FindChild("Player").gameObject;
		allBlocSwitchesOn = false;
		movePlayerToCorrectPosition = false;
        correctTransform = transform;
        // Disabling the component keeps Update from running until Play enables it for the
        // transition.
        enabled = false;
        // The player camera keeps rendering and listening until PlayNow switches these on.
        GetComponent<Camera>().enabled = false;
        GetComponent<AudioListener>().enabled = false;
        controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
        guiController = GameObject.Find("System").transform.FindChild("GUI").GetComponent<GUIController>();
		positionBeforePlay = Vector3.zero;
		rotationBeforePlay = Quaternion.identity;
    }

    /// <summary>
    /// Unlocks the mirror achievement
    /// </summary>
    public void UnlockMirrorAchievement()
    {
        Trollpants.CloudOnce.Achievements.mirrorMaster.Unlock();
    }

    
    /// <summary>
    /// Main update, runs the transition between player and kinematic
    /// </summary>
    void Update()
    {
        if (movePlayerToCorrectPosition)
        {
            // The transition ends once the player camera is within 0.2 units and 0.2 degrees of
            // the target; until then it keeps stepping each frame.
            if (Vector3.Distance(player.transform.FindChild("PlayerCamera").position, correctTransform.transform.position) > 200f / 1000.0f
                || Quaternion.Angle(player.transform.FindChild("PlayerCamera").rotation, correctTransform.rotation) > 0.2f)
            {
                // At 60 fps with a multiplier of 1, each frame moves about 0.117 units and turns 2
                // degrees.
                player.transform.FindChild("PlayerCamera").position = Vector3.MoveTowards(player.transform.FindChild("PlayerCamera").position, correctTransform.position, Time.deltaTime * 7f * transitionSpeedMultiplier);
                player.transform.FindChild("PlayerCamera").rotation = Quaternion.RotateTowards(player.transform.FindChild("PlayerCamera").rotation, correctTransform.rotation, Time.deltaTime * 120f * transitionSpeedMultiplier);
            }
            else
            {
                movePlayerToCorrectPosition = false;
                controlScript.SetInCameraTransition(false);
                // The component is disabled before PlayNow so that Update stops stepping once the
                // cutscene starts.
                enabled = false;
                PlayNow();
            }
        }
    }



    public void PlayNow()
    {
        // Does nothing unless Play or PlayWithoutTP has already set playing.
        if (playing)
        {
            if (teleportAtEnd)
            {
                    // Invoke calls the reset by method name once one full clip length has passed.
                    Invoke("ResetCameraWithCurrentVal", GetComponent<Animation>().clip.length);
                }
            else
            {
                Invoke("ResetCamera", GetComponent<Animation>().clip.length);
            }
            if (fadeAtEnd)
            {
                // The fade starts 0.5 seconds before the clip ends; a 4 second clip fades at 3.5
                // seconds.
                Invoke("AskForFadeOut", GetComponent<Animation>().clip.length - 500f / 1000f);
            }
            controlScript.ResetTouches();
            // The player's listener is turned off before this one is turned on, so only one
            // listener is active.
            player.transform.FindChild("PlayerCamera").gameObject.GetComponent<AudioListener>().enabled = false;
            gameObject.SetActive(true);
            GetComponent<Camera>().enabled = true;
            GetComponent<AudioListener>().enabled = true;
            GetComponent<Animation>().Play();
            int index = 0;
            foreach (GameObject go in kineEvents)
            {
                // Each event is paired with the time at the same index in kineTimeEvents.
                InterrupteurController.AskForKineEvent(go, kineTimeEvents[index]);
                index++;
            }
            SetPlayed(true);
            controlScript.PlayKinematic(this.gameObject);
            if (controlScript.GetIsUsingJetpack())
            {
                controlScript.StopJetPack();
            }
            controlScript.envCamera.enabled = false;
        }
    }

    public void SetPlayed(bool state)
    {
        alreadyPlayed = state;
    }

    public bool GetPlayed()
    {
        return alreadyPlayed;
    }


    public void PlayWithoutTP()
    {
        // Skips the transition, and unlike Play it does not save the player camera's pose.
        if (!playing)
        {
            playing = true;
            gameObject.SetActive(true);
            enabled = true;
            player.transform.FindChild("PlayerCamera").gameObject.GetComponent<Camera>().enabled = false;
            movePlayerToCorrectPosition = false;
            controlScript.SetInCameraTransition(false);
            enabled = false;
            PlayNow();
        }
    }

    public void CheckBlocSwitchs()
    {
        // With no switches, the method does nothing.
        if (BlocSwitchs.Length > 0)
        {
            bool allOn = true;

            foreach (GameObject go in BlocSwitchs)
            {
                // Each switch object needs a BlocSwitchScript, or the next line throws.
                BlocSwitchScript tempbloc = go.GetComponent<BlocSwitchScript>();
                if (!tempbloc.activated)
                {
                    allOn = false;
                    break;
                }

            }

            if (allOn)
            {
                // Play is delayed by 0.2 seconds, once when every switch becomes on, and the flag
                // remembers that every switch was on.
                if (!allBlocSwitchesOn)
                    Invoke("Play", 0.2f);
                allBlocSwitchesOn = true;
            }
            else if (allBlocSwitchesOn)
            {
                allBlocSwitchesOn = false;
                Play();
            }

        }
    }
	
	/// <summary>
	/// Play the kinmatic
	/// </summary>
	public void Play()
    {
        if (!playing)
        {
            playing = true;
            gameObject.SetActive(true);
            enabled = true;
            controlScript.SetInCameraTransition(true);
            // The pose is saved before the transition moves the camera, so ResetCamera can undo
            // both the transition and the cutscene.
            positionBeforePlay = player.transform.FindChild("PlayerCamera").localPosition;
            rotationBeforePlay = player.transform.FindChild("PlayerCamera").localRotation;
            if (hasTransition)
            {
                movePlayerToCorrectPosition = true;
            }
            else
            {
                movePlayerToCorrectPosition = false;
                controlScript.SetInCameraTransition(false);
                enabled = false;
                PlayNow();
            }
        }
    }


    public void OnDisable()
    {
    }


    public void ResetCamera()
    {
        // Skipped when nothing is playing or when this is the final cutscene.
        if ( playing && !finalKine )
        {
            Debug.Log("Ingame");
            GetComponent<Animation>().Rewind();
            GetComponent<Animation>().Stop();
            transform.position = kineInitialPos;
            transform.rotation = kineInitialRot;
            GetComponent<Camera>().enabled = false;
            GetComponent<AudioListener>().enabled = false;
            gameObject.SetActive(false);
            player.transform.FindChild("PlayerCamera").gameObject.GetComponent<Camera>().enabled = true;
            player.transform.FindChild("PlayerCamera").gameObject.GetComponent<AudioListener>().enabled = true;
            player.transform.FindChild("PlayerCamera").transform.localPosition = positionBeforePlay;
            player.transform.FindChild("PlayerCamera").transform.localRotation = rotationBeforePlay;
            controlScript.inKinematic = false;
            if (fadeAtEnd)
            {
                guiController.StartScreenFadeIn();
            }
            // Clearing playing allows Play to start the cutscene again.
            playing = false;

            Controls.Instance.pauseButtonAllowed = true;
            Controls.Instance.ShowPauseButton(true);
            InGameUIManager.Instance.ShowJumpHelp(true);
            controlScript.envCamera.GetComponent<Camera>().enabled = true;
        }
    }

    /// <summary>
    /// Unlike ResetCamera, this does not clear playing or touch the pause button. The player camera
    /// is put at this object's pose where the clip ended, before transform is reset to its start.
    /// </summary>
    public void ResetCameraWithCurrentVal()
    {
        // Because playing stays set, later calls to Play, PlayWithoutTP and PlayNow return without
        // effect.
        if (!finalKine)
        {
            Debug.Log("Ingame");

            GetComponent<Animation>().Rewind();
            GetComponent<Animation>().Stop();
            // The world pose is copied before the transform is reset below, so the player camera
            // takes over exactly where the clip ended.
            player.transform.FindChild("PlayerCamera").transform.position = transform.position;
            player.transform.FindChild("PlayerCamera").transform.rotation = transform.rotation;
            transform.position = kineInitialPos;
            transform.rotation = kineInitialRot;
            GetComponent<Camera>().enabled = false;
            GetComponent<AudioListener>().enabled = false;
            gameObject.SetActive(false);
            player.transform.FindChild("PlayerCamera").gameObject.GetComponent<Camera>().enabled = true;
            player.transform.FindChild("PlayerCamera").gameObject.GetComponent<AudioListener>().enabled = true;
            controlScript.inKinematic = false;
            if (fadeAtEnd)
            {
                guiController.StartScreenFadeIn();
            }
            InGameUIManager.Instance.ShowJumpHelp(true);
            controlScript.envCamera.GetComponent<Camera>().enabled = true;
        }
    }

    /// <summary>
    /// Returns the state of the transition (between player and kinematic)
    /// </summary>
    /// <returns></returns>
    public bool GetCurrentMovingState()
    {
        return movePlayerToCorrectPosition;
    }

    /// <summary>
    /// Scheduled by name from PlayNow when fadeAtEnd is set.
    /// </summary>
    private void AskForFadeOut()
    {
        guiController.StartScreenFadeOut(5f);
    }
}
