/*
 * Drives the first-person player. Awake registers the static Instance, sets glossiness on shared
 * materials and collects the audio sources. Start restores saved progress from PlayerPrefs and
 * places the character at its checkpoint. Each frame, Update turns touch, gamepad or
 * keyboard/mouse input into camera yaw and pitch and into CharacterController movement with
 * gravity, jumps and jetpack thrust. The flags inKinematic, canControl, canMove, inMiniGame and
 * pause are read throughout and decide whether input is used at all. Trigger volumes reaching
 * OnTriggerEnter toggle level objects, save checkpoint state, collect items and end levels, which
 * submits chapter times, unlocks achievements and loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;

public class Controls : MonoBehaviour {
	/// <summary>
	/// Layer mask for the 1.2-unit downward raycast in Update that finds the ground under the
	/// player.
	/// </summary>
	public LayerMask defaultLayer;
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened Controls; several methods here also
	/// reach themselves through it.
	/// </summary>
	public static Controls Instance;
	/// <summary>
	/// spottedByCamera is only written by OnPlayerSpotted and OnPlayerCleared.
	/// </summary>
	[HideInInspector]
	public bool spottedByCamera;
	/// <summary>
	/// Set when a beta build reaches the End_Beta checkpoint; it switches the end-of-level branch
	/// to the plain screen fade.
	/// </summary>
	private bool endedBeta;
	/// <summary>
	/// Collider the player last stood on, found by the Update raycast or by
	/// OnControllerColliderHit. It is cleared only after more than five airborne frames without a
	/// ray hit.
	/// </summary>
	public GameObject currentGround;
	/// <summary>
	/// When it is set and Game_Finished is saved as true, a fresh start at the Start checkpoint
	/// makes its InterrupteurController usable.
	/// </summary>
	public Transform pandoraDonationBox;
	
	/// <summary>
	/// Written by SetActiveBloc and returned by GetActiveBloc.
	/// </summary>
	private BlocScript currentActiveBloc;
	/// <summary>
	/// Achievement id unlocked by UnlockEndTreeAchievement.
	/// </summary>
	public string currentEndLevelAchievementID;
	public string LeaderBoardToShowAtEnd = string.Empty;
	/// <summary>
	/// Counts flipped tiles named GrassTileWithCarpet; reaching 8 schedules the log kinematic once.
	/// </summary>
	private int numberOfGrassTilesWithCarpetFlipped = 0;
	/// <summary>
	/// Unlocked by UnlockEndTreeAchievement only when the saved level-5 death count is missing or
	/// zero.
	/// </summary>
	public string currentEndLevelPerfectAchievementID;

	/// <summary>
	/// Updated at the end of every Update from cameraControlTouch; reset with the delta below
	/// whenever touches are cleared.
	/// </summary>
	private Vector2 previousCameraTouchPosition;
	private Vector2 cameraTouchDeltaPosition;
	
	/// <summary>
	/// When true, Start wipes all PlayerPrefs and grants the jetpack and a gun with 6 of 6 ammo
	/// instead of calling InitializeLevel.
	/// </summary>
	public bool debug;
	/// <summary>
	/// Guards the log kinematic so LogAppearLevel5 is scheduled only once per scene load.
	/// </summary>
	private bool logAppearCalled;
	
	/// <summary>
	/// Start forces this to false on mobile and to true on Windows and Flash players; on other
	/// platforms the inspector value stays.
	/// </summary>
	public bool pCControls;

	/// <summary>
	/// Handle of the running music reduction. While it is non-null, ReduceMusicVolume ignores new
	/// requests until RestoreMusicVolume clears it.
	/// </summary>
	private IEnumerator m_currentReduceMusicRoutine;
	/// <summary>
	/// Handle of the running SFX reduction; unlike music, a new ReduceSFXVolume call stops and
	/// replaces it.
	/// </summary>
	private IEnumerator m_currentReduceSFXRoutine;
	/// <summary>
	/// Music volume to return to after a reduction; taken from Music_Volume in Awake and
	/// UpdateVolumes.
	/// </summary>
	private float m_previousMusicVolume = 1f;

	/// <summary>
	/// Floor type that GetFloorType reports for footsteps; FloorType triggers and
	/// SetFloorTypeOverride change it.
	/// </summary>
	public FootStepController.FloorType m_floorTypeOverride;

    /// <summary>
    /// Holds jumpSpeed while the soul effects force it to 0, so RemoveSoulEffectsRoutine can put it
    /// back.
    /// </summary>
    private float defaultJumpSpeed = 7f;
    /// <summary>
    /// Look sensitivities; UpdateSensitivity replaces them from PlayerPrefs and falls back to these
    /// values when the saved ones are zero or negative.
    /// </summary>
    private float sensitivityX = 0.5f;
    private float sensitivityY = 0.3f;

    /// <summary>
    /// Master input gate: when false, Update reads no look or movement input and rotations are not
    /// applied.
    /// </summary>
    public bool canControl = true;
    public bool hasBlowTorch = false;

    /// <summary>
    /// Full recharge delay, used after the fuel runs out; a player-released jetpack waits half of
    /// it (0.25 s).
    /// </summary>
    private float jetpackRechargeCooldown = 0.5f;
    /// <summary>
    /// Counts down only while the jetpack is idle; fuel refills only once it is at or below zero.
    /// </summary>
    private float currentJetpackRechargeCooldown = 0.5f;

    /// <summary>
    /// Vertical part is added to the jump velocity when the current platform is moving and that
    /// part is at least 1.
    /// </summary>
    public Vector3 CurrentPlatformVelocity = Vector3.zero;
    /// <summary>
    /// Final per-frame move vector before it is scaled by deltaTime; its horizontal length feeds
    /// the gun's walk animation.
    /// </summary>
    public Vector3 CurrentPlayerInducedMovement = Vector3.zero;

    /// <summary>
    /// Set by ActivateWeapon and cleared by LooseTazer; checkpoints save Has_Gun as Yes only while
    /// it is true.
    /// </summary>
    private bool gunPickedUp = false;
    /// <summary>
    /// Read before a tap is forwarded, so ActivableController.activeCube can be cleared when the
    /// player was holding a bloc.
    /// </summary>
    private bool playerHasBloc = false;

    /// <summary>
    /// Last Trigger-tagged collider entered, with its TriggerScript; OnTriggerEnter reads the
    /// TriggerScript's lists.
    /// </summary>
    private GameObject triggerToActivate = null;
    private TriggerScript triggerToActivateScript = null;

    /// <summary>
    /// Scripts of the objects most recently toggled by a trigger; each is overwritten on the next
    /// trigger of that tag.
    /// </summary>
    private ScieScript scieToActivateScript = null;
    private PorteScript porteToActivateScript = null;
    private Laser_H_Controller laserToActivateScript = null;
    public GameObject finalPandoraBox;

	/// <summary>
	/// Shared prop materials loaded in Awake so their glossiness can be set from the reflections
	/// option.
	/// </summary>
	public static Material propsV1;
	public static Material propsV2;
	public static Material propsV1_Unlit;
	public static Material propsV2_Unlit;

	public static bool FirstGodrayHit = true;
	/// <summary>
	/// Frames in a row with neither a ground ray hit nor a grounded controller; after more than 5
	/// the ground and platform are cleared.
	/// </summary>
	private int numberOfFramesOffPlatform = 0;

    /// <summary>
    /// Screen zones for touch input, rebuilt by UpdateControlRects from the current screen size.
    /// </summary>
    private Rect cameraControlRect;
    private Rect characterControlRect;
    private Rect jumpRect;

    /// <summary>
    /// touchPosition, like fingerDownTime and fingerDownPos, has 20 slots indexed directly by
    /// Touch.fingerId.
    /// </summary>
    [HideInInspector]
    public Vector2[] touchPosition;
    /// <summary>
    /// Time each tracked finger went down; set to -1 when it lifts.
    /// </summary>
    private float[] fingerDownTime;
    /// <summary>
    /// Position each tracked finger went down; the movement joystick measures its offset from here.
    /// </summary>
    private Vector2[] fingerDownPos;
    /// <summary>
    /// True while a camera finger is held on touch, and also set by any non-zero gamepad or mouse
    /// look; Update only applies wrapping and clamping while it is true.
    /// </summary>
    private bool isDraggingCamera;
    private Animation gunMeshAnimation;
    /// <summary>
    /// Recomputed at the end of each Update from grounded state, jumping and jetpack flags.
    /// </summary>
    private bool canJump;
    /// <summary>
    /// Pending jump request set by JumpNow; the velocity step consumes it on the next grounded
    /// frame.
    /// </summary>
    private bool jump;
    public CharacterController character;
    private float inAirMultiplier;
    private float jetPackMultiplier;
    /// <summary>
    /// fingerId of the touch steering the camera, -1 when none.
    /// </summary>
    public int cameraControlFingerId;
    /// <summary>
    /// Copy of the camera touch taken when it began; its fingerId is compared with
    /// cameraControlFingerId each frame and its position is stored at the end of Update.
    /// </summary>
    private Touch cameraControlTouch;
    /// <summary>
    /// Persistent velocity for gravity, jumps and jetpack. Its y becomes the vertical move and its
    /// x and z are added to the input movement.
    /// </summary>
    private Vector3 velocity;
    /// <summary>
    /// Upward speed given by a jump, 7 by default; a value of 0 blocks every jump path.
    /// </summary>
    private float jumpSpeed;
    /// <summary>
    /// Per-frame velocity assembled in Update; character.Move receives it multiplied by deltaTime.
    /// </summary>
    public Vector3 movement;
    private float timeBetweenTaps;
    /// <summary>
    /// True while a movement finger or movement axis is active; it also decides whether the gun
    /// shows the walk animation.
    /// </summary>
    public bool movingCharacter;
    /// <summary>
    /// characterMoveFingerId is the touch fingerId steering movement, -1 when none.
    /// </summary>
    [HideInInspector]
    public int characterMoveFingerId;
    /// <summary>
    /// Mirrors SetPause; checked before touch and axis input is read.
    /// </summary>
    private bool pause;
    /// <summary>
    /// Kinematic shown by LogAppearLevel5, which sets this to null after playing it.
    /// </summary>
    public GameObject logAppearKine;

    /// <summary>
    /// Current speed caps. Update copies them from the ground or air set each frame, and the soul
    /// effects halve all of them.
    /// </summary>
    private float forwardSpeed;
    private float backwardSpeed;
    private float sidestepSpeed;
    private float groundForwardSpeed;
    private float groundBackwardSpeed;
    private float groundSidestepSpeed;
    /// <summary>
    /// Values saved before the soul effects halve the speeds; RemoveSoulEffectsRoutine copies them
    /// back.
    /// </summary>
    private float defaultForwardSpeed;
    private float defaultBackwardSpeed;
    private float defaultSidestepSpeed;
    private float defaultGroundForwardSpeed;
    private float defaultGroundBackwardSpeed;
    private float defaultGroundSidestepSpeed;
    /// <summary>
    /// Speeds used by controller or keyboard movement while airborne or jumping.
    /// </summary>
    private float airForwardSpeed;
    private float airBackwardSpeed;
    private float airSidestepSpeed;
    private float defaultAirForwardSpeed;
    private float defaultAirBackwardSpeed;
    private float defaultAirSidestepSpeed;

    /// <summary>
    /// Checkpoint object last passed, or the one chosen by the debug checkpoint jumps.
    /// </summary>
    public GameObject lastCheckPoint;
    /// <summary>
    /// Static, so it survives the scene reload; ReloadLevelWithLastCheckPoint sets it true.
    /// </summary>
    public static bool deadOnce;
    /// <summary>
    /// True while Update's ray or a downward controller hit finds a MovingPlatformController under
    /// the player; it counts as grounded for jumping.
    /// </summary>
    public bool playerOnMovingPlatform;
    /// <summary>
    /// Object under the finger when a touch began; the tap fires only if the same object is under
    /// the finger when it ends.
    /// </summary>
    private GameObject objectAskedToTouch;
    /// <summary>
    /// Multiplier on the touch joystick's speed scaling; Start sets it to 1.
    /// </summary>
    private float movementSensitivity;
    /// <summary>
    /// Cutscene flag: it stops look input, movement, jetpack recharge and rotation, and hides the
    /// pause button.
    /// </summary>
    public bool inKinematic;
    /// <summary>
    /// Last kinematic started by a trigger; the ResetCamera methods disable it when the cutscene
    /// ends.
    /// </summary>
    private GameObject kineToActivate;
    private GameObject platformToActivate;
    private GameObject gun;
    private GameObject gunMesh;
    private bool gunActivated;
    /// <summary>
    /// Health, kept between 0 and 100 by DamageCharacter and HealCharacter.
    /// </summary>
    private float hp;

    public AudioClip[] hurtSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] jumpSounds;
    public AudioClip squashSound;
    public AudioClip gunPickupSound;
    public AudioClip healSound;
    public AudioClip reloadGunSound;
    public AudioClip jetPackLowFuelSound;
    public AudioClip jetPackUseSound;
    public AudioClip jetPackPickupSound;
    public AudioClip jetPackStopUseSound;

    /// <summary>
    /// Static distance in pixels between the movement finger and its start point, cleared by
    /// ResetTouches.
    /// </summary>
    public static float currentFingerOffset;
    /// <summary>
    /// Scene build index of the running level; UpdateLevelLeaderboard rewrites 6 to 5 before using
    /// it.
    /// </summary>
    private int currentLevel;
    public GUIController guiController;
    private string language;
    /// <summary>
    /// Screen position at tap start, compared with the end position to accept a tap within 15
    /// pixels.
    /// </summary>
    private Vector2 fingerPositionOnObjectTouch;
    public GameObject firstDoor;
    public GameObject firstDoorKeypad;
    /// <summary>
    /// Jump-zone touch position at the moment of a touch jump; a release within 40 pixels of it
    /// clears the jump and jetpack requests.
    /// </summary>
    private Vector2 firstJumpTouchPosition;

    /// <summary>
    /// True once the jetpack is owned; it enables fuel recharge and the jetpack branches of the
    /// jump input.
    /// </summary>
    private bool hasJetPack;
    /// <summary>
    /// True while thrust is applied; set by UseJetPack and cleared by StopJetPack.
    /// </summary>
    private bool usingJetPack;
    /// <summary>
    /// Request raised by jump input. The velocity step of the same Update turns it into UseJetPack,
    /// after which thrust starts next frame.
    /// </summary>
    private bool askToUseJetPack;
    private float jetPackSpeed;
    /// <summary>
    /// Fuel runs from 0 to maxJetPackFuel (4). It drains 1.5 per second, so a full tank lasts about
    /// 2.7 s, and refills 0.8 per second, so an empty one takes 5 s.
    /// </summary>
    private float jetPackFuel;
    private float maxJetPackFuel;
    /// <summary>
    /// Throttles the low-fuel warning to once every 6.5 s.
    /// </summary>
    private bool canPlayJetPackWarningSound;
    private GameObject jetPackObject;

    /// <summary>
    /// Dialog progress, loaded from Current_Dialog unless a new game starts and saved at each
    /// checkpoint.
    /// </summary>
    private int currentDialogID;
    public AudioSource musicController;
    /// <summary>
    /// True when a dialog was playing at pause time, so unpausing restores and resumes it.
    /// </summary>
    private bool dialogOnPause;
    public GunController gunController;
    /// <summary>
    /// While true, Update skips movement and rotation and clears movingCharacter.
    /// </summary>
    private bool inCameraTransition;
    /// <summary>
    /// Last value given to DisplayHealthBar.
    /// </summary>
    private bool showHealthBar;
    /// <summary>
    /// Cleared by most jump paths; only read by the touch release check.
    /// </summary>
    private bool askedToJump;
    /// <summary>
    /// Persisted under firstHealPackPicked so the first-heal dialog plays once across sessions.
    /// </summary>
    private bool firstHealPackPicked;
    private GameObject GUICamera2D;
    public LayerMask GUI2DLayerMask;
    public LayerMask emptyLayerMask;
    private float jetPackMaxYSpeed;

    /// <summary>
    /// countSeconds: while true, CountSeconds adds 2 to totalSeconds every 2 seconds.
    /// </summary>
    [HideInInspector]
    public bool countSeconds;
    /// <summary>
    /// Treated like being grounded: it allows jumps, stops gravity and keeps canJump true.
    /// </summary>
    public bool gravityBoost;
    /// <summary>
    /// Control flags saved by SetPause when pausing and restored on resume.
    /// </summary>
    private bool previousCanMove;
    private bool previousCanControl;
    /// <summary>
    /// Not read in this class.
    /// </summary>
    private LayerMask previousGUI2DCullingMask;
    /// <summary>
    /// Layer mask for the tap raycast that finds touchable objects.
    /// </summary>
    public LayerMask m_mobileTouchLayer;
    public GameObject wakeUpAfterCrashAnim;
    /// <summary>
    /// Running play time in seconds for the whole run, saved as TotalSecsPlayed at checkpoints.
    /// </summary>
    public int totalSeconds;
    /// <summary>
    /// Set by LeapAskToJump; only true when a jump is currently possible.
    /// </summary>
    private bool leapAskedToJump;
    /// <summary>
    /// Minigame flag set by SetInMinigame; it blocks movement, jetpack and rotation in Update.
    /// </summary>
    public bool inMiniGame;
    private bool hasLog;
    private bool hasPandoraBox;

    /// <summary>
    /// Accumulated look angles. Input adds to them every frame, and the camera drag block wraps and
    /// clamps them to the rotation limits.
    /// </summary>
    public float m_Pitch;
    public float m_Yaw;
    /// <summary>
    /// This frame's deltaTime, used by the smoothing weight and by the jetpack cooldown.
    /// </summary>
    private float Delta;
    /// <summary>
    /// Copies of yaw and pitch taken while the camera is being dragged.
    /// </summary>
    public float m_CurrentYaw;
    public float m_CurrentPitch;

    /// <summary>
    /// Static; Awake takes it from SystemInfo, Start forces it true on iPhone, and Vibrate checks
    /// it.
    /// </summary>
    public static bool vibrationSupported;
    /// <summary>
    /// Build flags: demo and beta change what happens at the end checkpoint; tablet is checked only
    /// in the Android start branch.
    /// </summary>
    public bool demo;
    public bool tablet;
    public bool beta;
    public GameObject finalTree;

    /// <summary>
    /// AudioSources under this object except the first one named Music; they are the SFX group
    /// whose volume is reduced and restored.
    /// </summary>
    public List<AudioSource> sfxAudioSources;
    /// <summary>
    /// Every AudioSource under the LevelDesign object, including inactive ones, treated as a second
    /// SFX group.
    /// </summary>
    public AudioSource[] sfxAudioSources2;
    /// <summary>
    /// SFX volumes saved by UpdateVolumes; reductions only apply below them and restores return to
    /// them.
    /// </summary>
    private float m_previousSFXVolume1;
    private float m_previousSFXVolume2;

    private Quaternion activeLocalPlatformRotation;
    private Quaternion activeGlobalPlatformRotation;
    public Transform activeMovingPlatform;
    private Vector3 activeLocalPlatformPoint;
    private Vector3 activeGlobalPlatformPoint;
    private Vector3 lastPlatformVelocity;

    /// <summary>
    /// Checked only in an Android branch of Start that has no body.
    /// </summary>
    public bool activateVibration;
    /// <summary>
    /// True once the soul effects have fully started; checkpoints save it as SoulEffectsActive.
    /// </summary>
    private bool soulEffectsActive;
    /// <summary>
    /// Counts flipped grass tiles; reaching 78 unlocks the grass tile achievement.
    /// </summary>
    public int numberOfGrassTilesFlipped;
    /// <summary>
    /// Set by PauseButtonPressed; not read in this class.
    /// </summary>
    private bool pauseRequested;
    /// <summary>
    /// Pause button taken from InGameUIManager on mobile; ShowPauseButton toggles it.
    /// </summary>
    private GameObject pauseButton;
    /// <summary>
    /// Movement axes from the previous frame, used to detect a change of direction.
    /// </summary>
    private float previousH;
    private float previousV;
    /// <summary>
    /// Acceleration ramp for controller and keyboard movement. It rises 2 per second up to 1, drops
    /// to 0 when movement stops and to 0.5 on a direction change.
    /// </summary>
    private float movementTime;
    /// <summary>
    /// When true, Update waits for the camera to look down between 35 and 80 degrees and then
    /// spawns the flower.
    /// </summary>
    public bool waitingForPlayerLookingDown;
    /// <summary>
    /// Floor type restored when leaving a FloorType trigger.
    /// </summary>
    private FootStepController.FloorType m_previousFloorType;

    /// <summary>
    /// Second movement gate beside canControl; SetPause and SetInMinigame clear it and
    /// RespawnRoutine holds it false during the intro.
    /// </summary>
    public bool canMove = true;
    /// <summary>
    /// Recent camera-joystick samples for weighted smoothing; cleared whenever a new camera drag
    /// begins and on pause.
    /// </summary>
    public List<Vector2> m_MouseSmoothBuffer = new List<Vector2>();
    /// <summary>
    /// Pitch is clamped to -90..90 and yaw to -360..360 after each wrap step.
    /// </summary>
    public Vector2 RotationPitchLimit = new Vector2(-90f, 90f);
    public Vector2 RotationYawLimit = new Vector2(-360f, 360f);
    public float RotationSpringStiffness = 0.01f;
    public float RotationSpringDamping = 0.08f;
    public float RotationKneeling = 0.025f;
    public float RotationStrafeRoll = 0.01f;
    /// <summary>
    /// Base yaw added to m_Yaw when rotating the player; InitializeLevel sets it from the spawn
    /// rotation.
    /// </summary>
    public Vector2 m_InitialRotation = Vector2.zero;
    /// <summary>
    /// Camera-joystick delta of this frame. Cleared at the start of each Update, and only the
    /// mobile touch path fills it.
    /// </summary>
    private Vector2 rotationValue = Vector2.zero;
    public float m_airControlFactor = 0.3f;
    /// <summary>
    /// Smoothing buffer length, clamped to 1..20 before use.
    /// </summary>
    public int MouseSmoothSteps = 2;
    /// <summary>
    /// Per-step decay factor for older smoothing samples, clamped to 0..1 before use.
    /// </summary>
    public float MouseSmoothWeight = 0.15f;
    /// <summary>
    /// ShowPauseButton only shows the button while this is true; cutscenes and the intro clear it.
    /// </summary>
    public bool pauseButtonAllowed = true;
    /// <summary>
    /// Vertical acceleration is worldGravity times this: -9.8 x 1.8 = -17.64 units per second
    /// squared.
    /// </summary>
    public float gravityMultiplier = 1.8f;
    public float worldGravity = -9.8f;

    /// <summary>
    /// Static; TurnScreen clears it and ResetScreen sets it. SetSoulEffectsInstant only turns the
    /// screen while it is true.
    /// </summary>
    public static bool normalDeviceRotation = true;

	#region Getters
    /// <summary>
    /// Seconds since the controller was last grounded; Update resets it to 0 on every grounded
    /// frame.
    /// </summary>
    public float GetTimeInAir()
    {
        return m_timeInAir;
    }

    #endregion

    /// <summary>
    /// Asks the player to look down after score
    /// </summary>
    /// <param name="_newState">If set to <c>true</c> [new state].</param>
    public void SetPlayerMustLookDown(bool _newState)
    {
    	// Starts a timed chain: after 12 s LookingDownStartDialog plays a dialog, and 3 s later
    	// WaitLookingDownNow arms the look-down check in Update.
    	this.Invoke("LookingDownStartDialog", 12f);
    }

    /// <summary>
    /// Second step of the look-down chain; the dialog may repeat, and the check is armed 3 s later.
    /// </summary>
    public void LookingDownStartDialog()
    {
    	this.PlayDialog(new string[]{"PlayerPacing1"}, 0f, true);
    	this.Invoke("WaitLookingDownNow", 3f);
    }

    /// <summary>
    /// Refreshes all switch prompt strings so they match the input device; the argument is not
    /// read.
    /// </summary>
    public void NowUsingKeyboardOrController(bool newState)
    {
    	InterrupteurController.UpdateAllStrings();
    }

    public void WaitLookingDownNow()
    {
    	waitingForPlayerLookingDown = true;
    }
    /// <summary>
    /// Platform under the player. Its playerOnThisPlatform flag is kept in step with this field
    /// whenever the platform changes.
    /// </summary>
    public MovingPlatformController currentMovingPlatform;

    /// <summary>
    /// Seconds spent airborne; after 0.2 s the gun switches to its falling animation.
    /// </summary>
    private float m_timeInAir = 0.0f;

    /// <summary>
    /// Auto door whose trigger the player last entered or left.
    /// </summary>
    private PorteScript activeDoorScript;
    /// <summary>
    /// Static index of the next respawn dialog set. It survives scene reloads, so each respawn in a
    /// level plays the next set.
    /// </summary>
    public static int currentRespawnDialogNumber = 1;
    /// <summary>
    /// Shared raycast result, written by the ground probe and by the tap raycasts.
    /// </summary>
    private RaycastHit hitInfo;

    /// <summary>
    /// Cleared when the death sequence starts, so a second KillCharacter before the reload does
    /// nothing.
    /// </summary>
    private bool alive = true;

    /// <summary>
    /// Camera child named PlayerCamera; it plays the intro and respawn animations and receives the
    /// pitch rotation.
    /// </summary>
    public GameObject gameCamera;
    public Camera envCamera;

    private GameObject player;

    #region Getters & Setters
        /// <summary>
        /// Displayed health as a 0..1 fraction: a stored 75 reads back as 0.75. The setter stores
        /// the raw value without scaling.
        /// </summary>
        public float hpToShow
        {
            get
            {
            	return m_hpToShow * 0.01f;
            }
            set
            {
                m_hpToShow = value;
            }
        }

		public bool PCControls
		{
			get
			{
				return pCControls;
			}
			set
			{
				pCControls = value;
			}
		}
        /// <summary>
        /// Health value shown by the bar; Update moves it toward hp after a short delay.
        /// </summary>
        [HideInInspector]
        private float m_hpToShow;

        /// <summary>
        /// Yaw and pitch as a pair. The setter wraps a y above 90 by subtracting 360 and negates
        /// it, so 300 becomes -60 and then m_Pitch 60. It also zeroes m_InitialRotation so the yaw
        /// is absolute.
        /// </summary>
        public Vector2 Angle
        {
            get
            {
                return new Vector2(m_Yaw, m_Pitch);
            }

            set
            {
                if (value.y > 90)
                {
                    value.y -= 360.0f;
                }

                m_InitialRotation = Vector3.zero;
                m_Yaw = value.x;
                m_Pitch = (-value.y);
            }
        }

        public bool GetAlive()
        {
            return alive;
        }

        public bool GetIsUsingJetpack()
        {
        	return usingJetPack;
        }
    #endregion

    /// <summary>
    /// Clears all touch state when a gamepad connects, so stale finger ids cannot keep steering the
    /// camera or the movement. It hides the on-screen jump help.
    /// </summary>
    public void OnControllerConnected()
    {
    	movement = Vector3.zero;
    	rotationValue = Vector2.zero;
        ResetTouches();
        InGameUIManager.Instance.ShowJumpHelp(false);
        movementTime = 0f;
	    isDraggingCamera = false;
	    cameraTouchDeltaPosition = Vector2.zero;
	    previousCameraTouchPosition = Vector2.zero;
	    cameraControlFingerId = -1;
	    characterMoveFingerId = -1;
	    cameraControlTouch = new Touch();
	    movingCharacter = false;
	    isDraggingCamera = false;
	    
	    // Every tracked finger slot is zeroed so the next touch starts from a clean position.
	    for (int i = 0; i < touchPosition.Length; i++)
	    {
	        touchPosition[i] = Vector2.zero;
	    }

        movement = Vector3.zero;
    }

    /// <summary>
    /// Same reset as on connect, for the switch back to touch, but it shows the jump help again.
    /// </summary>
    public void OnControllerDisconnected()
    {
    	movement = Vector3.zero;
    	rotationValue = Vector2.zero;
        ResetTouches();
        movementTime = 0f;
        InGameUIManager.Instance.ShowJumpHelp(true);
	    isDraggingCamera = false;
	    movingCharacter = false;
	    cameraTouchDeltaPosition = Vector2.zero;
	    previousCameraTouchPosition = Vector2.zero;
	    
	    cameraControlFingerId = -1;
	    characterMoveFingerId = -1;
	    cameraControlTouch = new Touch();
	    movingCharacter = false;
	    isDraggingCamera = false;

	    for (int i = 0; i < touchPosition.Length; i++)
	    {
	        touchPosition[i] = Vector2.zero;
	    }
    }


    /// <summary>
    /// Starts a music fade only when none is running. A duration of 0 keeps the music reduced until
    /// RestoreMusicVolume; a positive one restores it after that many seconds.
    /// </summary>
    public void ReduceMusicVolume(float newVolume, float duration = 0f)
    {
    	if (m_currentReduceMusicRoutine == null)
    	{
    		m_currentReduceMusicRoutine = ReduceMusicRoutine(newVolume, duration);
    		StartCoroutine(m_currentReduceMusicRoutine);
    	}
    }

    /// <summary>
    /// Fades music down by 1 volume unit per second, so 1.0 to 0.2 takes about 0.8 s. It only fades
    /// when the target is below the remembered volume, then waits for the duration.
    /// </summary>
    IEnumerator ReduceMusicRoutine(float _newVoluem, float _duration)
    {
    	// Stops a fade-up started by name, so it cannot raise the volume during this fade-down.
    	StopCoroutine("RestoreMusicVolumeRoutine");
    	if (_newVoluem < m_previousMusicVolume)
	    {
	    	float transitionVolume = musicController.volume;
	    	while (musicController.volume > _newVoluem)
	    	{
    			transitionVolume -= Time.deltaTime;
    			musicController.volume = transitionVolume;
    			yield return null;
    		}
    		
    		musicController.volume =_newVoluem;
	    }
	    
	    // With a zero duration nothing is restored here and the handle stays set, so
	    // RestoreMusicVolume must run before the next reduction can start.
	    yield return new WaitForSeconds(_duration);
	    if (_duration != 0f)
	    {
	    	RestoreMusicVolume();
	    }
    }

    /// <summary>
    /// A new SFX reduction always replaces the running one, and its duration timer starts again.
    /// </summary>
    public void ReduceSFXVolume(float newVolume, float duration = 0f)
    {
    	if (m_currentReduceSFXRoutine != null)
    	{
    		StopCoroutine(m_currentReduceSFXRoutine);
    		m_currentReduceSFXRoutine = null;
    	}

    	if (m_currentReduceSFXRoutine == null)
    	{
    		m_currentReduceSFXRoutine = ReduceSFXRoutine(newVolume, duration);
    		StartCoroutine(m_currentReduceSFXRoutine);
    	}
    }

    /// <summary>
    /// Sets the SFX volumes at once, with no fade. Each group changes only if the new volume is
    /// below its remembered level, and entries destroyed since Awake are skipped.
    /// </summary>
    IEnumerator ReduceSFXRoutine(float _newVolume, float _duration)
    {
	    if (sfxAudioSources != null)
	    {
		    int i= 0;
		    while (i < sfxAudioSources.Count)
		    {
		    	if (_newVolume < m_previousSFXVolume1)
			    {
			    	if (sfxAudioSources[i] != null)
			    	{
			    		sfxAudioSources[i].volume = _newVolume;
			    	}
			    }

		        i++;
		    }
		}
		
		if (sfxAudioSources2 != null)
		{
		    int i = 0;
		    while (i < sfxAudioSources2.Length)
		    {
		    	if (_newVolume < m_previousSFXVolume2)
			    {
			    	if (sfxAudioSources2[i] != null)
			    	{
			    		sfxAudioSources2[i].volume = _newVolume;
			    	}
			    }

		        i++;
		    }
		}
	    // Waits for the duration; a non-zero duration then restores the remembered SFX levels.
	    yield return new WaitForSeconds(_duration);
	    if (_duration != 0f)
	    {
	    	RestoreSFXVolume();
	    }
    }

    /// <summary>
    /// Stops any music reduction and clears its handle so the next ReduceMusicVolume can start. A
    /// fade-up runs only if the volume differs from the remembered one.
    /// </summary>
    public void RestoreMusicVolume()
    {
    	if (m_currentReduceMusicRoutine != null)
    	{
			StopCoroutine(m_currentReduceMusicRoutine);
    	}
		m_currentReduceMusicRoutine = null;
		
    	// The fade-up is started and stopped by name, so only one copy runs at a time.
    	StopCoroutine("RestoreMusicVolumeRoutine");
    	if (m_previousMusicVolume != musicController.volume)
    	{
    		StartCoroutine("RestoreMusicVolumeRoutine");
    	}
    }

    /// <summary>
    /// Raises music by 0.5 per second, so 0 to 1 takes 2 s, then sets it exactly to the remembered
    /// volume.
    /// </summary>
    IEnumerator RestoreMusicVolumeRoutine()
    {
    	float transitionVolume = musicController.volume;
    	while (musicController.volume < m_previousMusicVolume)
    	{
    		transitionVolume += Time.deltaTime * 0.5f;
    		musicController.volume = transitionVolume;
    		yield return null;
    	}
    	musicController.volume = m_previousMusicVolume;
    }

    /// <summary>
    /// Cancels the SFX reduction and sets every remaining source straight back to the remembered
    /// volumes from UpdateVolumes.
    /// </summary>
    public void RestoreSFXVolume()
    {
    	if (m_currentReduceSFXRoutine != null)
    	{
			StopCoroutine(m_currentReduceSFXRoutine);
			m_currentReduceSFXRoutine = null;
    	}

    	if (sfxAudioSources != null)
	    {
		    for (int i =0; i < sfxAudioSources.Count; i++)
		    {
			    if (sfxAudioSources[i] != null)
			    {
			        sfxAudioSources[i].volume = m_previousSFXVolume1;
			    }
		    }
		}

		if (sfxAudioSources2 != null)
		{
		    for (int i = 0; i < sfxAudioSources2.Length; i++)
		    {
			    if (sfxAudioSources2[i] != null)
			    {
			        sfxAudioSources2[i].volume = m_previousSFXVolume2;
			    }
		    }
		}
    }

    /// <summary>
    /// Only in scene 4: re-runs the vent keycode's OnEnable so its combination follows the new
    /// birth year.
    /// </summary>
    public void OnBirthYearChanged()
    {
        if (currentLevel == 4)
        {
            GameObject keycode = GameObject.Find("VentKeycode");

            if (keycode != null)
            {
                keycode.GetComponent<BirthYearCombination>().OnEnable();
            }
        }
    }

    /// <summary>
    /// Reads the saved look sensitivities. A missing key reads as 0, so both fall back to the
    /// defaults 0.5 and 0.3.
    /// </summary>
    public void UpdateSensitivity()
    {
        sensitivityX = PlayerPrefs.GetFloat("Sensitivity_X_Value");
        sensitivityY = PlayerPrefs.GetFloat("Sensitivity_Y_Value");

        //Prevent from getting 0 when the player presses Exit Game on the PauseMenu
        if (sensitivityX <= 0)
        {
            sensitivityX = 0.5f;
        }

        if (sensitivityY <= 0)
        {
            sensitivityY = 0.3f;
        }
    }

    /// <summary>
    /// Puts the player into minigame mode for the donation page. Without a MenuController the page
    /// cannot open, so the interface is closed again at once.
    /// </summary>
    public void ShowDonationInterface()
    {
    	//Put the player in minigame mode during the donation UI
    	SetInMinigame(true);
    	if (MenuController.GetInstance() != null)
    	{
    		MenuController.GetInstance().ShowDonationPage();
    	}
    	else
    	{
    		RemoveDonationInterface();
    	}
    }

    /// <summary>
    /// Leaves minigame mode. On Android it plays the refused-donation dialog when no donation has
    /// been made.
    /// </summary>
    public void RemoveDonationInterface()
    {
    	SetInMinigame(false);
    	if (MenuController.GetInstance() != null && !DonationsPageController.Instance.HasDonated()
            && Application.platform == RuntimePlatform.Android
        )
	    {
	    	InGameUIManager.Instance.PlayDialog(new string[]{"RefusedDonation1"});
		}
		

		// Only re-enables an inactive final tree; switching its Animator off and on restarts its
		// state machine.
		if (finalTree != null && finalTree.activeInHierarchy == false)
		{
			//Like that, we can play again the 'grow up' animation !
			finalTree.SetActive(true);
			finalTree.transform.FindChild("Holder").GetComponent<Animator>().enabled = false;
			finalTree.transform.FindChild("Holder").GetComponent<Animator>().enabled = true;
		}
    }
    /// <summary>
    /// Seconds the health bar stays up after the shown health has caught up with hp.
    /// </summary>
    public float healthBarDuration = 3f;
    private float healthBarTimer = 3f;

    /// <summary>
    /// healthModifyInitialDelay is the wait after damage or healing before the shown health starts
    /// moving toward hp.
    /// </summary>
    [HideInInspector]
    public float healthModifyInitialDelay = 0.5f;
    /// <summary>
    /// Remaining part of that wait; Update counts it down to 0.
    /// </summary>
    private float healthModifyDelay = 0f;

    public static bool zeroGravity;
    
    /// <summary>
    /// jumping is set when the jump velocity is applied and cleared on the first grounded frame
    /// that is not the jump frame; while set, no new jump starts.
    /// </summary>
    [HideInInspector]
    public bool jumping = false;
    /// <summary>
    /// Runs after Awake. It resets the frame state, reads saved progress and options, finds the
    /// gun, jetpack, music and camera objects by fixed hierarchy paths, then places the player
    /// through InitializeLevel. Those lookups dereference their results at once, so a missing
    /// object stops Start with an exception.
    /// </summary>
    void Start()
    {
    	m_airControlFactor = 0.3f;

    	previousCameraTouchPosition = Vector2.zero;
    	cameraTouchDeltaPosition = Vector2.zero;
    	
    	// The laser material is static and shared by every laser, so it is loaded once.
    	if (Laser_H_Controller.m_laserMaterial == null)
    		Laser_H_Controller.m_laserMaterial = Resources.Load("Laser") as Material;

        UpdateSensitivity();

        // OptionsController and MenuController are missing when a level scene runs on its own, so
        // both are null-checked.
        if (OptionsController.Instance != null)
        {
            OptionsController.Instance.CheckInversionAxes();
        }

		if (MenuController.GetInstance() != null)
		{
			MenuController.GetInstance().SwitchToUIContext(MenuController.UIContext.NONE, true);
			MenuController.GetInstance().SetGameState(MenuController.GameState.IN_GAME);
			MenuController.GetInstance().m_menuMusic.Stop();
		}

		CreatePauseButton();
        
        if (Application.platform == RuntimePlatform.Android)
        {
        	if (!tablet && activateVibration)
        	{
        	}
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			vibrationSupported = true;
		}
        

        // A missing key is created as 0 so later reads and checkpoint saves have a value.
        if (PlayerPrefs.HasKey("TotalSecsPlayed"))
        {
        	totalSeconds = PlayerPrefs.GetInt("TotalSecsPlayed");
        }
        else
        {
        	PlayerPrefs.SetInt("TotalSecsPlayed", 0);
        }

        // A missing flag is stored as false so the first-heal dialog can play later.
        if (PlayerPrefs.HasKey("firstHealPackPicked"))
        {
            firstHealPackPicked = PlayerPrefsExtensions.GetBool("firstHealPackPicked");
        }
        else
        {
            firstHealPackPicked = false;
            PlayerPrefsExtensions.SetBool("firstHealPackPicked", false);
        }

        // Starts the play clock; it stops while countSeconds is false, for instance during pause.
        countSeconds = true;
        StartCoroutine(CountSeconds());

        inMiniGame = false;

		healthBarTimer = healthBarDuration;

        jetPackMaxYSpeed = 30f;

        // SetPause sets timeScale to 0 and the value survives scene loads, so a level loaded from
        // the pause menu would start frozen without this.
        Time.timeScale = 1f;
        inCameraTransition = false;
        dialogOnPause = false;
        pause = false;
        gunPickedUp = false;

        triggerToActivate = null;
        objectAskedToTouch = null;

        scieToActivateScript = null;
        porteToActivateScript = null;
        laserToActivateScript = null;
        kineToActivate = null;

        gunActivated = false;

        usingJetPack = false;
        askToUseJetPack = false;
        // Tank starts full: 4 units, about 2.7 s of thrust at 1.5 per second.
        maxJetPackFuel = 4f;
        jetPackFuel = maxJetPackFuel;


        canPlayJetPackWarningSound = true;

        UpdateCurrentLanguage();
        
        inKinematic = false;
        playerHasBloc = false;
        alive = true;
        activeDoorScript = null;

        UpdateControlRects();

        askedToJump = false;
        isDraggingCamera = false;
        
        // 20 slots indexed directly by Touch.fingerId.
        fingerDownTime = new float[20];
        fingerDownPos = new Vector2[20];
        touchPosition = new Vector2[20];
        gameCamera = transform.FindChild("PlayerCamera").gameObject;

        envCamera = GameObject.Find("EnvCam").GetComponent<Camera>();

        player = GameObject.Find("Player");

        canJump = true;
        jump = false;

        inAirMultiplier = 2.0f;
        jetPackMultiplier = 4.0f;

        // With gravity at -17.64, the 7 units per second jump peaks after about 0.40 s at about
        // 1.39 units high.
        jumpSpeed = 7f;
        jetPackSpeed = 25f;
        velocity = Vector3.zero;
        movement = Vector3.zero;
        character = GetComponent<CharacterController>();

        // Start values; the ground and air speed sets below decide the caps used each frame.
        forwardSpeed = 6.0f;
        backwardSpeed = 5.0f;
        sidestepSpeed = 6.0f;

        //Initial speed
        groundForwardSpeed = 6f;
        groundBackwardSpeed = 5f;
        groundSidestepSpeed = 6f;

        airForwardSpeed = 6f;
        airBackwardSpeed = 5f;
        airSidestepSpeed = 6f;

        movingCharacter = false;

        playerOnMovingPlatform = false;

        //Number used to apply on final movement amount
        movementSensitivity = 1f;

        currentDialogID = 0;
        showHealthBar = true;

        fingerPositionOnObjectTouch = Vector2.zero;
        // Shown health starts equal to hp, so the bar does not animate at load.
        hp = 100;
        m_hpToShow = hp;
        // Path lookups from the Character root; these throw if any link of the chain is missing.
        gun = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").FindChild("PlayerCamera").FindChild("Gun").gameObject;
        gunMesh = gun.transform.FindChild("Mesh").gameObject;
        gunMeshAnimation = gunMesh.GetComponent<Animation>();
        
        if (GameObject.Find("System/GUI") != null)
        {
            guiController = GameObject.Find("System/GUI").GetComponent<GUIController>();
        }


        // Scene build index; level-specific branches across the class compare it with fixed
        // numbers.
        currentLevel = Application.loadedLevel; 

        //Check if we are in level 7, where we don't want to save PlayerPrefs
        if (currentLevel != 7)
        {
            PlayerPrefs.SetInt("Current_Level", currentLevel);
        }

        jetPackObject = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").FindChild("PlayerCamera").FindChild("JetPack").gameObject;
        musicController = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").transform.FindChild("Music").GetComponent<AudioSource>();
        gunController = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").FindChild("PlayerCamera").FindChild("Gun").GetComponent<GunController>();

        // Normal runs place the player through InitializeLevel, except in scene 0. InitializeLevel
        // can rewrite the Has_* keys that are read just below.
        if (!debug)
        {
            if (Application.loadedLevel != 0)
            {
                InitializeLevel();
            }
        }
        else
        {
            // Debug start: every saved key is erased, then the jetpack and a gun with 6 of 6 ammo
            // are granted.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("Has_JetPack", "Yes");
            ActivateJetPack(false);
            PlayerPrefs.SetString("Has_Gun", "Yes");
            
            PlayerPrefs.SetInt("Current_MaxAmmo", 6);
            PlayerPrefs.SetInt("Current_Ammo", 6);
            gunController.SetAmmos(6, 6);
            canControl = true;
        }

        // Control is enabled here whatever the branch; the new-game intro removes it again through
        // StartIntro, invoked 0.1 s later.
        canControl = true;
        canMove = true;

        // Has_Gun Yes enables the gun. Any other value is written back as No and the gun object is
        // switched off at once.
        if (PlayerPrefs.GetString("Has_Gun") == "Yes")
        {
        	if (MenuController.DebugMode) Debug.Log("Gun Loaded");
            ActivateWeapon();
        }
        else
        {
            PlayerPrefs.SetString("Has_Gun", "No");
            DeactivateGunNow();
        }

        // The blowtorch flag is set from the saved value only; no object is switched here.
        if (PlayerPrefs.GetString("Has_BlowTorch") == "Yes")
        {
        	if (MenuController.DebugMode) Debug.Log("Has Blowtorch!");
           	HasBlowTorch(true);
        }
        else
        {
            HasBlowTorch(false);
        }

        // A saved jetpack is re-equipped without the pickup sound; otherwise the key is normalised
        // to No.
        if (PlayerPrefs.GetString("Has_JetPack") == "Yes")
        {
            ActivateJetPack(false);
        }
        else
        {
            PlayerPrefs.SetString("Has_JetPack", "No");
        }

        // A continued game restores the dialog progress saved at the last checkpoint.
        if (PlayerPrefs.GetString("NewGame") != "Yes")
        {
            canControl = true;
            currentDialogID = PlayerPrefs.GetInt("Current_Dialog");
        }


        // Current_Sound: No mutes the listener and stores a 0 volume, a missing or unknown value
        // unmutes and stores Yes, and Yes leaves the current volume.
        if (PlayerPrefs.GetString("Current_Sound") == "Yes")
        {
        }
        else if (PlayerPrefs.GetString("Current_Sound") == "No")
        {
            PlayerPrefs.SetFloat("Volume", 0f);
            AudioListener.volume = 0f;
        }
        else
        {
            AudioListener.volume = 1f;
            PlayerPrefs.SetString("Current_Sound", "Yes");
        }

        MenuScript.InitializeStrings(language);

        // The health bar stays hidden at a new game and in level 1 before the Room1 checkpoint.
        if (MenuController.GetInstance() != null
			&& MenuController.GetInstance().IsLaunchingNewGame())
        {
            showHealthBar = false;
        }
		else if (PlayerPrefs.GetInt("Current_Level") == 1
					&& (PlayerPrefs.GetString("Last_Checkpoint") == "Room1" || PlayerPrefs.GetString("Last_Checkpoint") == "Start" ))
		{
            showHealthBar = false;
		}

		// Mobile always uses touch controls and Windows or Flash players always use PC controls;
		// the cursor is hidden for PC play.
		if (Application.isMobilePlatform)
		{
			pCControls = false;
		}
		else if (Application.platform == RuntimePlatform.FlashPlayer
			|| Application.platform == RuntimePlatform.WindowsPlayer
			|| Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			pCControls = true;
        	MenuController.ShowCursor(false);
		}
        
        
        if (debug)
        {
            ActivateWeapon();
        }

		// The UI manager is initialised before any soul-effects lookup. If the overlay already
		// exists, the environment camera's field of view returns to 60.
		InGameUIManager.Instance.Init();
        if (InGameUIManager.Instance.transform.FindChild("Camera/Panel/SoulEffects(Clone)") != null)
        {
            gameObject.transform.FindChild("PlayerCamera/EnvCam").GetComponent<Camera>().fieldOfView = 60f;
        }

        // Removes a black fade panel that may remain from the previous scene.
        DeleteNGUIFade();

        // Scenes 5 and 6 share one setup that removes the gun and jetpack and gives the blowtorch.
        if (currentLevel == 5 || currentLevel == 6)
        {
            InitializeLevel5();
        }

        // Restores the soul effects when a checkpoint saved them active; the coroutine is started
        // by name.
        if (PlayerPrefs.GetString("SoulEffectsActive") == "Yes")
        {
            StartCoroutine("SetSoulEffectsInstant");
        }

        MenuController.ShowCursor(false);

        // Volumes are read before the music is zeroed, so the fade-up below goes from 0 to the
        // saved music volume at 0.5 per second.
        UpdateVolumes();

        InGameUIManager.m_reduceVolumeDuringDialogs = true;
        
        musicController.volume = 0;
        RestoreMusicVolume();

         // Scene 7 always starts without the weapon; its gun object switches off 1 s later.
         if (currentLevel == 7)
         {
             DeactivateWeapon();
         }
    }

    /// <summary>
    /// Refreshes switch prompt strings whenever the component becomes enabled, for example after a
    /// pause.
    /// </summary>
    void OnEnable()
    {
        InterrupteurController.UpdateAllStrings();
    }

	public void BonusRecording1()
	{
		Application.OpenURL("https://goo.gl/g5HCaH");
	}

	public void BonusRecording2()
	{
		Application.OpenURL("https://goo.gl/UPgzcv");
	}

    /// <summary>
    /// Mobile only: takes the pause button object from InGameUIManager; other platforms keep
    /// pauseButton null.
    /// </summary>
    private void CreatePauseButton()
    {
        if (Application.isMobilePlatform)
        {

            Object pauseButtonUI = Resources.Load("Prefabs/GUI/InGamePause");
            pauseButton = InGameUIManager.Instance.GetPauseButton();
        }
    }

    /// <summary>
    /// Splits the screen in touch pixel space, origin bottom-left. On 1920x1080: movement x 0-640,
    /// camera x 640-1920, jump zone x 1344-1920 and y 0-324. The jump zone lies inside the camera
    /// zone, so one touch can do both.
    /// </summary>
    public void UpdateControlRects()
	{
	    cameraControlRect.x = Screen.width / 3;
	    cameraControlRect.y = 0f;
	    cameraControlRect.width = (Screen.width / 3 ) * 2;
	    cameraControlRect.height = Screen.height;

	    characterControlRect.x = 0f;
	    characterControlRect.y = 0f;
	    characterControlRect.width = Screen.width / 3;
	    characterControlRect.height = Screen.height;

	    jumpRect = new Rect(Screen.width * 0.7f, 0f, Screen.width * 0.3f, Screen.height * 0.3f);
        
        if (GUIController.Instance != null)
        {
            GUIController.Instance.UpdateScreenSize();
        }
	}

    //To avoid the pause button to appear when in cinematic, in minigame, using a clickable object, ...
    public void ShowPauseButton(bool state)
    {
      // Mobile only. The button is shown only when allowed, with no controller, cutscene or
      // minigame; otherwise it is hidden whatever the state argument.
      if (Application.isMobilePlatform)
      {
          if (pauseButton == null)
          {
              CreatePauseButton();
          }

        if (pauseButtonAllowed
            && !MenuController.controllerConnected
            && !inKinematic
            && !inMiniGame)
        {
            if (state)
            {
                pauseButton.SetActive(true);
            }
            else
            {
                pauseButton.SetActive(false);
            }
        }
        else
        {
            pauseButton.SetActive(false);
        }
      }
    }

    //Level 5 is basically just level 4 but weapons are removed
    private void InitializeLevel5()
    {

        // Forces the scene 5 and 6 inventory: blowtorch only, with the gun and jetpack removed
        // from both the save and the scene.
        PlayerPrefs.SetString("Has_JetPack", "No");
        PlayerPrefs.SetString("Has_BlowTorch", "Yes");
        PlayerPrefs.SetString("Has_Gun", "No");

        HasBlowTorch(true);
        DeactivateWeapon();
        DeactivateGunNow();
        DeactivateJetPack();

         // A missing checkpoint key is treated as the level start.
         if (!PlayerPrefs.HasKey("Last_Checkpoint"))
        {
            PlayerPrefs.SetString("Last_Checkpoint", "Start");
        }

        // The opening dialogs play one second in, and only when scene 5 starts from its Start
        // checkpoint.
        if (PlayerPrefs.GetString("Last_Checkpoint") == "Start" && Application.loadedLevel == 5)
        {
        	Invoke("Level5StartDialogs", 1f);
        }

        // At the first checkpoints, scene 5 saves the soul effects as on and scene 6 saves them as
        // off; Start reads this value afterwards.
        if (PlayerPrefs.GetString("Last_Checkpoint") == "Room1"
        	|| PlayerPrefs.GetString("Last_Checkpoint") == "Start")
        {
            if (Application.loadedLevel == 5)
            {
                PlayerPrefs.SetString("SoulEffectsActive", "Yes");
            }
            else
            {
                PlayerPrefs.SetString("SoulEffectsActive", "No");
            }
        }

        // Footsteps default to wood here, or rocks in scene 6; Awake had set metal.
        m_previousFloorType = FootStepController.FloorType.WOOD;
        m_floorTypeOverride = FootStepController.FloorType.WOOD;
        if (currentLevel == 6)
        {
            m_previousFloorType = FootStepController.FloorType.ROCKS;
            m_floorTypeOverride = FootStepController.FloorType.ROCKS;
        }
    }

    /// <summary>
    /// Plays the bundled ending video full screen on handheld devices with its controls hidden.
    /// </summary>
    public void PlayEndingVideo()
    {
    	Handheld.PlayFullScreenMovie("Final_Video.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
    }

    /// <summary>
    /// Lets the player pick up the final box. Music fades to 0 now, a new track starts and fades in
    /// 1.1 s later, and a hint dialog plays after 10 s.
    /// </summary>
    public void RemoveAvoidPlayerOnPandora()
    {
    	finalPandoraBox.GetComponent<AvoidPlayer>().enabled = false;
    	Invoke("PlayPadoraBoxHint", 10f);
    	Invoke("SwitchLevel1Music", 1.1f);

    	// Fades at 1 per second and stays down; SwitchLevel1Music clears the reduction handle
    	// through RestoreMusicVolume.
    	ReduceMusicVolume(0f, 0f);
    }

    /// <summary>
    /// Swaps in the level 1 music clip and fades it back up to the remembered volume.
    /// </summary>
    public void SwitchLevel1Music()
    {
    	musicController.clip = FallingTilesController.Instance.level1Music;
    	musicController.Play();
    	RestoreMusicVolume();
    }

	public void PlayPadoraBoxHint()
	{
	    InGameUIManager.Instance.PlayDialog(new string[]{"HintDropPandoraBoxOnShadow1"});
	}

    public void Level5StartDialogs()
    {
        InGameUIManager.Instance.PlayDialog(new string[]{"OpenWhiteDoor1", "OpenWhiteDoor2"});
    }

	#region Soul Effects

    /// <summary>
    /// Restores the soul-effects state instantly on load. The gun is dropped, the overlay is added
    /// under the UI panel after 0.2 s, jumps are blocked and speeds halved, the screen may turn and
    /// the field of view goes to 90. The intro visuals are hidden 0.1 s later. The
    /// soulEffectsActive guard keeps the halving from running twice.
    /// </summary>
    public IEnumerator SetSoulEffectsInstant()
    {
        if (!soulEffectsActive)
        {
        	LooseTazer();

            yield return new WaitForSeconds(0.2f);
            if (InGameUIManager.Instance == null)
            {
                InGameUIManager.Instance.Init();
            }

            Object SoulEffects = Resources.Load("Prefabs/GUI/SoulEffects");
            GameObject soulEffectsObject = null;
            soulEffectsObject = NGUITools.AddChild(InGameUIManager.Instance.transform.FindChild("Camera/Panel").gameObject, SoulEffects as GameObject);
            soulEffectsObject.transform.localPosition = new Vector3(0f, 0f, 1f);
            soulEffectsObject.SetActive(true);

            InGameUIManager.Instance.ShowJumpHelp(false);

            //Disable jump
            defaultJumpSpeed = jumpSpeed;
            // A zero jumpSpeed also blocks the jump button and the touch jump, since both check
            // it.
            jumpSpeed = 0f;
            canJump = false;
            
            // Each speed is saved before halving so RemoveSoulEffectsRoutine can restore it: a
            // forward speed of 6 becomes 3 and is later set back to 6.
            defaultForwardSpeed = forwardSpeed;
            defaultGroundForwardSpeed = groundForwardSpeed;

            defaultBackwardSpeed = backwardSpeed;
            defaultGroundBackwardSpeed = groundBackwardSpeed;

            defaultSidestepSpeed = sidestepSpeed;
            defaultGroundSidestepSpeed = groundSidestepSpeed;
            
            defaultAirForwardSpeed = airForwardSpeed;
            defaultAirBackwardSpeed = airBackwardSpeed;
            defaultSidestepSpeed = sidestepSpeed;

            // Every ground speed and its current value are halved together, because Update copies
            // the ground set into the current speeds each frame.
            forwardSpeed /= 2f;
            groundForwardSpeed /= 2f;

            backwardSpeed /= 2f;
            groundBackwardSpeed /= 2f;

            sidestepSpeed /= 2f;
            groundSidestepSpeed /= 2f;

            airForwardSpeed /= 2f;
            airBackwardSpeed /= 2f;
            sidestepSpeed /= 2f;

            gameObject.transform.FindChild("PlayerCamera").GetComponent<CameraBumps>().SetSoulEffects();
            
            // Only turns the screen when the device is still in its normal orientation.
            if (normalDeviceRotation) TurnScreen();

            TweenFOV.Begin(gameObject.transform.FindChild("PlayerCamera/EnvCam").gameObject, 1f, 90f);

            soulEffectsActive = true;

            if (MenuController.DebugMode)
            {
            	Debug.Log("TURN ON SOUL EFFECTS INSTANT");
            }

            Invoke("TurnOffSoulEffectsInstant", 0.1f);
        }
    }

    /// <summary>
    /// Leaves the overlay in place but hides its black layer and snow, which belong to the animated
    /// start sequence.
    /// </summary>
    private void TurnOffSoulEffectsInstant()
    {
        GameObject snowEffect = null;
        Transform _snowEffect = InGameUIManager.Instance.transform.FindChild("Camera/Panel/SoulEffects(Clone)/SnowHolder");
        if (_snowEffect != null)
        {
            snowEffect = _snowEffect.gameObject;
        }

        if (snowEffect != null)
        {
            GameObject black = InGameUIManager.Instance.transform.FindChild("Camera/Panel/SoulEffects(Clone)/Black").gameObject;

            black.SetActive(false);
            snowEffect.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Runs before Start: registers Instance, sets material glossiness from the reflections option,
    /// and builds the SFX source lists. Start and the volume methods rely on those lists.
    /// </summary>
    private void Awake()
    {
    	vibrationSupported = SystemInfo.supportsVibration;

    	// Default footstep surface until a FloorType trigger or level setup overrides it.
    	m_previousFloorType = FootStepController.FloorType.METAL;
    	m_floorTypeOverride = FootStepController.FloorType.METAL;

        Instance = this;

		propsV1 = Resources.Load("Materials/Props") as Material;
		propsV2 = Resources.Load("Materials/Props_V2") as Material;
		propsV1_Unlit = Resources.Load("Materials/Props_Unlit") as Material;
		propsV2_Unlit = Resources.Load("Materials/Props_V2_Unlit") as Material;
		
        //Reflections management
        bool reflectionsActive = true;
        // Reflections default to on when the option was never saved.
        if (PlayerPrefs.HasKey("Reflections_Mode"))
        {
            reflectionsActive = PlayerPrefsExtensions.GetBool("Reflections_Mode");
        }
		if (reflectionsActive)
		{float HighReflexOn = 0.95f;
		float LowReflexOn = 0.4f;
		float InsanelyLowReflexOn = 0.35f;
		float MediumReflexOn = 0.62f;
		float MidLowReflexOn = 0.55f;
        	propsV1.SetFloat("_Glossiness", Application.isMobilePlatform ? 0.55f : LowReflexOn);
			propsV2.SetFloat("_Glossiness", Application.isMobilePlatform ? 0.55f : LowReflexOn);
        	(Resources.Load("Materials/SolBlanc") as Material).SetFloat("_Glossiness", Application.isMobilePlatform ? 0.65f : HighReflexOn);
        	(Resources.Load("Materials/Wall17") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/Wall12") as Material).SetFloat("_Glossiness", Application.isMobilePlatform ? 0.9f : MediumReflexOn);
        	(Resources.Load("Materials/Wall7") as Material).SetFloat("_Glossiness", Application.isMobilePlatform ? 0.9f : MidLowReflexOn);
        	(Resources.Load("Materials/Wall8") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/ShipSurface") as Material).SetFloat("_Glossiness", Application.isMobilePlatform ? 0.6f : InsanelyLowReflexOn);
        	(Resources.Load("Materials/Light") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/Crate1") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/Crate2") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/MetalWall") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/propset1") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/propset2") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/road_arc") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/ship_diffuse") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/Walls") as Material).SetFloat("_Glossiness", 0.75f);
        	
        	(Resources.Load("Materials/MT_Marble") as Material).SetFloat("_Glossiness", 0.95f);
        	(Resources.Load("Materials/TX_Mur") as Material).SetFloat("_Glossiness", 0.4f);
        	(Resources.Load("Materials/TX_Portes") as Material).SetFloat("_Glossiness", 1f);
        	(Resources.Load("Materials/MT_Wooden") as Material).SetFloat("_Glossiness", 0.98f);
        	(Resources.Load("Materials/Opera_Rambard") as Material).SetFloat("_Glossiness", 0.3f);
        	(Resources.Load("Materials/Opera_Wood") as Material).SetFloat("_Glossiness", 0.9f);
        	(Resources.Load("Materials/OperaWall") as Material).SetFloat("_Glossiness", 0.9f);
        }
        else
        {
        	// Reflections off sets every listed material to a glossiness of 0.
        	propsV1.SetFloat("_Glossiness", 0f);
			propsV2.SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/SolBlanc") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Wall17") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Wall12") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Wall7") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Wall8") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Pillar2Mat") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/ShipSurface") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Light") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Crate1") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Crate2") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/MetalWall") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/propset1") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/propset2") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/road_arc") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/ship_diffuse") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Walls") as Material).SetFloat("_Glossiness", 0f);
        	
        	(Resources.Load("Materials/MT_Marble") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/TX_Mur") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/TX_Portes") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/MT_Wooden") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Opera_Rambard") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/Opera_Wood") as Material).SetFloat("_Glossiness", 0f);
        	(Resources.Load("Materials/OperaWall") as Material).SetFloat("_Glossiness", 0f);
        }
        
        // The music source is this object's child named Music; it is excluded from the SFX list
        // below.
        musicController = transform.FindChild("Music").GetComponent<AudioSource>();

        if (PlayerPrefs.HasKey("Music_Volume"))
        {
        	m_previousMusicVolume = PlayerPrefs.GetFloat("Music_Volume");
            musicController.volume = m_previousMusicVolume;
        }

		// Every AudioSource under this object, inactive ones included, minus the first one named
		// Music, forms the first SFX group.
		sfxAudioSources = new List<AudioSource>();
		sfxAudioSources = transform.GetComponentsInChildren<AudioSource>(true).ToList();
		int indexMusic = -1;
		for (int i =0; i < sfxAudioSources.Count; i++)
		{
		    if (sfxAudioSources[i].name == "Music")
		    {
		    	indexMusic = i;
		        break;
		    }
		}
		if (indexMusic != -1)
		{
			sfxAudioSources.RemoveAt(indexMusic);
		}

		// This lookup needs an object named LevelDesign in the scene, or the next line throws.
		sfxAudioSources2 = GameObject.Find("LevelDesign").GetComponentsInChildren<AudioSource>(true);

		// Applies a saved SFX volume to both groups at load; without the key the sources keep
		// their scene volumes.
		if (PlayerPrefs.HasKey("SFX_Volume"))
        {
        	float volume = PlayerPrefs.GetFloat("SFX_Volume");
		    for (int i =0; i < sfxAudioSources.Count; i++)
		    {
		        sfxAudioSources[i].volume = volume;
		    }

		    //Check sounds that are not in the CharacterContainer, such as SwitchFan_Water_Rotation_Mono
		    for (int i =0; i < sfxAudioSources2.Length; i++)
		    {
		        sfxAudioSources2[i].volume = volume;
		    }
        }

		// A level run without the menu scene turns on debug mode, sets up input bindings and
		// devices itself, and uses lighting level 2.
		if (MenuController.GetInstance() == null)
		{
			MenuController.DebugMode = true;

			InControlSingleton.Instance.Init();
			InControlSingleton.Instance.BindControls();
			InControlSingleton.Instance.CheckDevices();

			OptionsController.m_lightingLevel = 2;
		}
    }

    /// <summary>
    /// Applies the saved music, dialog and SFX volumes and remembers them as the restore targets
    /// for the reduce and restore methods. A missing key reads as 0.
    /// </summary>
    public void UpdateVolumes()
    {
        musicController.volume = PlayerPrefs.GetFloat("Music_Volume");
        m_previousMusicVolume = musicController.volume;

        InGameUIManager.Instance.dialogController.volume = PlayerPrefs.GetFloat("Dialogs_Volume");

		float volume = PlayerPrefs.GetFloat("SFX_Volume");
		if (sfxAudioSources != null)
		{
		    for (int i =0; i < sfxAudioSources.Count; i++)
		    {
		    	if (sfxAudioSources[i] != null)
		    	{
		        	sfxAudioSources[i].volume = volume;
		    	}
		    }
		}

		m_previousSFXVolume1 = volume;
	    //Check sounds that are not in the CharacterContainer, such as SwitchFan_Water_Rotation_Mono
	    if (sfxAudioSources2 != null)
	    {
		    for (int i =0; i < sfxAudioSources2.Length; i++)
		    {
		    	if (sfxAudioSources2[i] != null)
		    	{
		        	sfxAudioSources2[i].volume = volume;
		    	}
		    }
		}

		m_previousSFXVolume2 = volume;
    }

    /// <summary>
    /// Places the character. A saved checkpoint other than Start uses its Spawn child, the
    /// checkpoint itself when it has none, or Start when the checkpoint is not found, then plays
    /// the respawn intro. Otherwise it uses the Start object and, for a new game in level 1, the
    /// intro cutscene.
    /// </summary>
    private void InitializeLevel()
    {
        PlayerPrefs.SetInt("Current_MaxAmmo", 6);

        string lastCheckpoint = PlayerPrefs.GetString("Last_Checkpoint");
        // An empty saved name counts as Start, so a first launch goes to the else branch.
        if (lastCheckpoint != "Start" && lastCheckpoint != string.Empty)
        {
            GameObject lastCheckpointGo = null;


            // Transform converts to bool, true when the child exists; comparing with false
            // therefore means the checkpoint was found.
            if (GameObject.Find("LevelDesign").transform.FindChild("Checkpoints").FindChild(lastCheckpoint) != false)
            {
                if (GameObject.Find("LevelDesign").transform.FindChild("Checkpoints").FindChild(lastCheckpoint).FindChild("Spawn") != null)
                {
                    lastCheckpointGo = GameObject.Find("LevelDesign").transform.FindChild("Checkpoints").FindChild(lastCheckpoint).FindChild("Spawn").gameObject;
                }
                else
                {
                    lastCheckpointGo = GameObject.Find("LevelDesign").transform.FindChild("Checkpoints").FindChild(lastCheckpoint).gameObject;
                }
            }
            else
            {
                lastCheckpointGo = GameObject.Find("LevelDesign").transform.FindChild("Checkpoints").FindChild("Start").gameObject;
            }

            if (lastCheckpointGo != null)
            {
                if (MenuController.DebugMode) Debug.Log("Reloading to checkpoint " + lastCheckpoint);
                GameObject.Find("Character").transform.position = lastCheckpointGo.transform.position;
                GameObject.Find("Character").transform.rotation = lastCheckpointGo.transform.rotation;

                // Yaw base from the spawn, so the camera faces the checkpoint direction.
                m_InitialRotation = new Vector2(lastCheckpointGo.transform.eulerAngles.y, 0f);
                
                StartCoroutine(RespawnRoutine());
            }
        }
        else
        {
            GameObject.Find("Character").transform.position = GameObject.Find("Start").transform.position;
            GameObject.Find("Character").transform.rotation = GameObject.Find("Start").transform.rotation;

			// New game in level 1: the intro starts 0.1 s later, pause is locked, the gun and
			// blowtorch are removed, dialog progress resets to 0 and ammo to 1. The camera plays
			// its intro animation.
			if (MenuController.GetInstance() != null && MenuController.GetInstance().IsLaunchingNewGame()
				&& GetCurrentLevel() == 1)
			{
                Invoke("StartIntro", 0.1f);

                pauseButtonAllowed = false;
                ShowPauseButton(false);

                HasBlowTorch(false);

                PlayerPrefs.SetString("Has_BlowTorch", "No");
                PlayerPrefs.SetString("Has_Gun", "No");

                canControl = false;

                PlayerPrefs.SetInt("Current_Dialog", 0);
                PlayerPrefs.SetInt("Current_Ammo", 1);

                gameCamera.GetComponent<Animation>().Play("NewGameIntro");
                currentDialogID = 0;
                inKinematic = true;
                InGameUIManager.Instance.ShowJumpHelp(false);
			}

        	// Chapter title delay: 7 s in level 1, 1 s elsewhere, none in scene 6.
        	if (currentLevel == 1)
        	{
				guiController.Invoke("ShowChapterText", 7f);
        	}
        	else if (Application.loadedLevel != 6)
        	{
				guiController.Invoke("ShowChapterText", 1f);
        	}
			

			// After the game has been finished once, the donation box switch becomes usable.
			if (pandoraDonationBox != null
				&& PlayerPrefs.HasKey("Game_Finished")
				&& PlayerPrefsExtensions.GetBool("Game_Finished"))
			{
				pandoraDonationBox.GetComponent<InterrupteurController>().SetCanBeUsed(true);
			}
        }

        // Ammo comes from the save; Current_MaxAmmo was set to 6 at the top of this method.
        gunController.SetAmmos(PlayerPrefs.GetInt("Current_Ammo"), PlayerPrefs.GetInt("Current_MaxAmmo"));

        // Uses this object's yaw after the move above as the base for player rotation.
        m_InitialRotation = new Vector2(transform.rotation.eulerAngles.y, 0f);

        // Level 2: the opening dialogs play from the start, and the Room1A checkpoint reopens the
        // first door after 1 s.
        if (GetCurrentLevel() == 2)
        {
            if (PlayerPrefs.GetString("Last_Checkpoint") == "Start" || PlayerPrefs.GetString("Last_Checkpoint") == string.Empty || !PlayerPrefs.HasKey("Last_Checkpoint"))
            {
                InGameUIManager.Instance.PlayDialog(new string[]{"WhatsThisPlace1", "WhatsThisPlace2", "WhatsThisPlace3", "WhatsThisPlace4", "WhatsThisPlace5"}, 1f);
            }

            if (PlayerPrefs.GetString("Last_Checkpoint") == "Room1A")
            {
                PorteScript initialDoorPorteScript = GameObject.Find("LevelDesign/Activable/Portes/Portes/PorteDebut").GetComponent<PorteScript>();
                if (initialDoorPorteScript != null)
                {
                    initialDoorPorteScript.CancelInvoke("Activate");
                    initialDoorPorteScript.Invoke("Activate", 1f);
                }
            }
        }

        // Level 4 rewrites the inventory from the checkpoint. The default is gun and jetpack;
        // Room4 swaps the jetpack for the blowtorch, and Room5 also turns on the soul effects.
        // Start reads these keys right after this method returns.
        if (currentLevel == 4)
        {
            PlayerPrefs.SetString("Has_Gun", "Yes");
            PlayerPrefs.SetString("Has_JetPack", "Yes");
            PlayerPrefs.SetString("Has_BlowTorch", "No");
            PlayerPrefs.SetString("SoulEffectsActive", "No");
            if (lastCheckpoint == "Room4")
            {
                PlayerPrefs.SetString("Has_JetPack", "No");
                PlayerPrefs.SetString("Has_BlowTorch", "Yes");
            }
            else if (lastCheckpoint == "Room5")
            {
                PlayerPrefs.SetString("Has_JetPack", "No");
                PlayerPrefs.SetString("Has_BlowTorch", "Yes");
                PlayerPrefs.SetString("SoulEffectsActive", "Yes");
            }
        }
    }
    /// <summary>
    /// Keeps the old type so leaving a FloorType zone can return to it.
    /// </summary>
    public void SetFloorTypeOverride(FootStepController.FloorType _newType)
    {
    	m_previousFloorType = m_floorTypeOverride;
    	m_floorTypeOverride = _newType;
    }

    public void AllowPauseButton()
    {
        pauseButtonAllowed = true;
    }
    /// <summary>
    /// New-game intro timeline: black screen and five dialogs now, black removed at 7 s, movement
    /// tutorial at 17 s, control returned at 18 s through CanNowMove.
    /// </summary>
    public void StartIntro()
    {
        inKinematic = true;
        InGameUIManager.Instance.JumpHelpAuthorized(false);
        InGameUIManager.Instance.ShowJumpHelp(false);

        canControl = false;
        ShowIntroBlackScreen();
        this.PlayDialog(new string[] { "Dialog_0", "Dialog_00", "Dialog_01", "Dialog_02", "Dialog_03" }, 0f, true);
        Invoke("RemoveIntroBlackScreen", 7);
        Invoke("ShowMovingTutorial", 17);
    }
    public void ShowIntroBlackScreen()
    {
        // Fades to black over 5 s and shows the intro text on top.
        guiController.StartScreenFadeOut(5f);
        guiController.ShowNewGameIntroText(true);
    }

    public void RemoveIntroBlackScreen()
    {
        guiController.ShowNewGameIntroText(false);
        guiController.StartScreenFadeIn(0.5f);
    }

    public void SaveWallpaperToGallery()
    {
    	MenuController.GetInstance().SaveWallpaperToGallery();
    }

    public void SaveWallpaper2ToGallery()
    {
    	MenuController.GetInstance().SaveWallpaper2ToGallery();
    }

    /// <summary>
    /// Respawn intro. It locks movement and pause, builds a dialog list and plays the camera's
    /// RespawnIntro animation, then restores control when the animation ends. Keys follow
    /// RespawnDialog_Level{level}_{n}_Part{k} with k counted up from 1 until a key is missing.
    /// </summary>
    private IEnumerator RespawnRoutine()
    {
        ShowPauseButton(false);
        pauseButtonAllowed = false;
        CanMove(false);

        inKinematic = true;
        InGameUIManager.Instance.ShowJumpHelp(false);


        List<string> respawnDialogsToPlay = new List<string>();

        bool dialogFound = true;
        int counter = 1;
        string dialogNameToCheck = "RespawnDialog_Level" + currentLevel.ToString() + "_" + currentRespawnDialogNumber.ToString() + "_Part1";
        // If set n has no Part1, the previous set is used: with n = 3 missing, set 2 plays again,
        // and n becomes 3 afterwards.
        if (DialogHolder.Instance != null && !DialogHolder.Instance.HasDialog(dialogNameToCheck))
        {
            currentRespawnDialogNumber --;
        }

        // Collects consecutive parts: when Part1 and Part2 exist but Part3 does not, two dialogs
        // are queued.
        while (dialogFound)
        {
            string currentDialogName = "RespawnDialog_Level" + currentLevel.ToString() + "_" + currentRespawnDialogNumber.ToString() + "_Part" + counter.ToString() ;
            
            if (DialogHolder.Instance != null && DialogHolder.Instance.HasDialog(currentDialogName))
            {
                respawnDialogsToPlay.Add(currentDialogName);
                dialogFound = true;
                counter++;
            }
            else
            {
                dialogFound = false;
                break;
            }
        }

        gameCamera.GetComponent<Animation>().Play("RespawnIntro");
        
        // The next respawn in this level asks for the following set.
        currentRespawnDialogNumber++;
        yield return new WaitForSeconds(0.1f);
        InGameUIManager.Instance.PlayDialog(respawnDialogsToPlay.ToArray(), 0, true, true);

        // Control returns only after the full length of the respawn animation.
        yield return new WaitForSeconds(gameCamera.GetComponent<Animation>()["RespawnIntro"].length);
        CanMove(true);
        inKinematic = false;
        InGameUIManager.Instance.ShowJumpHelp(true);

        AllowPauseButton();
        ShowPauseButton(true);
    }

    /// <summary>
    /// Forwards to InGameUIManager with false as the last argument.
    /// </summary>
    public void PlayDialog(string[] clipNames, float delay = 0f, bool canBeRepeated = false, bool interrupt = false)
    {
        InGameUIManager.Instance.PlayDialog(clipNames, delay, canBeRepeated, interrupt, false);
    }

    /// <summary>
    /// Skips keys with no localized text; the subtitle is shown 0.3 s shorter than the given
    /// duration.
    /// </summary>
    public void ShowSubtitle(string key, float duration)
    {
    	if (Localization.Get(key) != string.Empty)
    	{
        	InGameUIManager.Instance.ShowSubtitle(key, duration - 0.3f);
		}
    }

    /// <summary>
    /// Shows the movement tutorial and returns control one second later.
    /// </summary>
    private void ShowMovingTutorial()
    {
        ShowTutorialNow("Moving");
        Invoke("CanNowMove", 1f);
    }

    /// <summary>
    /// Ends the intro lock and shows the jump help again.
    /// </summary>
    public void CanNowMove()
    {
        canControl = true;
        canMove = true;
        inKinematic = false;
        InGameUIManager.Instance.ShowJumpHelp(true);
    }

    /// <summary>
    /// Jump tutorials are driven by InGameUIManager; every other type goes to guiController. The
    /// text key is the type plus the platform suffix, with the _Mobile text as fallback. Jump and
    /// HealthBar never reach guiController.
    /// </summary>
    private void ShowTutorialNow(string type)
    {
    	if (type == "Jump")
    	{
            InGameUIManager.Instance.HideTutorial(InGameUIManager.Tutorials.HEALTH);
            InGameUIManager.Instance.ShowTutorial(InGameUIManager.Tutorials.JUMP);
            DisplayHealthBar(false);
            this.PlayDialog(new string[]{"Dialog_08", "Dialog_09"}, 0f, true);
    	}
		
		string textName = type + MenuController.GetPlatformLocalizationSuffix();
		string text = string.Empty;
		if (Localization.Exists(textName))
		{
			text = Localization.Get(textName);
		}
		else
		{
			text = Localization.Get(type + "_Mobile");
		}

        if ((type != "Jump" && type != "HealthBar"))
        {
			// With a controller in keyboard-or-controller mode, the bloc text is built around the
			// active device's Action3 button name.
			if (MenuController.controllerConnected && MenuController.UsingKeyboardOrController && type == "Bloc")
			{
				text = Localization.Get("Bloc_Mobile_WithController_Part1") + InControl.InputManager.ActiveDevice.Action3.Handle + Localization.Get("Bloc_Mobile_WithController_Part2");
			}

            guiController.ShowTutorial(type, text, false);
        }
    }

    /// <summary>
    /// Removes a tutorial and its screen layer. Removing Moving chains to the camera tutorial after
    /// 0.5 s with two dialogs; removing BlocSwitch plays three dialogs.
    /// </summary>
    public void RemoveTutorialNow(string type)
    {
        if (guiController.IsActiveTutorial(type))
        {
            guiController.RemoveTutorial(type);
        }

        if (guiController.GetActiveScreenLayer() == type)
        {
            guiController.HideScreenLayer(type);
        }

        if (type == "Moving")
        {
            Invoke("ShowCameraTutorial", 0.5f);

            guiController.HideScreenLayer("Moving");

            this.PlayDialog(new string[]{"Dialog_04", "Dialog_05"}, 0f, true);
        }
        else if (type == "BlocSwitch")
        {  
            this.PlayDialog(new string[]{"Ridiculous1", "Ridiculous2", "Ridiculous3"}, 0f, true);
        }
    }

    /// <summary>
    /// Shows the camera layer and arms the camera tutorial flag; the look code in Update then
    /// watches for enough rotation.
    /// </summary>
    private void ShowCameraTutorial()
    {
        guiController.ShowScreenLayer("Camera");
        CameraControl.cameraTutorial = true;
    }

    public void DownloadSoundtrack()
    {
        Application.OpenURL("https://goo.gl/1jOpID");
    }

    private bool CheckCrouch()
    {
        return true;
    }

    /// <summary>
    /// Only hits while moving steeply down (direction y below -0.9) onto surfaces whose normal y is
    /// above 0.5, slopes under 60 degrees, count as ground. Such hits can switch or set the moving
    /// platform.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.moveDirection.y < -0.9)
        {
            if (hit.normal.y > 0.5)
            {
                if (currentMovingPlatform != null)
                {
                    // Landing on a different collider clears the flag on the old platform before
                    // taking the new one, which may be null.
                    if (hit.collider.GetComponent<MovingPlatformController>() == null || hit.collider.GetComponent<MovingPlatformController>() != currentMovingPlatform)
                    {
                        currentMovingPlatform.playerOnThisPlatform = false;
                        currentMovingPlatform = hit.collider.GetComponent<MovingPlatformController>();
                        if (currentMovingPlatform == null)
                        {
                            playerOnMovingPlatform = false;
                        }
                        else
                        {
                            currentMovingPlatform.playerOnThisPlatform = true;
                            playerOnMovingPlatform = true;
                        }
                    }
                }

                currentGround = hit.collider.gameObject;

                if (currentGround != null && currentMovingPlatform == null)
                {
                    currentMovingPlatform = currentGround.GetComponent<MovingPlatformController>();
                }
                if (currentMovingPlatform != null)
                {
                    playerOnMovingPlatform = true;
                    currentMovingPlatform.playerOnThisPlatform = true;
                }
            }
        }

        // Touching a Saw-tagged collider damages the player only while the saw is activated.
        if (hit.collider.tag == "Scie")
        {
            ScieScript script = hit.collider.GetComponent<ScieScript>();

            if (script != null)
            {
                if (script.activated)
                {
                    script.HitPlayerNow();
                }
            }
        }
    }
    
    /// <summary>
    /// Per-frame order: ground probe, shown-health animation, camera tutorial check, look input,
    /// then movement and velocity when no cutscene, transition or minigame runs. Then Move, the
    /// grounded state, and the rotation applied from the accumulated yaw and pitch. Look input must
    /// add to m_Yaw and m_Pitch before the rotation block at the end reads them.
    /// </summary>
    void Update()
    {
        Vector3 point = Vector3.zero;

        point = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        
        // Casts 1.2 units straight down from the player's pivot along its own down axis.
        Ray ray = new Ray(point, transform.up * -1);
       
       // A hit under the player also decides the platform: a platform collider becomes the current
       // one, and plain ground clears a previous platform.
       if (Physics.Raycast (ray, out hitInfo, 1.2f, defaultLayer))
        {
            currentGround = hitInfo.collider.gameObject;

            MovingPlatformController movingPlatform = currentGround.GetComponent<MovingPlatformController>();
            
            if (movingPlatform != null)
            {
                currentMovingPlatform = movingPlatform;
                currentMovingPlatform.playerOnThisPlatform = true;
                playerOnMovingPlatform = true;
            }
            else if (currentMovingPlatform != null)
            {
                currentMovingPlatform.playerOnThisPlatform = false;
                currentMovingPlatform = null;
                playerOnMovingPlatform = false;
            }
        }
        else if (!character.isGrounded)
        {
        	// Ground is only cleared after more than 5 consecutive airborne frames with no ray
        	// hit, so a single missed frame does not drop the platform.
        	numberOfFramesOffPlatform++;
        	if (numberOfFramesOffPlatform > 5)
        	{
	            if (currentMovingPlatform != null)
	            {
	                currentMovingPlatform.playerOnThisPlatform = false;
	                currentMovingPlatform = null;
	                playerOnMovingPlatform = false;
	            }
	            currentGround = null;
	            numberOfFramesOffPlatform = 0;
        	}
        }
		
        // Scrolls the shared laser material each frame.
        Laser_H_Controller.UpdateLaserMaterialOffset();
        
        //Compute delta time out of update to use it in the mouse smoothing
        Delta = Time.deltaTime;

        // Only the mobile touch camera path refills this during the frame.
        rotationValue = Vector2.zero;


        // The shown health lags hp. It waits healthModifyDelay, then moves 200 per second: 100 to
        // 60 starts after 0.5 s and takes 0.2 s. Once it matches, the bar hides after
        // healthBarDuration.
        if (m_hpToShow != hp)
        {
            if (healthModifyDelay <= 0)
            {
                m_hpToShow = Mathf.MoveTowards(m_hpToShow, hp, Time.deltaTime * 200f);

                if (Mathf.Approximately(m_hpToShow, hp))
                {
                    m_hpToShow = hp;
                }
            }
            else
            {
                healthModifyDelay -= Time.deltaTime;
                if (healthModifyDelay <= 0f)
                {
                    healthModifyDelay = 0f;
                }
            }
        }
        else
        {
            if (healthBarTimer > 0f)
            {
                healthBarTimer -= Time.deltaTime;
                if (healthBarTimer <= 0f)
                {
                    DisplayHealthBar(false);
                    healthBarTimer = 0f;
                }
            }        
        }

        //Tutorial Camera Done ?
        if (!Application.isMobilePlatform || MenuController.controllerConnected)
        {
            // Without touch, the camera tutorial completes after enough rotation input while the
            // MoveCamera objective is active. It then unlocks the first door 3 s later.
            if (CameraControl.cameraTutorial && CameraControl.rotationInput > 40.0f)
            {
                if (guiController.GetActiveScreenLayer() == "Camera")
                {
                    if (guiController.GetActiveObjective() == "MoveCamera")
                    {
                        this.PlayDialog(new string[] {"Dialog_06"}, 0f, true);
                        RemoveCameraTutorialNow();
                        Invoke("UnlockFirstDoor", 3f);
                        CameraControl.cameraTutorial = false;
                    }
                }
            }
        }

        //Controllers
        if (MenuController.controllerConnected && !inKinematic && canControl)
        {
        	// Gamepad look speeds: 8 on mobile (5 when aiming), otherwise 5.5 (2 when aiming). The
        	// angle is added per frame: a full stick at sensitivity 0.5 and speed 5.5 gives 2.75
        	// degrees each frame.
        	float yaw = 0f;
	        float pitch = 0f;
	        float xSpeed = 1f;
	        float ySpeed = 1f;

	        bool xInversion = OptionsController.Instance != null ? OptionsController.Instance.IsXInverted() : false;
	        bool yInversion = OptionsController.Instance != null ? OptionsController.Instance.IsYInverted() : false;

	        //Speed added because else, too slow
	        if (Application.isMobilePlatform){
				xSpeed = 8f;
				ySpeed = 8f;

				if (MenuController.controllerConnected && gunController.IsAiming())
				{
					xSpeed = 5f;
					ySpeed = 5f;
				}
				
				yaw = InControlSingleton.playerActions.Look.Value.x * (sensitivityX * xSpeed);
				pitch = InControlSingleton.playerActions.Look.Value.y * (sensitivityY * ySpeed);
			}
			else
			{
				xSpeed = 5.5f;
				ySpeed = 5.5f;

				if (gunController.IsAiming())
				{
					xSpeed = 2f;
					ySpeed = 2f;
				}

				yaw = InControlSingleton.playerActions.Look.Value.x * (sensitivityX * xSpeed);
				pitch = InControlSingleton.playerActions.Look.Value.y * (sensitivityY * ySpeed);
			}

	        if(xInversion)
	        {
	            yaw = -yaw;
	        }

	        if (yInversion)
	        {
	            pitch = -pitch;
	        }

	        m_Yaw += yaw;
			m_Pitch += pitch;

			// Any non-zero stick input marks the camera as dragged, which enables the wrap and
			// clamp step below.
			if (InControlSingleton.playerActions.Look.Value != Vector2.zero)
			{
		        isDraggingCamera = true;
			}
		}

        //Keyboard and mouse
        if (!Application.isMobilePlatform && !inKinematic && canControl)
        {
			// Keyboard and mouse look: speed 3, or 1.8 when aiming, times the saved sensitivity,
			// with the options' axis inversion.
			float yaw = 0f;
		    float pitch = 0f;
		    float xSpeed = 3f;
		    float ySpeed = 3f;

		    bool xInversion = OptionsController.Instance != null ? OptionsController.Instance.IsXInverted() : false;
		    bool yInversion = OptionsController.Instance != null ? OptionsController.Instance.IsYInverted() : false;

            if (gunController.IsAiming())
            {
                xSpeed = 1.8f;
    			ySpeed = 1.8f;
            }

            if (InControlSingleton.playerActions != null)
            {
    			yaw = InControlSingleton.playerActions.Look.Value.x * (sensitivityX * xSpeed);
    			pitch = InControlSingleton.playerActions.Look.Value.y * (sensitivityY * ySpeed);
            }

    		if(xInversion)
            {
                yaw = -yaw;
            }

            if (yInversion)
            {
                pitch = -pitch;
            }

            m_Yaw += yaw;
			m_Pitch += pitch;

			if (InControlSingleton.playerActions.Look.Value != Vector2.zero)
			{
            	isDraggingCamera = true;
			}
        }
        
        // No movement, jetpack, fall check or velocity update during cutscenes, camera transitions
        // or minigames.
        if (!inKinematic && !inCameraTransition && !inMiniGame)
        {

	        // Fuel refills only when the jetpack is owned, unused, not requested and past its
	        // cooldown. Reaching the cap also hides the fuel bar.
	        if (!usingJetPack && hasJetPack && !askToUseJetPack)
	        {
	            if (jetPackFuel < maxJetPackFuel)
	            {
	                if (currentJetpackRechargeCooldown <= 0f)
	                {
	                    jetPackFuel += Time.deltaTime * 0.8f;
	                }
	            }

	            if (jetPackFuel > maxJetPackFuel)
	            {
	                jetPackFuel = maxJetPackFuel;
	                InGameUIManager.Instance.ShowFuelBar(false, 0.5f);
	            }
	        }

	        //End level when falling
	        if (character.transform.position.y < -15f)
	        {
	            // Falling below y = -15 kills the player and unlocks the lost-in-space
	            // achievement.
	            KillCharacter();
                Achievements.lostInSpace.Unlock();
	        }
	        
	        // Touch input needs at least one touch on mobile; desktop or a connected controller
	        // needs only no pause and control enabled.
	        if (Application.isMobilePlatform
	        	&& (Input.touchCount > 0) && !pause && canControl || ((!Application.isMobilePlatform || MenuController.controllerConnected) && !pause && canControl))
	        {
	            Touch t;
	            
	            //Reset movement vector before taking into account input
	            movement = Vector3.zero;
	            // Touches are read even with a controller connected, but the finger handling below
	            // runs only without one.
	            int touchCount = Input.touchCount;
	            for (int i = 0; i < touchCount; ++i)
	            {
	                t = Input.GetTouch(i);
	                Vector2 touchPos = t.position;
	                int fingerId = t.fingerId;

		            // Each touch is checked in turn: movement finger, camera finger, jump zone,
		            // then tap to interact.
		            if (!MenuController.controllerConnected)
		            {
		                //Move the character if click is in control zone
		                if (!movingCharacter)
		                {
		                    // A touch beginning in the left third becomes the movement finger and
		                    // shows the joystick at that point.
		                    if (t.phase == TouchPhase.Began && characterControlRect.Contains(touchPos))
		                    {
		                        movementTime = 0f;
		                        movingCharacter = true;
		                        
		                        if (guiController.GetActiveScreenLayer() == "Moving")
		                        {
		                            guiController.SetLayerScreenText("Moving2");
		                        }
		                        characterMoveFingerId = fingerId;
		                        touchPosition[characterMoveFingerId] = touchPos;
		                        fingerDownPos[characterMoveFingerId] = touchPos;
		                        fingerDownTime[characterMoveFingerId] = Time.time;
		                        guiController.ShowJoystick(GUIController.JoystickType.Movement, fingerDownPos[characterMoveFingerId]);
		                    }
		                }
		                else if (fingerId == characterMoveFingerId)
		                {
		                    // Lifting the movement finger stops movement, hides the joystick and
		                    // frees its slot; moving it updates the current position.
		                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		                    {
		                        movingCharacter = false;

		                        movement = Vector3.zero;
		                        guiController.HideJoystick(GUIController.JoystickType.Movement);
		                        
		                        fingerDownPos[characterMoveFingerId] = Vector2.zero;
		                        fingerDownTime[characterMoveFingerId] = -1f;
		                        if (guiController.GetActiveScreenLayer() == "Moving")
		                        {
		                            guiController.SetLayerScreenText("Moving");
		                        }
		                    }
		                    else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
		                    {
		                        touchPosition[characterMoveFingerId] = touchPos;
		                    }
		                }
		                
		                //Move the camera
		                if (!isDraggingCamera)
		                {
		                    // A touch beginning in the camera zone becomes the camera finger. The
		                    // joystick deltas and smoothing buffer are reset so the drag starts
		                    // from rest.
		                    if (t.phase == TouchPhase.Began && cameraControlRect.Contains(touchPos))
		                    {
		                        isDraggingCamera = true;
		                        cameraControlFingerId = fingerId;
		                        cameraControlTouch = t;

                                guiController.cameraJoystick.dynamicPos = Vector2.zero;
                                guiController.cameraJoystick.lastDynamicPos = Vector2.zero;
                                guiController.cameraJoystick.deltaFromCenter = Vector2.zero;
                                guiController.cameraJoystick.deltaFromLastDynamicPos = Vector2.zero;

                                rotationValue = Vector2.zero;

                                while (m_MouseSmoothBuffer.Count > 0)
                                {
                                    m_MouseSmoothBuffer.RemoveAt(0);
                                }
		                        
		                        touchPosition[cameraControlFingerId] = touchPos;
		                        fingerDownPos[cameraControlFingerId] = touchPos;
		                        fingerDownTime[cameraControlFingerId] = Time.time;
		                        guiController.ShowJoystick(GUIController.JoystickType.Camera, fingerDownPos[cameraControlFingerId]);
		                        if (guiController.GetActiveScreenLayer() == "Camera")
		                        {
		                            guiController.SetLayerScreenText("Moving2");
		                        }

		                        // A camera touch starting in the jump zone while airborne, and not
		                        // on a platform, starts the jetpack at once.
		                        if (jumpRect.Contains(touchPos))
		                        {
		                            if (hasJetPack && !usingJetPack && !askToUseJetPack)
		                            {
		                                if (!character.isGrounded && !playerOnMovingPlatform)
		                                {
		                                    UseJetPack();
		                                }
		                            }
		                        }

		                        if (guiController.GetActiveScreenLayer() == "Camera")
		                        {
		                            guiController.SetLayerScreenText("Camera2");
		                        }
		                    }
		                }
		                else if (fingerId == cameraControlFingerId)
		                {
		                    // Lifting the camera finger ends the drag and stops a running jetpack
		                    // with half the recharge cooldown. It can also complete the camera
		                    // tutorial.
		                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		                    {
		                        isDraggingCamera = false;
                                guiController.cameraJoystick.deltaFromCenter = Vector2.zero;
                                guiController.cameraJoystick.deltaFromLastDynamicPos = Vector2.zero;

                                fingerDownPos[cameraControlFingerId] = Vector2.zero;
		                        fingerDownTime[cameraControlFingerId] = -1f;
		                        if (guiController.GetActiveScreenLayer() == "Camera")
		                        {
		                            guiController.SetLayerScreenText("Camera");
		                        }
		                        
		                        guiController.HideJoystick(GUIController.JoystickType.Camera);
		                        if (guiController.GetActiveScreenLayer() == "Camera")
		                        {
		                            if (guiController.GetActiveObjective() == "MoveCamera")
		                            {
		                                RemoveCameraTutorialNow();
		                                Invoke("UnlockFirstDoor", 3f);
		                                this.PlayDialog(new string[] {"Dialog_06"}, 0f, true);
		                            }
		                        }

		                        askToUseJetPack = false;
		                        
		                        if (usingJetPack)
		                        {
		                            if (MenuController.DebugMode) Debug.Log("Stopped using Jetpack");
		                            StopJetPack();

		                            currentJetpackRechargeCooldown = jetpackRechargeCooldown * 0.5f;
		                        }
		                    }
		                    else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
		                    {
		                        touchPosition[cameraControlFingerId] = touchPos;
		                        // Sliding out of the jump zone cancels the pending jump flag.
		                        if (!jumpRect.Contains(touchPos))
		                        {
		                            askedToJump = false;
		                        }
		                    }
		                }

		                //JUMP & JETPACK
		                if (t.phase == TouchPhase.Began)
		                {
		                    // Jump zone tap: in the air after a jump with a jetpack it requests
		                    // thrust, and in level 4 without one it shows the broken-jetpack
		                    // notice. On the ground it jumps when jumpSpeed is not 0.
		                    if (jumpRect.Contains(touchPos))
		                    {
		                        if (jump && !canJump && hasJetPack && !usingJetPack && !askToUseJetPack)
		                        {
		                            askToUseJetPack = true;
		                            askedToJump = false;
		                        }
		                        else if (currentLevel == 4 && jump && !canJump && !usingJetPack && !askToUseJetPack)
		                        {
		                            InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.JetpackIsBroken, InGameUIManager.NotificationColor.Red, 0f, 2f);
		                        }
		                        
		                        // The jump is skipped while a jetpack request is pending.
		                        if (canJump && !jumping)
		                        {
		                            if (!hasJetPack || !askToUseJetPack)
		                            {
		                                if (jumpSpeed != 0f)
		                                {
		                                    JumpNow();
		                                    firstJumpTouchPosition = touchPos;
		                                }
		                            }
		                        }
		                        askedToJump = false;
		                    }
		                    else
		                    {
		                        // A new touch outside the jump zone that is the camera finger
		                        // stops a running jetpack.
		                        askedToJump = false;
		                        
		                        if (usingJetPack)
		                        {
		                            if (fingerId == cameraControlFingerId)
		                            {
		                                if (MenuController.DebugMode) Debug.Log("Stopped using Jetpack");
		                                StopJetPack();
		                                askToUseJetPack = false;

		                                currentJetpackRechargeCooldown = jetpackRechargeCooldown * 0.5f;
		                            }
		                        }
		                    }
		                }
		                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		                {
		                    // Releasing inside the jump zone within 40 pixels of the jump touch
		                    // clears both the jump and jetpack requests.
		                    if (jumpRect.Contains(touchPos) && askedToJump && canJump && Vector2.Distance(firstJumpTouchPosition, touchPos) < 40f)
		                    {
		                        askToUseJetPack = false;
		                        askedToJump = false;
		                    }
		                    else
		                    {
		                        askedToJump = false;
		                    }
		                }
	                }

	                // Tap to interact: a ray from the player camera records the object hit at
	                // touch start. At touch end, the same object, a matching tag and less than 15
	                // pixels of finger travel send FingerHit upward.
	                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Began)
	                {
	                    // Construct a ray from the current touch coordinates
	                    Ray touchRay = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").FindChild("PlayerCamera").gameObject.GetComponent<Camera>().ScreenPointToRay(t.position);
	                    if (t.phase == TouchPhase.Began)
	                    {
                            // The ray reaches only the ActivableController's interaction distance
                            // and the touchable layers.
                            if (Physics.Raycast(touchRay, out hitInfo, GetComponent<ActivableController>().interactionDistance, m_mobileTouchLayer.value))
	                        {
	                            objectAskedToTouch = hitInfo.collider.gameObject;
	                            fingerPositionOnObjectTouch = touchPos;
	                        }
	                    }
	                    else if (t.phase == TouchPhase.Ended)
	                    {
                            if (Physics.Raycast(touchRay, out hitInfo, GetComponent<ActivableController>().interactionDistance, m_mobileTouchLayer.value))
	                        {
	                            GameObject hitObject = hitInfo.collider.gameObject;
	                            
	                            if (hitObject != null && hitObject == objectAskedToTouch)
	                            {
	                                
	                                if (hitObject.tag == "Interrupteur" || hitObject.tag == "Bloc" || hitObject.tag == "PlayerGun")
	                                {
	                                    if (Vector2.Distance(fingerPositionOnObjectTouch, touchPos) < 15f) //same touched object
	                                    {
	                                        
	                                        //Call the tap function just as if it was done with the mouse
	                                        //to pass it the tap position.
	                                        
	                                        //Simultaneous bloc switch
	                                        bool playerBlocState = false;
	                                        // The bloc state is read before FingerHit, because the
	                                        // handler may change it.
	                                        if (GetPlayerBlocState())
	                                        {
	                                            playerBlocState = true;
	                                        }

	                                        hitObject.SendMessageUpwards("FingerHit", SendMessageOptions.DontRequireReceiver);
	                                        
	                                        if (playerBlocState)
	                                        {
	                                            ActivableController.activeCube = null;
	                                        }

	                                        if (guiController.IsActiveTutorial("Bloc"))
	                                        {
	                                            RemoveTutorialNow("Bloc");
	                                        }
	                                        else if (guiController.IsActiveTutorial("Bloc2"))
	                                        {
	                                            RemoveTutorialNow("Bloc2");
	                                        }

	                                        // A successful tap also drops any pending jump.
	                                        jump = false;
	                                    }
	                                }
	                            }
	                        }
	                    }

	                }
	            }
	        }
	        else if (Application.isMobilePlatform)
	        {
	            // On mobile with no touches, movement stops.
	            movement = Vector3.zero;
	        }

	        if (isDraggingCamera)
	        {
	            // Applies the look angles: touch uses the smoothed joystick delta, and every input
	            // then has its yaw and pitch wrapped and clamped.
	            if (cameraControlTouch.fingerId == cameraControlFingerId || MenuController.controllerConnected || !Application.isMobilePlatform)
	            {
		            
		            if (Application.isMobilePlatform && !MenuController.controllerConnected)
		            {
                      // On touch the joystick delta since its last position, scaled by 0.2, is the
                      // raw rotation.
                      rotationValue = guiController.cameraJoystick.GetDeltaFromLastDynamicPos() *0.2f;
		            }

                    // Get and Init the multiframe mouse smoothing factors

                    MouseSmoothSteps = Mathf.Clamp(MouseSmoothSteps, 1, 20);
                    MouseSmoothWeight = Mathf.Clamp01(MouseSmoothWeight);
                    
                    // Store the latest angles if we are using mouse smoothing
                    while (m_MouseSmoothBuffer.Count > MouseSmoothSteps)
                    {
                        m_MouseSmoothBuffer.RemoveAt(0);
                    }

                    // The buffer is trimmed to MouseSmoothSteps before the new sample is added, so
                    // it holds up to Steps + 1 samples: 3 with the default 2. Zero deltas are not
                    // stored.
                    if (rotationValue != Vector2.zero)
                    {
                        m_MouseSmoothBuffer.Add(rotationValue);
                    }



                    // Calculate a weighted average
                    float weight = 1;
                    Vector2 smoothedAngles = Vector2.zero;
                    float totalWeights = 0;
                    // Weighted average over the smoothing buffer, walked newest first. The loop
                    // stops at index 1, so the oldest stored sample never counts. Each older
                    // sample's weight is multiplied by MouseSmoothWeight / (Delta * 60), the frame
                    // time counted in 60 fps frames: with weight 0.15 at 60 fps the factor is 0.15,
                    // so newer samples count most, and at a lower frame rate older ones fade faster.
                    for (int i = m_MouseSmoothBuffer.Count - 1; i > 0; i--)
                    {
                        smoothedAngles += m_MouseSmoothBuffer[i] * weight;
                        totalWeights += 1 * weight;
                        weight *= (MouseSmoothWeight / (Delta * 60f));

                    }

                    // Guards the division below against a zero total when the buffer is empty.
                    totalWeights = Mathf.Max(0,totalWeights);
                    
                    Vector2 smoothedAnglesResult = smoothedAngles / (totalWeights == 0 ? 1 : totalWeights);


		            // Touch look adds smoothed x sensitivity x 2 x deltaTime x 100: a smoothed x
		            // of 10 at sensitivity 0.5 and 60 fps adds about 16.7 degrees of yaw.
		            if (Application.isMobilePlatform && Input.touchCount > 0 && rotationValue != Vector2.zero
                        && smoothedAnglesResult != Vector2.zero
                        && !MenuController.controllerConnected)
		            {
		                float yaw = smoothedAnglesResult.x * (sensitivityX * 2f) * Time.deltaTime * 100f;
		                float pitch = smoothedAnglesResult.y * (sensitivityY * 2f) * Time.deltaTime * 100f;

		                bool xInversion = OptionsController.Instance != null ? OptionsController.Instance.IsXInverted() : false;
				        bool yInversion = OptionsController.Instance != null ? OptionsController.Instance.IsYInverted() : false;

				        if(xInversion)
				        {
				            yaw = -yaw;
				        }

				        if (yInversion)
				        {
				            pitch = -pitch;
				        }

		                m_Yaw += yaw;
						m_Pitch += pitch;
		            }
		            
		            // Yaw beyond +-360 is wrapped once and then clamped to the yaw limits; pitch
		            // likewise, clamped to -90..90.
		            if (m_Yaw < -360)
		            {
		                m_Yaw += 360;
		            }

		            if (m_Yaw > 360)
		            {
		                m_Yaw -= 360;
		            }

		            m_Yaw = Mathf.Clamp(m_Yaw, RotationYawLimit.x, RotationYawLimit.y);
					
					if (m_Pitch < -360)
		            {
		                m_Pitch += 360;
		            }

		            if (m_Pitch > 360)
		            {
		                m_Pitch -= 360;
		            }

		            m_Pitch = Mathf.Clamp(m_Pitch, RotationPitchLimit.x, RotationPitchLimit.y);
		            

					//Used in CameraBump meaning player is dragging camera
		            m_CurrentYaw = m_Yaw;
		            m_CurrentPitch = m_Pitch;
	        	}
	        }

	        // Jump button: on the ground, on a platform or with gravity boost it jumps. Otherwise
	        // a jetpack owner requests thrust, and level 4 without a jetpack shows the broken
	        // notice.
	        if (InControlSingleton.playerActions.Jump.WasPressed)
	        {
	            bool jumpedNow = false;
	            if (!askToUseJetPack && !usingJetPack)
	            {
	                if (character.isGrounded || playerOnMovingPlatform || gravityBoost)
	                {
	                    if (jumpSpeed != 0f && !jumping)
	                    {
	                        JumpNow();
	                        askedToJump = false;
	                        LeapAskToJump(false);
	                        jumpedNow = true;
	                    }
	                }
	            }

	            if (!jumpedNow && !askToUseJetPack && !usingJetPack)
	            {
	                if (hasJetPack)
	                {
	                    askToUseJetPack = true;
	                    LeapAskToJump(false);
	                }
	                else if (currentLevel == 4)
	                {
	                    InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.JetpackIsBroken, InGameUIManager.NotificationColor.Red, 0f, 2f);
	                }
	            }
	        }

	        // Releasing the button stops thrust with half the recharge cooldown (0.25 s), or drops
	        // a pending request.
	        if (InControlSingleton.playerActions.Jump.WasReleased)
	        {
	            if (usingJetPack)
	            {
	                StopJetPack();

	                currentJetpackRechargeCooldown = jetpackRechargeCooldown * 0.5f;
	            }
	            else if (askToUseJetPack)
	            {
	                askToUseJetPack = false;
	            }
	            askedToJump = false;
	        }

	        if (Application.isMobilePlatform)
	        {
	        	// Mobile joystick movement. The finger offset gives the direction in player space,
	        	// 20 pixels act as a dead zone, and speed grows with the offset beyond it.
	        	float length = 0f;
	            Vector2 currentFingerPos = Vector2.zero;
	            if (guiController.movementJoystick.drawing && movingCharacter && canControl && !inMiniGame && !inKinematic)
	            {
	                // Straight-line distance from where the movement finger went down to where it
	                // is now.
	                length = Vector3.Distance(fingerDownPos[characterMoveFingerId], touchPosition[characterMoveFingerId]);

	                currentFingerOffset = length;

	                if (length > 20)
	                {
	                    // The direction is the finger offset minus 10 on each axis, turned from
	                    // player space into world space.
	                    movement = player.transform.TransformDirection(new Vector3(touchPosition[characterMoveFingerId].x - fingerDownPos[characterMoveFingerId].x - 10, 0, touchPosition[characterMoveFingerId].y - fingerDownPos[characterMoveFingerId].y - 10));

	                    currentFingerPos = new Vector2(Mathf.Abs(touchPosition[characterMoveFingerId].x), Mathf.Abs(touchPosition[characterMoveFingerId].y));
	                }
	            }

	            movement.y = 0;
	            movement.Normalize();
	            if ((!character.isGrounded || jump))
	            {
	                backwardSpeed = groundBackwardSpeed;
	                forwardSpeed = groundForwardSpeed;
	                sidestepSpeed = groundSidestepSpeed;
	            }
	            else
	            {
	                backwardSpeed = groundBackwardSpeed;
	                forwardSpeed = groundForwardSpeed;
	                sidestepSpeed = groundSidestepSpeed;
	            }

	            if (Application.isMobilePlatform && !MenuController.controllerConnected)
	            {
		            // Forward speed applies when the finger is above its start point, backward
		            // speed otherwise. At 60 fps with speed 6: an offset of 60 gives 6 x 40 / 60 =
		            // 4, and an offset of 110 gives 9, clamped to 6.
		            if (fingerDownPos != null
		            	&& fingerDownPos.Length > 0
		            	&& characterMoveFingerId >= 0
		            	&& characterMoveFingerId < fingerDownPos.Length
		            	&& currentFingerPos.y > Mathf.Abs(fingerDownPos[characterMoveFingerId].y))
		            {
		                movement *= forwardSpeed * ((length - 20) * movementSensitivity) * Time.deltaTime;
		            }
		            else
		            {
		                movement *= backwardSpeed * ((length - 20) * movementSensitivity) * Time.deltaTime;
		            }
		            
		            movement = Vector3.ClampMagnitude(movement, forwardSpeed);
	            }

	        }

	        // Gamepad or keyboard movement from the Move axis, using air speeds when airborne or
	        // jumping.
	        if (MenuController.controllerConnected || !Application.isMobilePlatform)
	        {   
                if (canControl && !inKinematic)
                {
                    if (InControlSingleton.playerActions.Move.Value != Vector2.zero)
                    {
                        if (canMove)
                        {
                            if (!character.isGrounded || jump)
                            {
                                backwardSpeed = airBackwardSpeed;
                                forwardSpeed = airForwardSpeed;
                                sidestepSpeed = airSidestepSpeed;
                            }
                            else
                            {
                                backwardSpeed = groundBackwardSpeed;
                                forwardSpeed = groundForwardSpeed;
                                sidestepSpeed = groundSidestepSpeed;
                            }

                            float v = 0f;
                            float h = 0f;

                            if (InControlSingleton.playerActions.Move.Value != Vector2.zero)
                            {
                                v = InControlSingleton.playerActions.Move.Value.y;
                                h = InControlSingleton.playerActions.Move.Value.x;
                            }

                            // Diagonals are clamped to length 1 and the result is always scaled by
                            // forwardSpeed, also for sideways and backward movement.
                            movement = new Vector3(h, 0, v);

                            //Normalize if magnitude > 1 to get same movement speed as mobile version in any direction
                            movement = Vector3.ClampMagnitude(movement, 1f);

                            movement = transform.TransformDirection(movement);
                            movement *= forwardSpeed;
                            // The ramp is applied before it grows: holding from rest at 60 fps it
                            // rises 2 x dt each frame and reaches 1 after 0.5 s.
                            movement *= movementTime;

                            if (movementTime < 1f)
                            {
                                movementTime += Time.deltaTime * 2;
                            }

                            if (movementTime > 1f)
                            {
                                movementTime = 1f;
                            }

                            // movingCharacter is false only on the first frame after input
                            // resumes, so the ramp restarts from 0.
                            if (!movingCharacter)
                            {
                                movementTime = 0f;
                            }

                            // A sign change on one axis, while the other is below 0.8, drops the
                            // ramp to 0.5; going from -1 to 1 on h does this.
                            if (((previousH <= 0f && h > 0f) || (previousH >= 0f && h < 0f)) && v < 0.8f)
                            {
                                movementTime = 0.5f;
                            }

                            if (((previousV <= 0f && v > 0f) || (previousV >= 0f && v < 0f)) && h < 0.8f)
                            {
                                movementTime = 0.5f;
                            }

                            movingCharacter = true;
                        }
                    }
                    else
                    {
                        // No axis input: mobile without a controller stops only if the touch
                        // joystick is not drawing; desktop, or a controller with an idle joystick,
                        // always stops.
                        if (Application.isMobilePlatform && !guiController.movementJoystick.drawing && !MenuController.controllerConnected)
                        {
                            movingCharacter = false;
                            movement = Vector3.zero;
                        }

                        if ((MenuController.controllerConnected && !guiController.movementJoystick.drawing) || !Application.isMobilePlatform)
                        {
                            movingCharacter = false;
                            movement = Vector3.zero;
                        }
                    }
	        	}
	        }
        
	        // The recharge cooldown runs down only while the jetpack is idle.
	        if (!usingJetPack && !askToUseJetPack)
	        {
	            if (currentJetpackRechargeCooldown > 0f)
	            {
	                currentJetpackRechargeCooldown -= Delta;
	            }
        	}

	        if (character.isGrounded)
	        {
	            m_timeInAir = 0.0f;
	        }
	        else
	        {
	            m_timeInAir += Time.deltaTime;
	        }

	        //Begin calculation of new velocity

            bool justJumped = false;
	        // A jump replaces the velocity with (0, jumpSpeed, 0), plus the platform's vertical
	        // velocity when that platform is moving.
	        if (character.isGrounded || playerOnMovingPlatform || gravityBoost)
	        {
	            if (jump)
	            {
                    Vector3 movingPlatformVelocity = Vector3.zero;
                    if (currentMovingPlatform != null && currentMovingPlatform.currentlyMoving)
                    {
                        movingPlatformVelocity = CurrentPlatformVelocity;
                    }

                    // Platform vertical speeds below 1 add nothing: 0.5 gives a jump of 7, 2 gives
                    // 9.
                    if (movingPlatformVelocity.y <= 0 || movingPlatformVelocity.y < 1f)
                    {
                        movingPlatformVelocity.y = 0f;
                    }
	            	
	                //Approach by physics velocity
	                velocity = new Vector3(0, jumpSpeed + movingPlatformVelocity.y, 0);
                    if (MenuController.DebugMode) Debug.Log("Jumping! With added velocity: " + movingPlatformVelocity.ToString());
		                
	                jump = false;
                    justJumped = true;
                    jumping = true;
	            }
	        }
	        else
	        {
	            if (!usingJetPack)
	            {
	                //If player is falling and the next position exceeds the maximum downard speed...
	                if (!character.isGrounded && !playerOnMovingPlatform && !gravityBoost && m_timeInAir > 0.2f)
	                {
	                    // After 0.2 s airborne without the jetpack, the gun switches to its
	                    // falling animation.
	                    gunController.PlayerIsFalling(true);
	                }
	            }
	            else
	            {
	                if (jetPackFuel > 0f)
	                {
	                    // Thrust is 25 per second squared, tripled while the controller is falling
	                    // and halved when touching a ceiling. Rising against gravity nets about
	                    // +7.4.
	                    if ((character.collisionFlags & CollisionFlags.Above) == 0)
	                    {
	                        velocity.y += jetPackSpeed * ((character.velocity.y < 0f) ? 3 : 1) * Time.deltaTime;
	                    }
	                    else
	                    {
	                        velocity.y += jetPackSpeed * 0.5f * Time.deltaTime;
	                    }

	                    jetPackFuel -= Time.deltaTime * 1.5f;

	                    // The low-fuel warning starts below 1.5, the last second of thrust.
	                    if (jetPackFuel < 1.5f)
	                    {
	                        PlayJetPackWarningSound();
	                    }
	                }
	                else
	                {
	                    // Empty fuel stops thrust and waits the full 0.5 s cooldown before
	                    // refilling.
	                    StopJetPack();
	                    askToUseJetPack = false;
	                    currentJetpackRechargeCooldown = jetpackRechargeCooldown;
	                }
	            }
	        }

	        // Gravity is added only while vertical speed is above -20 and the player is off the
	        // ground and off platforms; -20 is the top falling speed.
	        if (character.velocity.y > -20f)
	        {
                if(!character.isGrounded && !playerOnMovingPlatform
                    && currentMovingPlatform == null)
                {
                    velocity.y += worldGravity * gravityMultiplier * Time.deltaTime;
                }
	        }
	        

            // Input gives the horizontal move and the stored velocity adds its own part; the
            // vertical move is the velocity alone.
            movement = new Vector3(movement.x + velocity.x , velocity.y, movement.z + velocity.z);
            CurrentPlayerInducedMovement = movement;

            // A pending request becomes thrust here, after this frame's velocity, so the first
            // thrust comes next frame.
            if (askToUseJetPack && !usingJetPack)
            {
                askToUseJetPack = false;
                UseJetPack();
            }

	        //Move player
	        character.Move(movement * Time.deltaTime);

            // After moving, the gun shows walking with the horizontal speed on the ground, except
            // on the jump frame; landing also clears jumping.
            if (character.isGrounded || playerOnMovingPlatform || gravityBoost)
            {
                if (!justJumped)
                {
                    gunController.PlayerIsWalking(true, Instance.GetPlayerInducedHorizontalSpeed());
                    jumping = false;
                }
                else
                {
                    gunController.PlayerIsWalking(false, 0f);
                }
            }
            else
            {
                gunController.PlayerIsWalking(false, 0f);
            }


	        if (!movingCharacter)
	        {
	            gunController.PlayerIsWalking(false, 0f);
	        }

	        // Jumping is possible only on the ground, a platform or with gravity boost, with no
	        // jump in progress, and with no jetpack thrust or request.
	        if ((character.isGrounded || playerOnMovingPlatform || gravityBoost) && !jumping && !justJumped && (!hasJetPack || (!usingJetPack && !askToUseJetPack)))
	        {
	            canJump = true;
	        }
	        else
	        {
	            canJump = false;
	        }
		}

        // Yaw plus its base turns the player around up; pitch turns only the camera around left.
        // Each eases in by 20 x deltaTime, about a third of the remaining angle per frame at 60
        // fps.
        if (canMove && canControl && !inKinematic && !inCameraTransition && !inMiniGame)
        {
            // Key part, we concatenate the quaternions
            // m_InitialRotation gives us a start point for the player
            Quaternion playerRotation = Quaternion.AngleAxis((m_Yaw + m_InitialRotation.x), Vector3.up);
            Quaternion cameraRotation = Quaternion.AngleAxis((m_Pitch - m_InitialRotation.y), Vector3.left);

            this.player.transform.rotation = Quaternion.Lerp(this.player.transform.rotation, playerRotation, Time.deltaTime * 20f);
            // Camera only rotation on the X value
            gameCamera.transform.localRotation = Quaternion.Lerp(gameCamera.transform.localRotation, cameraRotation, Time.deltaTime * 20f);
            
        }

        if (waitingForPlayerLookingDown)
        {
            // A camera euler x between 35 and 80 means it is tilted downward; the flower then
            // spawns once and the check disarms.
            if (gameCamera.transform.eulerAngles.x > 35f)
            {
                if (gameCamera.transform.eulerAngles.x < 80f)
                {
                    waitingForPlayerLookingDown = false;
                    SpawnFlower();
                }
            }
        }
        // Stored after all checks so the next frame can detect a change of direction.
        previousH =InControlSingleton.playerActions.Move.Value.x;
        previousV = InControlSingleton.playerActions.Move.Value.y;
        previousCameraTouchPosition = cameraControlTouch.position;
    }
   /// <summary>
   /// Horizontal length of the last move vector, ignoring its vertical part.
   /// </summary>
   public float GetPlayerInducedHorizontalSpeed()
    {
        return new Vector3(CurrentPlayerInducedMovement.x, 0, CurrentPlayerInducedMovement.z).magnitude;
    }
    /// <summary>
    /// Spawns the flower in front of the player: 1.2 forward and 1 down in local space, turned -90
    /// degrees and detached. It is then snapped 0.1 below whatever a downward ray hits from 0.2
    /// above its first height.
    /// </summary>
    public void SpawnFlower()
    {
        if (MenuController.DebugMode) Debug.Log("SpawnFlower!");
        this.PlayDialog(new string[]{"PlayerLooksDown1"}, 0f, true);
        Vector3 position = Vector3.zero;

        GameObject flower = (GameObject)Instantiate(Resources.Load("Prefabs/Activable/Flower"));
        flower.transform.parent = transform;
        flower.transform.localPosition = new Vector3(0, -1f, 1.2f);
        flower.transform.localEulerAngles = new Vector3(0, -90, 0);
        flower.transform.parent = null;
        flower.transform.position = new Vector3(flower.transform.position.x, -1.625f, flower.transform.position.z);
        flower.SetActive(true);
        position = new Vector3(flower.transform.position.x,flower.transform.position.y + 0.2f,flower.transform.position.z);
        Ray ray = new Ray(position, transform.up * -1);

        RaycastHit hit; 
        if (Physics.Raycast(ray, out hit))
        {
            flower.transform.position = new Vector3(position.x, hit.point.y - 0.1f, position.z);
        }

        flower.GetComponent<FlowerController>().Spawn();
    }

    /// <summary>
    /// Adds 2 every 2 seconds, so time is counted in 2-second steps. While countSeconds is false it
    /// only waits frame by frame.
    /// </summary>
    public IEnumerator CountSeconds()
    {
    	while (true)
    	{
			if (countSeconds)
			{
				totalSeconds += 2;
			    yield return new WaitForSeconds(2f);
			}
			else
			{
				yield return null;
			}
	    }
    }

    public void SetActiveBloc(BlocScript newBloc)
    {
        currentActiveBloc = newBloc;
    }

    
    /// <summary>
    /// Handles every trigger the player enters. The first matching name or tag wins: auto doors and
    /// lights, Trigger volumes, checkpoints, collectibles, kill zones, tutorials, objectives,
    /// teleporters, auto paths, grass tiles, then floor types.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        GameObject hit = collider.gameObject;

        // Entering an ActivateTrigger opens a closed auto door, or sends Activate to a realtime
        // wall or ceiling light.
        if (collider.gameObject.name == "ActivateTrigger")
        {
            if (collider.transform.parent != null)
            {
                if (collider.transform.parent.gameObject.name == "PorteAuto")
                {
                    activeDoorScript = collider.transform.parent.gameObject.GetComponent<PorteScript>();
                    if (activeDoorScript.open == false)
                    {
                        activeDoorScript.Activate();
                    }
                }
                else if (collider.transform.parent.gameObject.name.Contains("AppliqueMurale_Realtime")
                	|| collider.transform.parent.gameObject.name.Contains("CeilingLight_Realtime"))
                {
                    collider.transform.parent.gameObject.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else if (collider.gameObject.tag == "Trigger")
        {
            // A Trigger volume runs its TriggerScript lists in order: enable, destroy, activate,
            // deactivate, then its dialog. It switches itself off afterwards unless it is still
            // counting down required passages.
            triggerToActivate = collider.gameObject;
            triggerToActivateScript = triggerToActivate.GetComponent<TriggerScript>();

            bool disable = true;

            if (triggerToActivate.GetComponent<ShowWhiteDoorController>() != null)
            {
                triggerToActivate.GetComponent<ShowWhiteDoorController>().Activate();
            }

            if (triggerToActivate.GetComponent<MONO_Messenger>() != null)
            {
                triggerToActivate.GetComponent<MONO_Messenger>().RequestToSend();
            }

            if (triggerToActivate != null && triggerToActivateScript.objectsToEnableOnly.Length > 0)
            {
                for (int i = 0; i < triggerToActivateScript.objectsToEnableOnly.Length; ++i)
                {
                    GameObject objectToEnable = triggerToActivateScript.objectsToEnableOnly[i];
                    if (objectToEnable != null)
                    {
                        // The two-argument SetActive applies the trigger's delay; an enabled
                        // ActivateTrigger also tells its parent it was activated.
                        objectToEnable.SetActive(true, triggerToActivateScript.delay);

                        if (objectToEnable.name == "ActivateTrigger")
						{
							if (objectToEnable.transform.parent != null)
							{
								objectToEnable.transform.parent.SendMessage("OnTriggerActivated", SendMessageOptions.DontRequireReceiver);
							}
                        }
                    }
                }
            }

            if (triggerToActivate != null && triggerToActivateScript.objectsToDestroy.Length > 0)
            {
                for (int i = 0; i < triggerToActivateScript.objectsToDestroy.Length; ++i)
                {
                    GameObject objectToDestroy = triggerToActivateScript.objectsToDestroy[i];
                    if (objectToDestroy != null)
                    {
                        // Destruction uses the same delay; a destroyed ActivateTrigger tells its
                        // parent it was deactivated.
                        Destroy(objectToDestroy, triggerToActivateScript.delay);

                        if (objectToDestroy.name == "ActivateTrigger")
						{
							if (objectToDestroy.transform.parent != null)
							{
								objectToDestroy.transform.parent.SendMessage("OnTriggerDeactivated", SendMessageOptions.DontRequireReceiver);
							}
                        }
                    }
                }
            }


            if (triggerToActivate != null && triggerToActivateScript.objectsToActivate.Length > 0)
            {
                // requiredPassages delays activation: with 2, the first two entries only count
                // down and the third runs the list.
                if(triggerToActivateScript.requiredPassages <= 0)
                {
                    for (int i = 0; i < triggerToActivateScript.objectsToActivate.Length; ++i)
                    {
                        GameObject objectToActivate = triggerToActivateScript.objectsToActivate[i];
                        if (objectToActivate != null)
                        {
                        	//Scie can be toggled per Trigger
                            if (objectToActivate.tag == "Scie")
                            {
                                scieToActivateScript = objectToActivate.GetComponent<ScieScript>();


                                // Saws, lasers and platforms toggle their activated state, doors
                                // always deactivate, and ammo packs and tutorials flip their
                                // active state.
                                if (scieToActivateScript.activated)
                                {
                                    scieToActivateScript.Deactivate();
                                }
                                else
                                {
                                    scieToActivateScript.Activate();
                                }
                            }
                            else if (objectToActivate.tag == "Porte")
                            {
                                porteToActivateScript = objectToActivate.GetComponent<PorteScript>();
                                porteToActivateScript.Deactivate();
                            }
                            else if (objectToActivate.tag == "Laser")
                            {
                                if (!objectToActivate.active)
                                {
                                    objectToActivate.SetActive(true);
                                }

                                laserToActivateScript = objectToActivate.GetComponent<Laser_H_Controller>();
                                LightLaserController currentLightLaserController = objectToActivate.GetComponent<LightLaserController>();

                                // A light laser controller takes priority over the plain laser
                                // controller.
                                if (currentLightLaserController != null)
                                {
                                    if (currentLightLaserController.activated)
                                    {
                                        currentLightLaserController.Deactivate();
                                    }
                                    else
                                    {
                                        currentLightLaserController.Activate();
                                    }
                                }
                                else if (laserToActivateScript.activated)
                                {
                                    laserToActivateScript.Deactivate();
                                }
                                else
                                {
                                    laserToActivateScript.Activate();
                                }
                            }
                            else if (objectToActivate.tag == "MovingPlatform")
                            {
                                platformToActivate = objectToActivate;
                                MovingPlatformController script = platformToActivate.GetComponent<MovingPlatformController>();
                                if (script.activated)
                                {
                                    script.Deactivate();
                                }
                                else
                                {
                                    script.Activate();
                                }
                            }
                            else if (objectToActivate.tag == "AmmoPack")
                            {
                                objectToActivate.SetActive(!objectToActivate.activeSelf);
                            }
                            else if (objectToActivate.tag == "Tutorial")
                            {
                                objectToActivate.SetActive(!objectToActivate.activeSelf);
                            }
                            else if (objectToActivate.tag == "Objective")
                            {
                                objectToActivate.GetComponent<ObjectiveController>().Activate();
                            }
                            else if (objectToActivate.tag == "Kinematic")
                            {
                                kineToActivate = objectToActivate.gameObject;
                                KineScript script = kineToActivate.GetComponent<KineScript>();
                                // A kinematic plays once if playOnce and already played; otherwise
                                // it stops the player and plays. When already played, its events
                                // are sent Activate instead.
                                if (!script.playOnce || (script.playOnce && !script.GetPlayed()))
                                {
                                    character.Move(new Vector3(0, 0, 0));
                                    movingCharacter = false;
                                    movement = Vector3.zero;

                                    PlayKinematic(kineToActivate);
                                    script.Play();
                                    script.SetPlayed(true);
                                }
                                else
                                {
                                    foreach(GameObject kineEvent in script.kineEvents)
                                    {
                                        kineEvent.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
                                    }
                                }
                            }
                            else if (objectToActivate.tag == "Bridge")
                            {
                                // A bridge switches off the trigger collider itself, so it cannot
                                // fire again.
                                objectToActivate.gameObject.SetActive(true);
                                objectToActivate.GetComponent<BridgeController>().Activate();
                                collider.gameObject.SetActive(false);
                            }
                            else
                            {
                            	// Any other object: with no delay it plays its animation or flips
                            	// its active state; with a delay it is enabled after the delay.
                            	// Attached portal, dialog, kinematic, placement or light
                            	// components are then activated.
                            	if (triggerToActivateScript.delay <= 0f)
                            	{
                            		//Play Animation
				                if (objectToActivate != null && objectToActivate.GetComponent<PlayAnimation>() != null)
				                {
				                    objectToActivate.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
				                }
                    	         else if (objectToActivate != null)
                            	{
                            		objectToActivate.SetActive(!objectToActivate.activeSelf);
                             	}
                                 }    
                                 else
                                 {
                                     objectToActivate.SetActive(true, triggerToActivateScript.delay);
                                 }


                                // Occlusion portals toggle open only when no animation drives
                                // them.
                                if (objectToActivate.GetComponent<OcclusionPortal>() != null)
                                {
                                    objectToActivate.SetActive(true);
                                    if (objectToActivate.GetComponent<PlayAnimation>() == null)
                                    {
                                        objectToActivate.GetComponent<OcclusionPortal>().open = !objectToActivate.GetComponent<OcclusionPortal>().open;
                                    }
                                }
                                else if (objectToActivate.GetComponent<PlayDialog>() != null)
                                {
                                    objectToActivate.SetActive(true);
                                    objectToActivate.GetComponent<PlayDialog>().Activate();
                                }
                                else if (objectToActivate.GetComponent<PlayKinematic>() != null)
                                {
                                    objectToActivate.SetActive(true);
                                    objectToActivate.GetComponent<PlayKinematic>().Activate();
                                }
                                else if(objectToActivate.GetComponent<PlaceObjectOnEnter>() != null)
                                {
                                    objectToActivate.GetComponent<PlaceObjectOnEnter>().Activate();
                                }
                                else if (objectToActivate.GetComponent<RealtimeCeilingLight>() != null)
                                {
                                    objectToActivate.GetComponent<RealtimeCeilingLight>().Activate();
                                }

                                if (objectToActivate.name == "ActivateTrigger")
								{
									if (objectToActivate.transform.parent != null)
									{
										objectToActivate.transform.parent.SendMessage("OnTriggerActivated", SendMessageOptions.DontRequireReceiver);
									}
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Counting passages leaves the trigger enabled for the next entry.
                    triggerToActivateScript.requiredPassages--;
                	disable = false;
                }
            }
            
            
            // Deactivation runs even while required passages are still counting down.
            if (triggerToActivateScript.objectsToDeactivate.Length > 0)
            {
                foreach (GameObject objectToDeactivate in triggerToActivateScript.objectsToDeactivate)
                {
                    if (objectToDeactivate != null)
                    {
                        // Occlusion portals toggle open instead of being disabled, except when a
                        // delayed animation drives them.
                        if (objectToDeactivate.GetComponent<OcclusionPortal>() != null)
                        {
                            if (objectToDeactivate.GetComponent<PlayAnimation>() == null
                            || (objectToDeactivate.GetComponent<PlayAnimation>() != null && objectToDeactivate.GetComponent<PlayAnimation>().delay <= 0f))
                            {
                                objectToDeactivate.GetComponent<OcclusionPortal>().open = !objectToDeactivate.GetComponent<OcclusionPortal>().open;
                            }
                        }
                        else if (triggerToActivateScript.delay == 0f)
                        {
                        	//Play Animation
			                if (objectToDeactivate != null && objectToDeactivate.GetComponent<PlayAnimation>() != null)
			                {
			                    objectToDeactivate.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			                }
                             else if (objectToDeactivate != null)
                        	{
							    objectToDeactivate.SetActive(false);                        		
                        	}
                            
                        }
                        else
                        {
                            objectToDeactivate.SetActive(false, triggerToActivateScript.delay);
                        }
                        

                        if (objectToDeactivate.name == "ActivateTrigger")
						{
							if (objectToDeactivate.transform.parent != null)
							{
									objectToDeactivate.transform.parent.SendMessage("OnTriggerDeactivated", SendMessageOptions.DontRequireReceiver);
							}
                        }
                    }
                }
            }
            
            if (triggerToActivateScript.dialogToActivate.Length > 0)
            {
        		InGameUIManager.Instance.PlayDialog(triggerToActivate.GetComponent<TriggerScript>().dialogToActivate, triggerToActivateScript.dialogDelay);
            }
            
            // A one-shot trigger disables its script and object.
            if (disable)
            {
	            //disable script and object
	            triggerToActivateScript.enabled = false;
	            triggerToActivate.gameObject.SetActive(false);
        	}
        
        }
        else if (collider.gameObject.tag == "Checkpoint")
        {
            // Any checkpoint saves soul effects, dialog progress, ammo, max ammo and play time.
            PlayerPrefs.SetString("SoulEffectsActive", soulEffectsActive ? "Yes" : "No");
            PlayerPrefs.SetInt("Current_Dialog", currentDialogID);
            PlayerPrefs.SetInt("Current_Ammo", (int)gunController.GetCurrentAmmo());
            PlayerPrefs.SetInt("Current_MaxAmmo", (int)gunController.GetMaxAmmo());
            PlayerPrefs.SetInt("TotalSecsPlayed", totalSeconds);

            // Reaching Room1 ends new-game mode.
            if (collider.name == "Room1")
            {
            	if (MenuController.GetInstance() != null)
            	{
					MenuController.GetInstance().SetIsLaunchingNewGame(false);
            	}
            	
                PlayerPrefs.SetString("NewGame", "No");
            }

            // End checkpoints finish the level; every other checkpoint becomes the respawn point.
            if (collider.gameObject.name == "End" || collider.gameObject.name == "End_Beta")
            {
            	// A beta build reaching End_Beta records the beta as ended.
            	if (beta && collider.gameObject.name == "End_Beta")
            	{
            		endedBeta = true;
            		PlayerPrefsExtensions.SetBool("Ended_Beta", true);
            		MenuScript.showThankYouEndbeta = true;
            	}

            	if ((beta && endedBeta) || collider.gameObject.name == "End")
            	{
		            // Level 4 outside the beta fades through the black panel, locks pause and
		            // plays the final dialogs 1.8 s later; other levels use the screen fade.
		            if (currentLevel != 4 || (beta && endedBeta))
		            {
		            	guiController.StartScreenFadeOut();
		            }
		            else
		            {
		            	if (!endedBeta)
		            	{
		            		StartNGUIFadeOut();
				            Instance.ShowPauseButton(false);
				            Instance.pauseButtonAllowed = false;
				            Invoke("Chapter4FinalDialogs", 1.8f);
		            	}
		            }

		            UnlockEndAchievement();

		            UpdateLevelLeaderboard();

		            // Demo and beta builds send the player back to the menu 3 s later with a fixed
		            // save; full builds move to the next level.
		            if (demo)
		            {
		                ShowTutorialNow("ThankYouDemo");
		                PlayerPrefs.SetInt("Current_Level", 1);
		                PlayerPrefs.SetString("Last_Checkpoint", "Start");
		                PlayerPrefs.SetInt("FinishedDemo", 1);
		                Invoke("FinishedDemoLoadMenu", 3);
		            }
		            else if (beta)
		            {
		                ShowTutorialNow("ThankYouBeta");
		                PlayerPrefs.SetInt("Current_Level", 4);
		                PlayerPrefs.SetString("Last_Checkpoint", "Start");
		                PlayerPrefs.SetString("Has_JetPack", "Yes");
		                Invoke("FinishedBetaLoadMenu", 3);
		            }
		            else
		            {
		            	// When Current_Level is already 5, no next level is loaded here; otherwise
		            	// the next level starts 8 s later from level 4 and 3 s later elsewhere.
		            	if (PlayerPrefs.GetInt("Current_Level") != 5)
		            	{
			                PlayerPrefs.SetInt("Current_Level", currentLevel + 1);

			                PlayerPrefs.SetString("Last_Checkpoint", "Start");
			                Invoke("NextLevel", currentLevel == 4 ? 8f : 3);
		                }
		            }
	        	}
            
                // Music fades to 0 and stays there.
                ReduceMusicVolume(0f);
            }
            else
            {
            	// Needs a Spawn child. The checkpoint is switched off so it fires once, and the
            	// notification shows only for a new checkpoint name.
            	lastCheckPoint = hit.transform.FindChild("Spawn").gameObject;
                hit.SetActive(false);

                if (PlayerPrefs.GetString("Last_Checkpoint") != collider.gameObject.name)
                {
                    InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.Checkpoint, InGameUIManager.NotificationColor.Blue);
                }

                PlayerPrefs.SetString("Last_Checkpoint", collider.gameObject.name);

                // Only a gun picked up this session, or a blowtorch held now, is written as owned
                // at the checkpoint.
                if (gunPickedUp)
                {
                    PlayerPrefs.SetString("Has_Gun", "Yes");
                    if (MenuController.DebugMode) Debug.Log("Gun Saved");
                }

                if (hasBlowTorch)
                {
                    PlayerPrefs.SetString("Has_BlowTorch", "Yes");
                }
            }
        }
        else if (collider.transform.parent.parent != null && collider.transform.parent.parent.tag == "Collectibles" || collider.transform.parent.tag == "Collectibles")
        {
            // A collectible is a collider whose parent or grandparent is tagged Collectibles.
            if (collider.gameObject.tag == "Gun")
            {
                collider.SendMessage("Pickup", SendMessageOptions.DontRequireReceiver);
                InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.GunPickup, InGameUIManager.NotificationColor.Blue, 0, 1.7f);
                Invoke("ShowGunTutorial", 1.8f);
                
                SetTazerInTutorialMode(true);
                // A new gun starts with 1 shot and the tutorial mode on.
                gunController.SetAmmos(1, (int)gunController.GetMaxAmmo());
            }
            else if (collider.gameObject.tag == "JetPack")
            {
                collider.SendMessage("Pickup", SendMessageOptions.DontRequireReceiver);
                InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.JetPackPickup, InGameUIManager.NotificationColor.Blue, 0, 1.7f);
                Invoke("ShowJetPackTutorial", 0.7f);
            }
            else if (collider.gameObject.tag == "Health")
            {
                // Health packs are used only below 100 hp; at full health they stay and a notice
                // shows.
                if (hp < 100f)
                {
                    GetComponent<AudioSource>().clip = GetRandomHealSound();
                    GetComponent<AudioSource>().Play();

                    collider.SendMessage("Heal", SendMessageOptions.DontRequireReceiver);
                    InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.HealthCollected, InGameUIManager.NotificationColor.Green, 0, 1.3f);
                }
                else
                {
                    InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.HealthFull, InGameUIManager.NotificationColor.Red, 0, 1.3f);
                }
            }
            else if (collider.GetComponent<Recording>() != null)
            {
                collider.SendMessage("Pickup");
            }
            else if (collider.GetComponent<Wellies>() != null)
            {
                collider.SendMessage("Pickup");
            }
            else if (collider.gameObject.tag == "AmmoPack")
            {
                // Ammo packs are used only below 6 shots.
                if (gunController.GetCurrentAmmo() < 6f)
                {
                    GetComponent<AudioSource>().clip = GetRandomReloadSound();
                    GetComponent<AudioSource>().Play();
                    collider.SendMessage("RefillAmmo", SendMessageOptions.DontRequireReceiver);
                    InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.AmmoCollected, InGameUIManager.NotificationColor.Blue, 0f, 1.5f);
                }
                else
                {
                    InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.AmmoFull, InGameUIManager.NotificationColor.Red, 0f, 1.5f);
                }
            }
        }
        else if (collider.name == "KillZone" || collider.name == "KillZone2")
        {
        	// Kill zones on a moving platform play the squash sound and unlock the crushed
        	// achievement; other kill zones unlock lost in space.
        	if (collider.transform.parent.tag == "MovingPlatform")
        	{
        		GetComponent<AudioSource>().clip = squashSound;
			    GetComponent<AudioSource>().Play();
			    Achievements.pankake.Unlock();
        	}
        	else
        	{
			    Achievements.lostInSpace.Unlock();
        	}

            KillCharacter();
        }
        else if (collider.tag == "Tutorial")
        {
            // RemoveMoving ends the movement tutorial during a new game; otherwise it opens the
            // first door directly.
            if (collider.name == "RemoveMoving")
            {
                if (MenuController.GetInstance() != null && MenuController.GetInstance().IsLaunchingNewGame())
                {
                    RemoveTutorialNow("Moving");
                }
                else
                {
                    UnlockFirstDoor();
                }
            }
            else if (collider.name == "HealthBar")
            {
                InGameUIManager.Instance.ShowTutorial(InGameUIManager.Tutorials.HEALTH);
                DisplayHealthBar(true);
            }
            else if (collider.name == "RemoveJump")
            {
                InGameUIManager.Instance.HideTutorial(InGameUIManager.Tutorials.JUMP);

                if (Application.isMobilePlatform)
                {
                    InGameUIManager.Instance.JumpHelpAuthorized(true);
                    InGameUIManager.Instance.ShowJumpHelp(true);
                }

                this.PlayDialog(new string[] { "WellDone", "Thanks" }, 0f, true);
            }
            else if (collider.name == "ShowJump")
            {
                ShowTutorialNow("Jump");
            }
            else if (collider.name == "FirstGunSwitch")
            {
                ShowTutorialNow("FirstGunSwitch");
            }
            else if (collider.name == "ShowBloc")
            {
                ShowTutorialNow("Bloc");
            }
            else if (collider.name == "ShowBloc2")
            {
                ShowTutorialNow("Bloc2");
            }
            else if (collider.name == "ShowBlocSwitch")
            {
            }
            else if (collider.name == "ShowGun")
            {
                ShowGunTutorial();
            }
            else if (collider.name == "ThankYou")
            {
                ShowTutorialNow("ThankYou");
            }
            else if (collider.name == "JetPack")
            {
                ShowTutorialNow("JetPack");
            }

            // Each tutorial trigger fires once.
            collider.gameObject.SetActive(false);
        }
        else if (collider.tag == "Objective")
        {
        	// In a new game the first level-1 objective appears after 17 s; other objectives
        	// activate immediately.
        	if (collider.gameObject.name == "Objective1" && currentLevel == 1 && MenuController.GetInstance() != null && MenuController.GetInstance().IsLaunchingNewGame())
        	{
				Invoke("ShowFirstObjectiveNow", 17f);
			}
			else
			{
            	collider.gameObject.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
        	}
            
            collider.gameObject.SetActive(false);
        }
        else if (collider.tag == "Teleporter")
        {
            collider.gameObject.SendMessage("EnterTeleporter", SendMessageOptions.DontRequireReceiver);
        }
        else if (collider.tag == "AutoPath")
        {
            AutoPath script = collider.transform.parent.GetComponent<AutoPath>();
            if (script != null)
            {
                script.CreateNewGround(collider.name);
                collider.gameObject.SetActive(false);
            }
        }
        else if (collider.tag == "GrassTile")
        {
            // Each tile flips once because its collider is disabled; every flip counts toward the
            // 78-tile achievement.
            Animation anim = collider.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play();
                collider.GetComponent<BoxCollider>().enabled = false;
                anim.GetComponent<AudioSource>().Play();
                UpdateGrassTileAchievement();

                if (collider.name == "GrassTileWithCarpet")
                {
                    numberOfGrassTilesWithCarpetFlipped ++;
                }
            }

            // After 8 carpet tiles, the log kinematic plays 1 s later, once.
            if (numberOfGrassTilesWithCarpetFlipped >= 8 && logAppearKine != null && !logAppearCalled)
            {
                logAppearCalled = true;
                Invoke("LogAppearLevel5", 1f);
            }
        }
        else if (collider.gameObject.tag == "FloorType")
        {
        	FloorTypeController script = collider.GetComponent<FloorTypeController>();
            if (script != null)
            {
            	// A zone that overrides the default also makes its type the one restored on exit.
            	if (script.m_overrideDefaultType)
			    {
					m_previousFloorType = script.m_floorType;
			    }
            	SetFloorTypeOverride(script.m_floorType);
            	if (script.m_overrideDefaultType)
			    {
					m_previousFloorType = script.m_floorType;
			    }
            }
        }
    }

    /// <summary>
    /// Submits this chapter's time in milliseconds: total play time minus the previous chapter's
    /// saved cumulative time. With 1500 s total and 1200 s saved for chapter 2, chapter 3 submits
    /// 300000. Scene 6 counts as chapter 5.
    /// </summary>
    private void UpdateLevelLeaderboard()
    {
        if (currentLevel == 6)
        {
            currentLevel = 5;
        }

        // The cumulative time at the end of each chapter is saved so the next chapter can subtract
        // it.
        PlayerPrefs.SetInt("TotalSecsPlayed_" + currentLevel, totalSeconds);
        UnifiedLeaderboard currentLeaderboard = null;
        UnifiedLeaderboard finalLeaderboard = Trollpants.CloudOnce.Leaderboards.entireGame;
        if (currentLevel == 1)
        {
            currentLeaderboard = Leaderboards.chapter1;
        }
        else if (currentLevel == 2)
        {
            currentLeaderboard = Leaderboards.chapter2;
        }
        else if (currentLevel == 3)
        {
            currentLeaderboard = Leaderboards.chapter3;
        }
        else if (currentLevel == 4)
        {
            currentLeaderboard = Leaderboards.chapter4;
            Achievements.whiteDoor.Unlock();
        }
        else if (currentLevel == 5)
        {
            currentLeaderboard = Leaderboards.chapter5;
        }

        // Only chapters 1 to 5 have a leaderboard; other levels skip the submission.
        if (currentLeaderboard != null)
        {
            //Get current chapter total time in seconds
            long currentChapterSeconds = totalSeconds;
            if (currentLevel > 1)
            {
                currentChapterSeconds = totalSeconds - PlayerPrefs.GetInt("TotalSecsPlayed_" + (currentLevel - 1));
            }
            //Get current chapter total time in milliseconds
            long currentChapterMilliSeconds = currentChapterSeconds * 1000;

            if (MenuController.DebugMode)
            {
                //In debug mode, inflate the score so it stands out in the leaderboard
                currentChapterMilliSeconds *= 1000000;
            }

            currentLeaderboard.SubmitScore(currentChapterMilliSeconds);
        }

        //Update whole game
        if (MenuController.GetInstance() != null
			&& !MenuController.GetInstance().IsInChapterMode()
			&& finalLeaderboard != null
			&& (currentLevel == 5 || currentLevel == 6))
        {
        	// The whole-game score is the cumulative time saved at the end of chapter 5, in
        	// milliseconds, submitted only outside chapter mode.
        	finalLeaderboard.SubmitScore(PlayerPrefs.GetInt("TotalSecsPlayed_5") * 1000);
        }
    }

    /// <summary>
    /// Android only: unlocks the chapter-complete achievement, the perfect one when the level's
    /// death count is missing or zero, and the overall perfect one once all five chapters are
    /// perfect.
    /// </summary>
    private void UnlockEndAchievement()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (currentLevel == 1)
            {
                Achievements.chapter1Complete.Unlock();
            }
            else if (currentLevel == 2)
            {
                Achievements.chapter2Complete.Unlock();
            }
            else if (currentLevel == 3)
            {
                Achievements.chapter3Complete.Unlock();
            }
            else if (currentLevel == 4)
            {
                Achievements.chapter4Complete.Unlock();
            }
            else if (currentLevel == 5)
            {
                Achievements.chapter5Complete.Unlock();
            }
            else if (currentLevel == 6)
            {
                Achievements.chapter5Complete.Unlock();
            }

            if (!PlayerPrefs.HasKey(currentLevel + "_" + "Deaths") || PlayerPrefs.GetInt(currentLevel + "_" + "Deaths") == 0)
            {
            if (currentLevel == 1)
            {
                Achievements.chapter1Perfect.Unlock();
            }
            else if (currentLevel == 2)
            {
                Achievements.chapter2Perfect.Unlock();
            }
            else if (currentLevel == 3)
            {
                Achievements.chapter3Perfect.Unlock();
            }
            else if (currentLevel == 4)
            {
                Achievements.chapter4Perfect.Unlock();
            }
            else if (currentLevel == 5)
            {
                Achievements.chapter5Perfect.Unlock();
            }
            else if (currentLevel == 6)
            {
                Achievements.chapter5Perfect.Unlock();
            }
            }

            if (Achievements.chapter1Perfect.IsUnlocked
			&& Achievements.chapter2Perfect.IsUnlocked
			&& Achievements.chapter3Perfect.IsUnlocked
			&& Achievements.chapter4Perfect.IsUnlocked
			&& Achievements.chapter5Perfect.IsUnlocked)
            {
                Achievements.perfectWorld.Unlock();
            }
        }
    }

    /// <summary>
    /// Unlocks the configured tree-ending achievements; the perfect one needs no deaths saved for
    /// level 5.
    /// </summary>
    public void UnlockEndTreeAchievement()
    {
    	AchievementsController.Instance.Unlock(currentEndLevelAchievementID);
        if (!PlayerPrefs.HasKey(5 + "_" + "Deaths") || PlayerPrefs.GetInt(5 + "_" + "Deaths") == 0)
        {
			AchievementsController.Instance.Unlock(currentEndLevelPerfectAchievementID);
        }
    }


    public void SetTazerInTutorialMode(bool state)
    {
        gunController.SetTutorialMode(state);
    }

    /// <summary>
    /// Stops the player and plays the log kinematic once; the reference is cleared so it cannot
    /// play again.
    /// </summary>
    private void LogAppearLevel5()
    {
        logAppearKine.SetActive(true);
        KineScript script = logAppearKine.GetComponent<KineScript>();
        character.Move(new Vector3(0, 0, 0));
        movingCharacter = false;
        movement = Vector3.zero;

        PlayKinematic(logAppearKine);
        script.Play();
        script.SetPlayed(true);
        logAppearKine = null;
    }

    /// <summary>
    /// Counts every flipped tile; the achievement unlock is attempted on every flip from the 78th
    /// onward.
    /// </summary>
    private void UpdateGrassTileAchievement()
    {
        numberOfGrassTilesFlipped++;

        if (numberOfGrassTilesFlipped >= 78)
        {
            //-#-#- Unlock Achievement GrassHopper -#-#-#
            if (MenuController.DebugMode) Debug.Log("UNLCOK ALL GRASS TILES");
            Achievements.grassHopper.Unlock();
        }
    }

    /// <summary>
    /// Debug only: moves the player to the checkpoint after the saved one. It wraps to the first
    /// and skips End or LastCheckPoint to the first, so index 4 of 5 goes to 0. The saved name is
    /// then updated.
    /// </summary>
    public void DebugLoadNextCheckpoint()
    {
        if (MenuController.DebugMode)
        {
            Transform checkpoints = GameObject.Find("LevelDesign/Checkpoints").transform;
            
            int currentIndex = 0;

            int checkpointsChildCount = checkpoints.childCount;
            // All checkpoints are re-enabled first, because passing one switches it off.
            for (int i = 0; i < checkpointsChildCount; i++)
            {
                checkpoints.GetChild(i).gameObject.SetActive(true);
            }

            Debug.Log(lastCheckPoint);
            Debug.Log(checkpoints.name);



            if (PlayerPrefs.GetString("Last_Checkpoint") == "End" || PlayerPrefs.GetString("Last_Checkpoint") == "Start")
            {
                PlayerPrefs.SetString("Last_Checkpoint", "Start");
            }

            if (checkpoints.FindChild(PlayerPrefs.GetString("Last_Checkpoint")) != null)
            {
                lastCheckPoint = checkpoints.FindChild(PlayerPrefs.GetString("Last_Checkpoint")).gameObject;
            }

            if (lastCheckPoint != null)
            {
                currentIndex = lastCheckPoint.transform.GetSiblingIndex();
            }

            GameObject newCheckpoint = null;
            newCheckpoint = checkpoints.GetChild((currentIndex < checkpointsChildCount - 1) ? currentIndex + 1 : 0).gameObject;
            
            if (newCheckpoint.name == "LastCheckPoint" || newCheckpoint.name == "End")
            {
                newCheckpoint = checkpoints.GetChild(0).gameObject;
            }

            if (newCheckpoint != null)
            {

                
                if (newCheckpoint.transform.FindChild("Spawn") != null)
                {
                    transform.position = newCheckpoint.transform.FindChild("Spawn").position;
                    transform.rotation = newCheckpoint.transform.FindChild("Spawn").rotation;
                }
                else
                {
                    transform.position = newCheckpoint.transform.position;
                    transform.rotation = newCheckpoint.transform.rotation;
                }

                lastCheckPoint = newCheckpoint;

                if (lastCheckPoint != null)
                {
                    lastCheckPoint.SetActive(true);
                }

                PlayerPrefs.SetString("Last_Checkpoint", lastCheckPoint.name);
            }
        }
    }

    /// <summary>
    /// Debug only: moves to the previous checkpoint; index 0 stays at 0.
    /// </summary>
    public void DebugLoadPreviousCheckpoint()
    {
        if (MenuController.DebugMode)
        {
            Transform checkpoints = GameObject.Find("LevelDesign/Checkpoints").transform;

            int currentIndex = 0;

            int checkpointsChildCount = checkpoints.childCount;
            for (int i = 0; i < checkpointsChildCount; i++)
            {
                checkpoints.GetChild(i).gameObject.SetActive(true);
            }

            if (PlayerPrefs.GetString("Last_Checkpoint") == "End" || PlayerPrefs.GetString("Last_Checkpoint") == "Start")
            {
                PlayerPrefs.SetString("Last_Checkpoint", "Start");
            }

            if (checkpoints.FindChild(PlayerPrefs.GetString("Last_Checkpoint")) != null)
            {
                lastCheckPoint = checkpoints.FindChild(PlayerPrefs.GetString("Last_Checkpoint")).gameObject;
            }

            if (lastCheckPoint != null)
            {
                currentIndex = lastCheckPoint.transform.GetSiblingIndex();
            }

            GameObject newCheckpoint = null;
            newCheckpoint = checkpoints.GetChild((currentIndex > 0) ? currentIndex - 1 : 0).gameObject;


            if (newCheckpoint.name == "LastCheckPoint" || newCheckpoint.name == "End")
            {
                newCheckpoint = checkpoints.GetChild(0).gameObject;
            }

            if (newCheckpoint != null)
            {
                if (newCheckpoint.transform.FindChild("Spawn") != null)
                {
                    transform.position = newCheckpoint.transform.FindChild("Spawn").position;
                    transform.rotation = newCheckpoint.transform.FindChild("Spawn").rotation;
                }
                else
                {
                    transform.position = newCheckpoint.transform.position;
                    transform.rotation = newCheckpoint.transform.rotation;
                }

                lastCheckPoint = newCheckpoint;

                if (lastCheckPoint != null)
                {
                    lastCheckPoint.SetActive(true);
                }

                PlayerPrefs.SetString("Last_Checkpoint", lastCheckPoint.name);
            }
        }
    }

    /// <summary>
    /// Plays the closing dialogs of chapter 4, then fades the screen 6 s later.
    /// </summary>
    private void Chapter4FinalDialogs()
    {
        this.PlayDialog(new string[]{"ReachWhiteDoor1", "ReachWhiteDoor2"}, 0f, true);
        Invoke("Chapter4RealFadeOut", 6f);
    }

    private void Chapter4RealFadeOut()
    {
        guiController.StartScreenFadeOut();
    }
    /// <summary>
    /// Adds a black NGUI panel and fades its alpha from 0 to 1 over the duration. Switching it off
    /// and on restarts its OnEnable.
    /// </summary>
    public void StartNGUIFadeOut(float duration = 1.2f)
    {
        Object blackScreenUIPrefab = Resources.Load("Prefabs/GUI/Black");
        GameObject blackScreenUI = null;

        blackScreenUI = NGUITools.AddChild(InGameUIManager.Instance.transform.FindChild("Camera/Panel").gameObject, blackScreenUIPrefab as GameObject);
        blackScreenUI.transform.localPosition = new Vector3(0f, 0f, 1f);
        blackScreenUI.SetActive(false);
        blackScreenUI.SetActive(true);
        blackScreenUI.GetComponent<UIPanel>().alpha = 0f;
        TweenAlpha.Begin(blackScreenUI, duration, 1f);
    }

    /// <summary>
    /// Fades an existing black panel to 0 and deletes it once the fade ends; nothing happens when
    /// no panel exists.
    /// </summary>
    public void RemoveNGUIFadeOut(float duration = 1.2f)
    {
        Transform _blackScreen = InGameUIManager.Instance.transform.FindChild("Camera/Panel/Black(Clone)");
        GameObject blackScreen = null;
        if (_blackScreen != null)
        {
            blackScreen = _blackScreen.gameObject;
        }
        if (blackScreen != null)
        {
            TweenAlpha.Begin(blackScreen, duration, 0f);
            Invoke("DeleteNGUIFade", duration);
        }
    }

    public void DeleteNGUIFade()
    {
        if (InGameUIManager.Instance != null && InGameUIManager.Instance.transform.FindChild("Camera/Panel/Black(Clone)") != null)
        {
            GameObject blackScreen = InGameUIManager.Instance.transform.FindChild("Camera/Panel/Black(Clone)").gameObject;
            
            if (blackScreen != null)
            {
                Destroy(blackScreen);
            }
        }
    }

    /// <summary>
    /// Loop ending: submits times, unlocks achievements and resets the save to a new game. It
    /// zeroes the existing chapter times 1 to 5 and loads scene 1. The level loads after this
    /// frame, so the achievement call below still runs.
    /// </summary>
    public void FinishedGameLoopEnding()
    {
        UpdateLevelLeaderboard();
        UnlockEndAchievement();

        PlayerPrefs.SetString("NewGame", "Yes");
        if (MenuController.GetInstance() != null)
        {
			MenuController.GetInstance().SetIsLaunchingNewGame(true);
			MenuController.GetInstance().SetIsInChapterMode(false);
		}
		
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetString("Has_BlowTorch", "No");
        PlayerPrefs.SetString("SoulEffectsActive", "No");
        PlayerPrefs.SetString("Has_Gun", "No");
        PlayerPrefs.SetString("Has_JetPack", "No");
        PlayerPrefs.SetInt("TotalSecsPlayed", 0);
        
        for (int i =1; i < 6; i++)
        {
            if (PlayerPrefs.HasKey("TotalSecsPlayed_" + i))
            {
        		PlayerPrefs.SetInt("TotalSecsPlayed_" + i, 0);
            }
        }

        Application.UnloadLevel(Application.loadedLevel);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(1);
        
        UnlockLoopEndGameAchievement();
    }

    /// <summary>
    /// Tree ending: scores it as chapter 5, marks the game finished, clears the saved level and
    /// checkpoint and resets the inventory. It loads no scene here.
    /// </summary>
    public void FinishedGameTreeEnding()
    {
        Instance.currentLevel = 5;
        UpdateLevelLeaderboard();
        UnlockEndAchievement();
        
        PlayerPrefsExtensions.SetBool("Game_Finished", true);

        PlayerPrefs.DeleteKey("Current_Level");
        PlayerPrefs.DeleteKey("Last_Checkpoint");
        PlayerPrefsExtensions.SetBool("TreeEnding_Finished", true);
        Achievements.treeEnding.Unlock();
        
        PlayerPrefs.SetString("NewGame", "Yes");
        if (MenuController.GetInstance() != null)
        {
            MenuController.GetInstance().SetIsLaunchingNewGame(true);
			MenuController.GetInstance().SetIsInChapterMode(false);
		}
        
        PlayerPrefs.SetString("Has_BlowTorch", "No");
        PlayerPrefs.SetString("SoulEffectsActive", "No");
        PlayerPrefs.SetString("Has_Gun", "No");
        PlayerPrefs.SetString("Has_JetPack", "No");
        PlayerPrefs.SetInt("TotalSecsPlayed", 0);
        
        for (int i =1; i < 6; i++)
        {
            if (PlayerPrefs.HasKey("TotalSecsPlayed_" + i))
            {
        		PlayerPrefs.SetInt("TotalSecsPlayed_" + i, 0);
            }
        }

        UnlockTreeEndGameAchievement();
    }

    private void UnlockLoopEndGameAchievement()
    {
        Achievements.loopEnding.Unlock();
    }

    private void UnlockTreeEndGameAchievement()
    {
        Achievements.treeEnding.Unlock();
    }

    /// <summary>
    /// On Android the chapter leaderboard is shown for scenes 1 to 4 before the saved next level is
    /// loaded.
    /// </summary>
    private void NextLevel()
    {
        if (MenuController.DebugMode)
        {
            Debug.Log("Loading Level " + PlayerPrefs.GetInt("Current_Level") + " at Checkpoint " + PlayerPrefs.GetString("Last_Checkpoint"));
        }

		if (Application.platform == RuntimePlatform.Android)
		{
			int level = Application.loadedLevel;
			if (level == 1)
			{
				Leaderboards.chapter1.ShowOverlay();
			}
			else if (level == 2)
			{
				Leaderboards.chapter2.ShowOverlay();
			}
			else if (level == 3)
			{
				Leaderboards.chapter3.ShowOverlay();
			}
			else if (level == 4)
			{
				Leaderboards.chapter4.ShowOverlay();
			}
		}

        Application.UnloadLevel(Application.loadedLevel);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(PlayerPrefs.GetInt("Current_Level"));
    }

    /// <summary>
    /// Flags the end-game thank-you and removes the MenuController object before loading the menu
    /// scene.
    /// </summary>
    public void FinishedGameLoadMenu()
    {
    	MenuScript.showThankYouEndGame = true;

        Destroy(MenuController.GetInstance().gameObject);
        Application.UnloadLevel(Application.loadedLevel);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("Menu");
    }

    public void FinishedBetaLoadMenu()
    {
        Destroy(MenuController.GetInstance().gameObject);
        Application.UnloadLevel(Application.loadedLevel);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("Menu");
    }

    public void FinishedDemoLoadMenu()
    {
    	MenuScript.showThankYouEndDemo = true;

        Destroy(MenuController.GetInstance().gameObject);
        Application.UnloadLevel(Application.loadedLevel);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// Random.Range with integers excludes the maximum, so this loads Reload1 or Reload2.
    /// </summary>
    public AudioClip GetRandomReloadSound()
    {
        return Resources.Load("Reload" + Random.Range(1, 3)) as AudioClip;
    }

    public AudioClip GetRandomHealSound()
    {
        return healSound;
    }

    /// <summary>
    /// Ends a kinematic: re-enables the player and environment cameras and the audio listener,
    /// clears all touch state and allows pause again.
    /// </summary>
    public void ResetCamera()
    {
    	if (MenuController.DebugMode)
    	{
    		Debug.Log("Ingame");
    	}
    	
        kineToActivate.SetActive(false);
        player.transform.FindChild("PlayerCamera").gameObject.GetComponent<Camera>().enabled = true;
        player.transform.FindChild("PlayerCamera").gameObject.GetComponent<AudioListener>().enabled = true;
        envCamera.GetComponent<Camera>().enabled = true;

        movement = Vector3.zero;

        cameraControlFingerId = -1;
        characterMoveFingerId = -1;
        cameraControlTouch = new Touch();
        movingCharacter = false;
        isDraggingCamera = false;
        for (int i = 0; i < touchPosition.Length; i++)
        {
            touchPosition[i] = Vector2.zero;
        }

        inKinematic = false;
        
        pauseButtonAllowed = true;
        ShowPauseButton(true);

        InGameUIManager.Instance.ShowJumpHelp(true);
    }

    /// <summary>
    /// Leaving an auto door trigger closes the door. Leaving a light trigger sends Activate again,
    /// and leaving a floor zone restores the previous floor type.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.name == "ActivateTrigger")
        {
            if (collider.transform.parent != null)
            {
                if (collider.transform.parent.gameObject.name == "PorteAuto")
                {
                    activeDoorScript = collider.transform.parent.gameObject.GetComponent<PorteScript>();
                    if (activeDoorScript.open == true)
                    {
                        activeDoorScript.Deactivate();
                    }
                }
                else if (collider.transform.parent.gameObject.name.Contains("AppliqueMurale_Realtime")
                    || collider.transform.parent.gameObject.name.Contains("CeilingLight_Realtime"))
                {
                    collider.transform.parent.gameObject.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else if (collider.gameObject.tag == "FloorType")
        {
        	FloorTypeController script = collider.GetComponent<FloorTypeController>();
            if (script != null)
            {
            	SetFloorTypeOverride(m_previousFloorType);
            }
        }
    }

    public void HasBlowTorch(bool state)
    {
    	if (MenuController.DebugMode)
	    {
    		Debug.Log("HasBlowTorch: " + state);
	    }
        hasBlowTorch = state;
    }

    /// <summary>
    /// Only a live player outside scene 0 dies. The death sequence stops dialogs and the gun, plays
    /// a death sound, fades out and reloads at the last checkpoint after 1.5 s. It also counts the
    /// death per level and in total.
    /// </summary>
    public void KillCharacter()
    {
        if (alive && Application.loadedLevel != 0)
        {
            if (hp > 0f)
            {
                // DamageCharacter calls KillCharacter again when hp reaches 0, and that inner call
                // runs the death sequence.
                DamageCharacter(100);
                return;
            }

            // The player is locked as in a cutscene from the moment of death.
            inKinematic = true;
            InGameUIManager.Instance.ShowJumpHelp(false);
            
            if (InGameUIManager.Instance.dialogController != null)
            {
                InGameUIManager.Instance.dialogController.Stop();
            }
            if (InGameUIManager.Instance.dialogsQueue != null)
            {
                InGameUIManager.Instance.dialogsQueue = new List<string>();
            }
            DeactivateWeapon();

            alive = false;

            if (gunActivated)
            {
                HideLaser();
            }

            GetComponent<AudioSource>().clip = GetRandomDeathSound();
            GetComponent<AudioSource>().Play();

            if (guiController != null)
            {
                guiController.StartScreenFadeOut();
            }
            Invoke("ReloadLevelWithLastCheckPoint", 1.5f);


            int levelDeaths = 0;
            // Per-level key such as 2_Deaths; UnlockEndAchievement reads it for the perfect
            // achievements.
            if (PlayerPrefs.HasKey(currentLevel + "_Deaths"))
            {
                levelDeaths = PlayerPrefs.GetInt(currentLevel + "_Deaths");
            }
            levelDeaths = levelDeaths + 1;
            PlayerPrefs.SetInt(currentLevel + "_Deaths", levelDeaths);

            int totalDeaths = 0;
            if (PlayerPrefs.HasKey("Total_Deaths"))
            {
                totalDeaths = PlayerPrefs.GetInt("Total_Deaths");
            }
            totalDeaths = totalDeaths + 1;
            PlayerPrefs.SetInt("Total_Deaths", totalDeaths);

            // Death achievements unlock at exactly 1, 5, 10 and 15 total deaths.
            if (totalDeaths == 1)
            {
                Achievements.firstDeath.Unlock();
            }
            else if (totalDeaths == 5)
            {
                Achievements.fifthDeath.Unlock();
            }
            else if (totalDeaths == 10)
            {
                Achievements.tenthDeath.Unlock();
            }
            else if (totalDeaths == 15)
            {
                Achievements.fifteenthDeath.Unlock();
            }
        }
    }

    /// <summary>
    /// Ends a kinematic without resetting touch state or the pause button.
    /// </summary>
    public void ResetCameraAfterKine()
    {
    	if (MenuController.DebugMode)
    	{
    		Debug.Log("Ingame");
    	}
    	
        envCamera.GetComponent<Camera>().enabled = true;
        kineToActivate.SetActive(false);
        transform.FindChild("PlayerCamera").gameObject.GetComponent<Camera>().enabled = true;
        transform.FindChild("PlayerCamera").gameObject.GetComponent<AudioListener>().enabled = true;
        
        inKinematic = false;
        InGameUIManager.Instance.ShowJumpHelp(true);
    }

    /// <summary>
    /// Only locks input and hides the fuel bar, health bar, jump help and pause button; the
    /// kinematic itself is played by its own script.
    /// </summary>
    public void PlayKinematic(GameObject kinematic)
    {
        inKinematic = true;
        pauseButtonAllowed = false;
        ShowPauseButton(false);

        InGameUIManager.Instance.ShowFuelBar(false, 0f);
        InGameUIManager.Instance.ShowHealthBar(false);
        InGameUIManager.Instance.ShowJumpHelp(false);
    }

    /// <summary>
    /// Clears the saved jetpack and its possession; the jetpack object stays visible.
    /// </summary>
    public void BreakJetPack()
    {
        DeactivateJetPack();
        hasJetPack = false;
    }

    /// <summary>
    /// Reload after death. In level 2 the jetpack is owned only past the early checkpoints, and
    /// level 4 rebuilds its inventory by checkpoint. The current scene then reloads.
    /// </summary>
    public void ReloadLevelWithLastCheckPoint()
    {
    	if (currentLevel == 2)
    	{
    		string lastCheckPoint = PlayerPrefs.GetString("Last_Checkpoint");
	    	if (lastCheckPoint == "Start" || lastCheckPoint == "Room0" 
	    		|| lastCheckPoint == "Room1" || lastCheckPoint == "Room1_1"
	    		|| lastCheckPoint == "Room1_2" || lastCheckPoint == "Room2")
	    	{
	    		PlayerPrefs.SetString("Has_JetPack", "No");
	    	}
	    	else
	    	{
	    		PlayerPrefs.SetString("Has_JetPack", "Yes");
	    	}
    	}
    	else if (currentLevel == 4)
    	{
            string lastCheckPoint = PlayerPrefs.GetString("Last_Checkpoint");
            PlayerPrefs.SetString("Has_Gun", "Yes");
            PlayerPrefs.SetString("Has_JetPack", "Yes");
            PlayerPrefs.SetString("Has_BlowTorch", "No");
            PlayerPrefs.SetString("SoulEffectsActive", "No");
            if (lastCheckPoint == "Room4")
            {
                PlayerPrefs.SetString("Has_JetPack", "No");
                PlayerPrefs.SetString("Has_BlowTorch", "Yes");
            }
            else if (lastCheckPoint == "Room5")
            {
                PlayerPrefs.SetString("Has_JetPack", "No");
                PlayerPrefs.SetString("Has_BlowTorch", "Yes");
                PlayerPrefs.SetString("SoulEffectsActive", "Yes");
            }
    	}

        Application.UnloadLevel(Application.loadedLevel);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(currentLevel);
        deadOnce = true;
    }

    public void FinishLevel()
    {
    }

    public bool GetJump()
    {
        return canJump;
    }

    /// <summary>
    /// On PC, putting a bloc down removes the second bloc tutorial.
    /// </summary>
    public void SetPlayerHasBloc(bool state)
    {
        playerHasBloc = state;

        if (pCControls && (playerHasBloc == false))
        {
            if (guiController != null && guiController.IsActiveTutorial("Bloc2"))
            {
            	RemoveTutorialNow("Bloc2");
        	}
        }
    }

    public bool GetPlayerBlocState()
    {
        return playerHasBloc;
    }

    /// <summary>
    /// Enables the gun. Switching the object off and on restarts its OnEnable. Touch play adds the
    /// pickup sound and shows the laser after 1 s if there is ammo.
    /// </summary>
    public void ActivateWeapon()
    {
        gunController.enabled = true;
        gunPickedUp = true;
        gunActivated = true;

        gun.SetActive(false);
        gun.SetActive(true);
        if (Application.isMobilePlatform && !MenuController.controllerConnected)
        {
            GetComponent<AudioSource>().clip = gunPickupSound;
            GetComponent<AudioSource>().Play();
            if (gunController.GetCurrentAmmo() > 0f)
            {
                Invoke("ShowLaser", 1f);
            }
            else
            {
                HideLaser();
            }
        }
        else
        {
            gunController.SetAimingTazer(false);
        }
    }

    /// <summary>
    /// The laser hides now and the gun object one second later.
    /// </summary>
    public void DeactivateWeapon()
    {
        Invoke("DeactivateGunNow", 1f);
        HideLaser();
        gunActivated = false;
    }

    private void DeactivateGunNow()
    {
        gun.SetActive(false);
    }

    /// <summary>
    /// Enables the aiming line on the gun mesh's Origin child and the gun's laser point.
    /// </summary>
    public void ShowLaser()
    {
        gunMesh.transform.FindChild("Origin").GetComponent<LineRenderer>().enabled = true;
        gunActivated = true;

        gunController.showLaserPoint = true;
    }

    public void HideLaser()
    {
        gunMesh.transform.FindChild("Origin").GetComponent<LineRenderer>().enabled = false;

        gunController.showLaserPoint = false;
    }

    public bool LaserState()
    {
        return gunMesh.transform.FindChild("Origin").GetComponent<LineRenderer>().enabled;
    }

    public bool GetGunStatus()
    {
        return gunActivated;
    }

    /// <summary>
    /// Static, so it can be called without an instance.
    /// </summary>
    public static void Vibrate()
    {
        // The options page saves the player's choice as Vibration_Enabled, on until turned off.
        if (vibrationSupported && (!PlayerPrefs.HasKey("Vibration_Enabled") || PlayerPrefsExtensions.GetBool("Vibration_Enabled")))
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// The point the security cameras shoot at: the Mesh_ForCameras child that they already watch.
    /// </summary>
    public Vector3 GetShootTargetPosition()
    {
        return transform.FindChild("Mesh_ForCameras").position;
    }

    /// <summary>
    /// Listeners of the security cameras' detection and cleared events.
    /// </summary>
    public void OnPlayerSpotted()
    {
        spottedByCamera = true;
    }

    public void OnPlayerCleared()
    {
        spottedByCamera = false;
    }

    /// <summary>
    /// Damage updates hp at once and shows the bar while the shown health waits. Damage of 50 at 30
    /// hp clamps to 0 and kills; otherwise a random hurt sound plays.
    /// </summary>
    public void DamageCharacter(int damage)
    {
        hp -= damage;
        DisplayHealthBar(true);
        healthBarTimer = healthBarDuration;
        healthModifyDelay = healthModifyInitialDelay;

        if (hp <= 0)
        {
            hp = 0;
            KillCharacter();
        }
        else
        {
            GetComponent<AudioSource>().clip = GetRandomHurtSound();
            GetComponent<AudioSource>().Play();
        }
        if (MenuController.DebugMode) Debug.Log("Damaged " + damage + " HP. Now at " + hp);
        guiController.SetHurtImage("Hurt");
        guiController.ShowHurtImage();
    }

    /// <summary>
    /// Healing is capped at 100. The first heal ever plays its dialog once and stores the flag.
    /// </summary>
    public void HealCharacter(int healing)
    {
        hp += healing;
        DisplayHealthBar(true);
        healthBarTimer = healthBarDuration;
        healthModifyDelay = healthModifyInitialDelay;

        if (hp > 100)
        {
            hp = 100;
        }

        if (MenuController.DebugMode) Debug.Log("Healed " + healing + " HP. Now at " + hp);
        guiController.SetHurtImage("Heal");
        guiController.ShowHurtImage();

        if (!firstHealPackPicked)
        {
            this.PlayDialog(new string[]{"FirstHealthPackPickedUp1", "FirstHealthPackPickedUp2"}, 0f);
            firstHealPackPicked = true;
            PlayerPrefsExtensions.SetBool("firstHealPackPicked", true);
        }
    }

    public float GetHp()
    {
        return hp;
    }

    private AudioClip GetRandomHurtSound()
    {
        return hurtSounds[Random.Range(0, hurtSounds.Length)];
    }

    private AudioClip GetRandomDeathSound()
    {
        return deathSounds[Random.Range(0, deathSounds.Length)];
    }

    private AudioClip GetRandomJumpSound()
    {
        return jumpSounds[Random.Range(0, jumpSounds.Length)];
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public string GetCurrentLanguage()
    {
        return Localization.language;
    }

    /// <summary>
    /// Caches the localization language and passes it to the menu strings.
    /// </summary>
    public void UpdateCurrentLanguage()
    {
        language = Localization.language;
        MenuScript.SetLanguage(language);
    }
    
    /// <summary>
    /// Pausing disables this component, so Update stops, and sets timeScale to 0. It switches to
    /// the menu music, pauses any dialog and saves canControl and canMove. Resuming reverses each
    /// step.
    /// </summary>
    public void SetPause(bool newPause)
    {
        pause = newPause;
        if (newPause)
        {
            enabled = false;
            countSeconds = false;
            // A pending DeactivateMenuNow from the last resume is cancelled.
            CancelInvoke("DeactivateMenuNow");
            rotationValue = Vector2.zero;
            InGameUIManager.Instance.ShowJumpHelp(false);

            if (pauseButton == null)
            {
                CreatePauseButton();
            }
            if (pauseButton != null)
            {
                ShowPauseButton(false);
            }

            Time.timeScale = 0f;
            musicController.Pause();
            MenuController.GetInstance().m_menuMusic.Play();

            if (InGameUIManager.Instance.dialogController.isPlaying)
            {
                InGameUIManager.Instance.lastInGameDialogWasPlaying = true;
                InGameUIManager.Instance.PauseDialog(true);
                dialogOnPause = true;
            }
            else
            {
                dialogOnPause = false;
                InGameUIManager.Instance.lastInGameDialogWasPlaying = false;
            }

            guiController.PauseSounds(true);

            // The cursor shows whenever keyboard-or-controller mode is off.
            if ((!MenuController.controllerConnected && !Application.isMobilePlatform && !MenuController.UsingKeyboardOrController)
            	|| !MenuController.UsingKeyboardOrController)
            {
                MenuController.ShowCursor(true);
            }

            previousCanControl = canControl;
            previousCanMove = canMove;

            canControl = false;
            canMove = false;

            guiController.movementJoystick.SoftReset();
            guiController.cameraJoystick.SoftReset();
            
            while (m_MouseSmoothBuffer.Count > 0)
            {
                m_MouseSmoothBuffer.RemoveAt(0);
            }
            
            // Clears both joysticks, the smoothing buffer and touch state so no input carries over
            // after the pause.
            ResetTouches();
        }
        else
        {
            enabled = true;
            if (pauseButton != null)
            {
                ShowPauseButton(true);
            }
			InGameUIManager.Instance.ShowJumpHelp(true);
			InGameUIManager.Instance.UpdateScreenshotMode();
            countSeconds = true;
            Time.timeScale = 1f;
            MenuController.GetInstance().m_menuMusic.Stop();
            musicController.Play();

            if (dialogOnPause)
            {
                InGameUIManager.Instance.RestoreInGameDialogsList();
                InGameUIManager.Instance.PauseDialog(false);
                dialogOnPause = false;
            }
			guiController.PauseSounds(false);

			if (!inMiniGame || MenuController.UsingKeyboardOrController)
			{
            	MenuController.ShowCursor(false);
        	}

            // DeactivateMenuNow runs half a second after resuming.
            Invoke("DeactivateMenuNow", 0.5f);

            canControl = previousCanControl;
            canMove = previousCanMove;
        }
    }

    public bool GetPause()
    {
        return pause;
    }

    public void ReloadLevel()
    {
        // Restarts the current chapter from Start with that chapter's starting inventory.
        PlayerPrefs.SetString("Last_Checkpoint", "Start");
        PlayerPrefs.SetString("Has_BlowTorch", "No");

        if (currentLevel == 1)
        {
            PlayerPrefs.SetString("Has_Gun", "No");
            PlayerPrefs.SetString("Has_JetPack", "No");
        }

        if (currentLevel == 2)
        {
            PlayerPrefs.SetString("Has_Gun", "Yes");
            PlayerPrefs.SetString("Has_JetPack", "No");
        }

        if (currentLevel == 4)
        {
            PlayerPrefs.SetString("Has_Gun", "Yes");
            PlayerPrefs.SetString("Has_JetPack", "Yes");
            PlayerPrefs.SetString("Has_BlowTorch", "No");
            PlayerPrefs.SetString("SoulEffectsActive", "No");
        }
        else if (currentLevel == 5)
        {
            PlayerPrefs.SetString("SoulEffectsActive", "Yes");
        }

        // The play clock goes back to the previous chapter's saved cumulative time: restarting
        // level 3 with 900 s saved for chapter 2 starts at 900.
        int totalSeconds = 0;
        if (PlayerPrefs.HasKey("TotalSecsPlayed_" + (currentLevel - 1)))
        {
            totalSeconds = PlayerPrefs.GetInt("TotalSecsPlayed_" + (currentLevel - 1));
        }

        PlayerPrefs.SetInt("TotalSecsPlayed", totalSeconds);

        Application.UnloadLevel(Application.loadedLevel);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(currentLevel);
    }

    private void RemoveCameraTutorialNow()
    {
        guiController.HideScreenLayer("Camera");
        AccomplishMoveCameraObjectiveNow();
    }

    /// <summary>
    /// Allows pause and shows the keypad; outside level 1 the first door also opens directly.
    /// </summary>
    private void UnlockFirstDoor()
    {
        pauseButtonAllowed = true;
        ShowPauseButton(true);
        if (firstDoorKeypad != null)
        {
            firstDoorKeypad.SetActive(true);
        }
        if (currentLevel != 1)
        {
            firstDoor.SendMessage("Activate");
        }
    }

    /// <summary>
    /// Saves the jetpack as owned and shows its object; the pickup sound is optional.
    /// </summary>
    public void ActivateJetPack(bool sound)
    {
        PlayerPrefs.SetString("Has_JetPack", "Yes");
        hasJetPack = true;
        jetPackObject.SetActive(true);
        if (sound)
        {
            GetComponent<AudioSource>().clip = jetPackPickupSound;
            GetComponent<AudioSource>().Play();
        }
    }

    public void SetHasPandoraBox(bool state)
    {
        hasPandoraBox = state;
    }

    public void SetHasLog(bool state)
    {
        hasLog = state;
    }

    public bool HasLog()
    {
        return hasLog;
    }

    public bool HasPandoraBox()
    {
        return hasPandoraBox;
    }

    public void DeactivateJetPack()
    {
        PlayerPrefs.SetString("Has_JetPack", "No");
    }

    /// <summary>
    /// Starts thrust and cancels any pending jump. The fuel bar and gun state change only on the
    /// first call, and the jetpack tutorial is removed if shown.
    /// </summary>
    private void UseJetPack()
    {
        askedToJump = false;
        jump = false;
        if (!usingJetPack)
        {
            InGameUIManager.Instance.ShowFuelBar(true, 0f);
            gunController.IsUsingJetpack(true);
        }

        usingJetPack = true;

        if (guiController.IsActiveTutorial("JetPack"))
        {
            RemoveTutorialNow("JetPack");
        }

        jetPackObject.GetComponent<AudioSource>().clip = jetPackUseSound;
        jetPackObject.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Stops thrust with the stop sound; the callers set the recharge cooldown.
    /// </summary>
    public void StopJetPack()
    {
        usingJetPack = false;

        jetPackObject.GetComponent<AudioSource>().clip = jetPackStopUseSound;
        jetPackObject.GetComponent<AudioSource>().Play();
        gunController.IsUsingJetpack(false);
    }

    public float GetJetPackFuel()
    {
        return jetPackFuel;
    }

    public float GetMaxJetPackFuel()
    {
        return maxJetPackFuel;
    }

    /// <summary>
    /// Plays the low-fuel sound and notice, then blocks them for 6.5 s.
    /// </summary>
    private void PlayJetPackWarningSound()
    {
        if (canPlayJetPackWarningSound)
        {
            gameCamera.GetComponent<AudioSource>().clip = jetPackLowFuelSound;
            gameCamera.GetComponent<AudioSource>().Play();
            InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.LowFuel, InGameUIManager.NotificationColor.Red, 0, 1.5f);
            canPlayJetPackWarningSound = false;
            Invoke("AuthorizeJetPackWarningSound", 6.5f);
        }
    }

    private void AuthorizeJetPackWarningSound()
    {
        canPlayJetPackWarningSound = true;
    }

    public bool GetJetPackPosession()
    {
        return hasJetPack;
    }

    private void ShowJetPackTutorial()
    {
        ShowTutorialNow("JetPack");
    }

    private void ShowGunTutorial()
    {
        guiController.ShowScreenLayer("Gun");
        guiController.SetLayerScreenText("Gun");
    }

    public void FirstSwitchTazed()
    {
        gunController.CancelInvoke("ShowLaserNow");
        SetTazerInTutorialMode(false);
        gunController.Invoke("ShowAmmoObjectiveNow", 0.8f);
    }

    public bool GetMovingPlatformState()
    {
        return playerOnMovingPlatform;
    }

    public bool GetMovingCharacter()
    {
        return movingCharacter;
    }

    /// <summary>
    /// Entering a camera transition stops the movement flag.
    /// </summary>
    public void SetInCameraTransition(bool newState)
    {
        inCameraTransition = newState;
        if (inCameraTransition)
        {
            movingCharacter = false;
        }
    }

    public bool GetCameraTransitionState()
    {
        return inCameraTransition;
    }

    public void StopJetPackAnim()
    {
    }

    private void HideMovingLayer()
    {
        guiController.HideScreenLayer("Moving");
    }

    public void DisplayHealthBar(bool state)
    {
        showHealthBar = state;
        InGameUIManager.Instance.ShowHealthBar(showHealthBar);
    }

    public bool GetShowHealthBar()
    {
        return showHealthBar;
    }

    /// <summary>
    /// Queues a jump for the velocity step. The jump sound is skipped while a dialog is playing.
    /// </summary>
    private void JumpNow()
    {
        canJump = false;
        jump = true;
        if (!InGameUIManager.Instance.dialogController.isPlaying)
        {
            GetComponent<AudioSource>().clip = GetRandomJumpSound();
            GetComponent<AudioSource>().Play();
        }
        gunController.PlayerIsJumping(true);

        askedToJump = false;
    }

    private void AccomplishMoveCameraObjectiveNow()
    {
        guiController.AccomplishObjective("MoveCamera", string.Empty);
    }

    private void ShowFirstObjectiveNow()
    {
        guiController.ActivateObjective("MoveForward", true);
    }

    public static void SetOptionsMenu(bool state)
    {
        GUIController.SetOptionsMenu(state);
    }

    public void PressPlayNow()
    {
        guiController.SendMessage("PlayPressed", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The move vector includes vertical velocity, so steps play only when it is at least 0.5 long
    /// and the player is grounded.
    /// </summary>
    public bool playStepSound()
    {
        if (movement.magnitude >= 0.5f && character.isGrounded)
        {
            return true;
        }
        return false;
    }

    public FootStepController.FloorType GetFloorType()
    {
    	return m_floorTypeOverride;
    }

    /// <summary>
    /// true is stored only while a jump is possible, control is enabled and no cutscene runs.
    /// </summary>
    public void LeapAskToJump(bool state)
    {
        if (state)
        {
            if (canJump && canControl && !inKinematic)
            {
                leapAskedToJump = true;
            }
            else
            {
                leapAskedToJump = false;
            }
        }
        else
        {
            leapAskedToJump = false;
        }
    }

    public void CanMove(bool state)
    {
        canMove = state;
    }

	/// <summary>
	/// Entering a minigame removes control, stops movement and clears touches; the cursor shows on
	/// desktop without keyboard-or-controller mode. Leaving restores control and hides the cursor.
	/// </summary>
	public void SetInMinigame(bool state)
	{
		inMiniGame = state;
		if (inMiniGame)
		{
			canMove = false;
			canControl = false;
			movement = Vector3.zero;
            InGameUIManager.Instance.ShowJumpHelp(false);
			ResetTouches();
			if (!Application.isMobilePlatform && !MenuController.UsingKeyboardOrController)
			{
				MenuController.ShowCursor(true);
			}
		}
		else
		{
            InGameUIManager.Instance.ShowJumpHelp(true);
			canMove = true;
			canControl = true;
			MenuController.ShowCursor(false);
		}
	}

	/// <summary>
	/// Resets both on-screen joysticks and every movement and drag flag.
	/// </summary>
	public void ResetTouches()
	{
		if (MenuController.DebugMode)
		{
			Debug.Log("RESET TOUCHES!");
		}
		guiController.movementJoystick.Reset();
        guiController.cameraJoystick.Reset();
        isDraggingCamera = false;
        movingCharacter = false;
        movement = Vector3.zero;
        currentFingerOffset = 0;
	}

	public bool GetInMiniGame()
	{
		return inMiniGame;
	}

    /// <summary>
    /// Soul-effects start sequence: speeds halved and jumps blocked at once, black at 1 s, snow
    /// flickers, screen turn at about 5.9 s and dialogs at about 7.2 s. The wake animation and
    /// fades start at about 10.2 s, the visuals are hidden at about 13.2 s, and the flag is set at
    /// about 23.2 s.
    /// </summary>
    public IEnumerator SoulEffectsStartAnimation()
    {
        //Begin start animation
        Instance.ShowPauseButton(false);
        Instance.pauseButtonAllowed = false;
        InGameUIManager.Instance.ShowJumpHelp(false);
        // Both children must exist under the overlay, or this throws.
        GameObject snowEffect = InGameUIManager.Instance.transform.FindChild("Camera/Panel/SoulEffects(Clone)/SnowHolder").gameObject;
        GameObject black = InGameUIManager.Instance.transform.FindChild("Camera/Panel/SoulEffects(Clone)/Black").gameObject;
        black.SetActive(false);
        snowEffect.SetActive(false);

        //Disable jump
        defaultJumpSpeed = jumpSpeed;
        jumpSpeed = 0f;
        canJump = false;
        
        // Saved before halving so RemoveSoulEffectsRoutine can restore them.
        defaultForwardSpeed = forwardSpeed;
        defaultGroundForwardSpeed = groundForwardSpeed;

        defaultBackwardSpeed = backwardSpeed;
        defaultGroundBackwardSpeed = groundBackwardSpeed;

        defaultSidestepSpeed = sidestepSpeed;
        defaultGroundSidestepSpeed = groundSidestepSpeed;
        
        defaultAirForwardSpeed = airForwardSpeed;
        defaultAirBackwardSpeed = airBackwardSpeed;
        defaultSidestepSpeed = sidestepSpeed;

        forwardSpeed /= 2f;
        groundForwardSpeed /= 2f;

        backwardSpeed /= 2f;
        groundBackwardSpeed /= 2f;

        sidestepSpeed /= 2f;
        groundSidestepSpeed /= 2f;

        airForwardSpeed /= 2f;
        airBackwardSpeed /= 2f;
        sidestepSpeed /= 2f;

        gameObject.transform.FindChild("PlayerCamera").GetComponent<CameraBumps>().SetSoulEffects();
        InGameUIManager.Instance.ShowJumpHelp(false);
        InGameUIManager.Instance.JumpHelpAuthorized(false);

        Instance.ShowPauseButton(false);
        Instance.pauseButtonAllowed = false;
        yield return new WaitForSeconds(1f);
        Instance.ShowPauseButton(false);
        Instance.pauseButtonAllowed = false;
        black.SetActive(true);
        yield return new WaitForSeconds(2f);

        InGameUIManager.Instance.ShowJumpHelp(false);
        InGameUIManager.Instance.JumpHelpAuthorized(false);
        snowEffect.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        snowEffect.SetActive(false);
        yield return new WaitForSeconds(1.1f);
        snowEffect.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        snowEffect.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        snowEffect.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        snowEffect.SetActive(false);
        yield return new WaitForSeconds(1f);

        Instance.ShowPauseButton(false);
        Instance.pauseButtonAllowed = false;
        // The screen turns and subtitles invert only on touch devices without a controller.
        TurnScreen();
        InvertSubtitles();
        snowEffect.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        snowEffect.SetActive(false);


        yield return new WaitForSeconds(0.05f);
        snowEffect.SetActive(true);

        yield return new WaitForSeconds(0.08f);
        snowEffect.SetActive(false);


        yield return new WaitForSeconds(0.1f);
        snowEffect.SetActive(true);


        yield return new WaitForSeconds(1f);


        AfterCrashDialogs();
        yield return new WaitForSeconds(3f);

        // The wake-up kinematic plays without teleporting the player.
        wakeUpAfterCrashAnim.GetComponent<KineScript>().PlayWithoutTP();

        TweenAlpha.Begin(black, 3f, 0f);
        TweenAlpha.Begin(snowEffect.gameObject, 2f, 0f);
        yield return new WaitForSeconds(3f);

        black.SetActive(false);
        snowEffect.SetActive(false);
        TweenFOV.Begin(gameObject.transform.FindChild("PlayerCamera/EnvCam").gameObject, 1f, 90f);

        // The flag is set only after this final wait, so the instant restore path stays possible
        // until then.
        yield return new WaitForSeconds(10f);

        RestoreSubtitles();
        soulEffectsActive = true;
        InGameUIManager.Instance.JumpHelpAuthorized(false);
        InGameUIManager.Instance.ShowJumpHelp(false);
    }
    
    public float GetCurrentMaxForwardSpeed()
	{
		return forwardSpeed;
	}

	public bool HasSoulEffects()
	{
		return soulEffectsActive;
	}

	/// <summary>
	/// Started by name.
	/// </summary>
	public void RemoveSoulEffectsGradually()
	{
		StartCoroutine("RemoveSoulEffectsRoutine");
	}

	/// <summary>
	/// Fades the overlay out over 2 s and the field of view from 90 to 60. It then destroys the
	/// overlay and restores the jump speed and every saved speed.
	/// </summary>
	IEnumerator RemoveSoulEffectsRoutine()
	{
        Transform SoulEffects = InGameUIManager.Instance.transform.FindChild("Camera/Panel/SoulEffects(Clone)");
		if (SoulEffects != null)
		{
        	TweenAlpha.Begin(SoulEffects.gameObject, 2f, 0f);
		}

        TweenFOV.Begin(gameObject.transform.FindChild("PlayerCamera/EnvCam").gameObject, 2f, 60f);

        soulEffectsActive = false;
        yield return new WaitForSeconds(2f);

		if (SoulEffects != null)
        {
        	Destroy(SoulEffects.gameObject);
        }

        //Restore jump and speeds
        jumpSpeed = defaultJumpSpeed;
        canJump = true;
        
        // Restores the values saved when the soul effects started.
        forwardSpeed = defaultForwardSpeed;
        groundForwardSpeed = defaultGroundForwardSpeed;

        backwardSpeed = defaultBackwardSpeed;
        groundBackwardSpeed = defaultGroundBackwardSpeed;

        sidestepSpeed = defaultSidestepSpeed;
        groundSidestepSpeed = defaultGroundSidestepSpeed;
        
        airForwardSpeed = defaultAirForwardSpeed;
        airBackwardSpeed = defaultAirBackwardSpeed;
        sidestepSpeed = defaultSidestepSpeed;

        gameObject.transform.FindChild("PlayerCamera").GetComponent<CameraBumps>().RemoveSoulEffects();
        InGameUIManager.Instance.JumpHelpAuthorized(true);
        InGameUIManager.Instance.ShowJumpHelp(true);
	}

	private void InvertSubtitles()
	{
		if (!MenuController.controllerConnected && Application.isMobilePlatform)
		{
			InGameUIManager.Instance.InverseSubtitles();
		}
	}

	private void RestoreSubtitles()
	{
		if (!MenuController.controllerConnected && Application.isMobilePlatform)
		{
			InGameUIManager.Instance.RestoreSubtitles();
		}
	}

	/// <summary>
	/// Flips a touch device to landscape right and records that it is turned.
	/// </summary>
	public void TurnScreen()
	{
		if (!MenuController.controllerConnected && Application.isMobilePlatform)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
			normalDeviceRotation = false;
		}
	}

	/// <summary>
	/// Returns a touch device to landscape left.
	/// </summary>
	public void ResetScreen()
	{
		if (!MenuController.controllerConnected && Application.isMobilePlatform)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			normalDeviceRotation = true;
		}
	}

	public void AfterCrashDialogs()
	{
	    Instance.PlayDialog(new string[]{"WakeFromBlack1", "WakeFromBlack2", "WakeFromBlack3", "WakeFromBlack4"}, 0f, true);
	}

	/// <summary>
	/// Drops the weapon and clears the pickup flag, so checkpoints stop saving the gun.
	/// </summary>
	public void LooseTazer()
	{
		DeactivateWeapon();
		gunPickedUp = false;
	}

	/// <summary>
	/// Records the request and forwards it to the menu controller.
	/// </summary>
	public void PauseButtonPressed()
	{
		pauseRequested = true;
		MenuController.GetInstance().PauseButtonPressed();
	}

	public BlocScript GetActiveBloc()
	{
		return currentActiveBloc;
	}

	public void UpdateStrings()
	{
		InterrupteurController.UpdateAllStrings();
	}
}
