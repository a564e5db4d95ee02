/*
 * Drives a platform along a chain of Waypoint objects. Each frame it steps toward the current
 * target at movingSpeed times that waypoint's speedMultiplier. On arrival it waits the reached
 * waypoint's waitHere seconds and then heads for its nextWaypoint. While moving it carries the
 * player's CharacterController by the same offset and publishes that offset to Controls.Instance.
 * Child kill zones are armed by the direction of travel and disarmed while waiting. Activate and
 * Deactivate toggle the motion, and CheckBlocSwitchs starts or stops it from a set of switches.
 */
using UnityEngine;

public class MovingPlatformController : MonoBehaviour {

	public bool activated;
	public bool movingPlatform;
	public bool currentlyMoving;
	public float movingSpeed;
	public float timerBeforeNextWaypoint;
	public GameObject currentWaypoint;
	/// <summary>
	/// Copied from the target waypoint's speedMultiplier in Awake and on each waypoint change; it
	/// stays 1 if no waypoint is set at Awake.
	/// </summary>
	float currentSpeedMultiplier = 1;
	Waypoint currentWaypointScript;
	Controls controlScript;
	public bool playerOnThisPlatform;
	/// <summary>
	/// Position before this frame's MoveTowards step; the difference gives currentVelocity and the
	/// vertical direction used for the kill zones.
	/// </summary>
	Vector3 lastposition;
	public AudioClip hitSound;
	public GameObject[] BlocSwitchs;
	bool allBlocSwitchesOn;
	/// <summary>
	/// Displacement applied this frame, not units per second; Update resets it first, so it is zero
	/// on any frame the platform does not step.
	/// </summary>
	private Vector3 currentVelocity = Vector3.zero;
	public bool playMoveSound;
	public AudioClip moveSound;
	
	AudioSource[] audios;
	CharacterController charController;
	GameObject killzone;
	GameObject killzone2;
	GameObject character;
	InterrupteurController liftButtonController;
	Renderer m_renderer;

	/// <summary>
	/// Only a platform flagged movingPlatform reads its waypoint script and multiplier here. A
	/// platform tagged Lift needs a child named Button with an InterrupteurController, which Update
	/// uses when the lift stops.
	/// </summary>
	void Awake () {
		m_renderer = GetComponent<Renderer>();
		if(movingPlatform) {
			if(currentWaypoint != null) {
				currentWaypointScript = currentWaypoint.GetComponent<Waypoint>();
				currentSpeedMultiplier = currentWaypointScript.speedMultiplier;
			}
			character = GameObject.Find("Character");
		}
		allBlocSwitchesOn = false;
		audios = GetComponents<AudioSource>();
		if(transform.FindChild("KillZone") != null) {
			killzone = transform.FindChild("KillZone").gameObject;
		}
		if(transform.FindChild("KillZone2") != null) {
			killzone2 = transform.FindChild("KillZone2").gameObject;
		}
		if(tag == "Lift" && transform.FindChild("Button") != null) {
			liftButtonController = transform.FindChild("Button").GetComponent<InterrupteurController>();
		}
	}

	void Start() {
		// Looked up by hierarchy path in Start, after every Awake has run; Update moves this
		// controller to carry the player.
		charController = GameObject.Find("Character/PlayerContainer/Player").GetComponent<CharacterController>();
		controlScript = Controls.Instance;
	}

	/// <summary>
	/// Returns the offset moved in the latest Update, or zero if the platform did not step that
	/// frame.
	/// </summary>
	public Vector3 GetVelocity() {
		return currentVelocity;
	}

	void Update () {
		currentVelocity = Vector3.zero;
		if(movingPlatform) {
			if(activated) {
				if(currentWaypoint != null) {
					// A timer at or below zero means the wait is over and the platform travels; a
					// positive value is counted down in the else branch.
					if(timerBeforeNextWaypoint <= 0) {
						timerBeforeNextWaypoint = 0;
						// Within 0.01 units the waypoint counts as reached. Example: speed 2,
						// multiplier 1.5 and a 0.02 s frame give a step of at most 0.06 units, and
						// MoveTowards never steps past the target.
						if(Vector3.Distance(transform.position, currentWaypoint.transform.position) > .01f)	{
							currentlyMoving = true;
							lastposition = transform.position;
							transform.position = Vector3.MoveTowards(transform.position, currentWaypoint.transform.position, Time.deltaTime * movingSpeed * currentSpeedMultiplier );
							currentVelocity = transform.position - lastposition;

							// The player is pushed by the same offset only while on this platform,
							// not jumping, and either grounded or already flagged as on a moving
							// platform.
							if (playerOnThisPlatform) {
								if (!controlScript.jumping) {
									if (charController.isGrounded || controlScript.playerOnMovingPlatform) {
										charController.Move(currentVelocity);
									}
								}
							}

							if(killzone != null) {
								if(!killzone.activeInHierarchy) {
									// Descending arms KillZone and ascending arms KillZone2; each
									// stays armed until the platform starts waiting.
									if(transform.position.y - lastposition.y < 0) {
										killzone.SetActive(true);
									}
								}
							}

							if(killzone2 != null) {
								if(!killzone2.activeInHierarchy) {
									if(transform.position.y - lastposition.y > 0) {
										killzone2.SetActive(true);
									}
								}
							}
						} else {
							currentlyMoving = false;
							// For a platform whose parent is tagged Smasher, arriving at the
							// waypoint named "1" plays the hit sound on the second AudioSource,
							// disarms KillZone and arms KillZone2. Any other waypoint does the
							// reverse. Both branches need a KillZone child.
							if(transform.parent != null && transform.parent.gameObject.tag == "Smasher" && currentWaypoint.name == "1") {
								audios[1].clip = hitSound;
								audios[1].Play();
								killzone.SetActive(false);
								if(killzone2 != null) { killzone2.SetActive(true); }
							} else if(transform.parent != null && transform.parent.gameObject.tag == "Smasher" && currentWaypoint.name != "1") {
								killzone.SetActive(true);
								if(killzone2 != null) { killzone2.SetActive(false); }
							}
							// The wait comes from the waypoint just reached, read before advancing
							// to its successor.
							timerBeforeNextWaypoint = currentWaypointScript.waitHere;
							if(currentWaypointScript.nextWaypoint != null) {
								currentWaypoint = currentWaypointScript.nextWaypoint;
								currentWaypointScript = currentWaypoint.GetComponent<Waypoint>();
								currentSpeedMultiplier = currentWaypointScript.speedMultiplier;
							} else {
								// With no successor the target stays the same, so after the wait
								// the platform is already in range and repeats this arrival
								// branch.
								Debug.LogError("You forgot to set a NextWaypoint on " + name + " | Waypoint " + currentWaypoint.name);
							}
							// A lift stops at every waypoint, and a waitHere of exactly -1 stops
							// any platform there. Since -1 still counts as no wait, a later
							// Activate moves on at once.
							if(tag == "Lift" || timerBeforeNextWaypoint == -1) {
								Deactivate();
								if(tag == "Lift") {
									liftButtonController.canBeUsed = true;
									liftButtonController.ShowActivationIcon();
									audios[0].Stop();
								}
							}
							// Checked on the newly targeted waypoint: if set, the platform hides
							// itself and clears the flag, so only the first such arrival hides it.
							if(currentWaypointScript.deactivateAfterFirstMove) {
								gameObject.SetActive(false);
								currentWaypointScript.deactivateAfterFirstMove = false;
							}
							// Arrival restores the idle material propsV1; propsV2 is set while
							// moving.
							if (m_renderer != null)
								m_renderer.sharedMaterial = Controls.propsV1;
						}
					} else {
						// While waiting, both kill zones are disarmed and the timer counts down by
						// frame time.
						currentlyMoving = false;
						if(killzone != null) {
							if(killzone.activeInHierarchy) {
								killzone.SetActive(false);
							}
						}
						if(killzone2 != null) {
							if(killzone2.activeInHierarchy) {
								killzone2.SetActive(false);
							}
						}
						timerBeforeNextWaypoint -= Time.deltaTime;
						// The wait ends on the frame the timer drops below zero, and movement
						// starts on the next frame. A non-lift with playMoveSound restarts its
						// move sound and switches to the moving material at this point.
						if(timerBeforeNextWaypoint < 0) {
							timerBeforeNextWaypoint = 0;
							if(playMoveSound && tag != "Lift") {
								audios[0].clip = moveSound;
								audios[0].Play();
								if (m_renderer != null)
									m_renderer.sharedMaterial = Controls.propsV2;
							}
						}
					}
				}
			}
		}
		// Only the platform carrying the player writes the shared velocity, and it writes zero
		// whenever it is not moving.
		if (playerOnThisPlatform) {
			if(currentlyMoving) {
				Controls.Instance.CurrentPlatformVelocity = currentVelocity;
			} else {
				Controls.Instance.CurrentPlatformVelocity = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Each call flips activated and the component's enabled state, and it also makes the
	/// GameObject active. Turning on plays the move sound on the first AudioSource and sets
	/// propsV2; turning off restores propsV1. Disabling the component stops Update, so the platform
	/// halts in place.
	/// </summary>
	public void Activate() {
		gameObject.SetActive(true);
		if(!activated) {
			activated = true;
			enabled = true;
		} else {
			activated = false;
			enabled = false;
			if (m_renderer != null)
				m_renderer.sharedMaterial = Controls.propsV1;
		}
		if(activated && playMoveSound && audios != null) {
			audios[0].clip = moveSound;
			audios[0].Play();
			if (m_renderer != null)
				m_renderer.sharedMaterial = Controls.propsV2;
		}
		if(tag == "Lift") {
			
		}
	}

	/// <summary>
	/// Also a toggle: it turns a running platform off and an idle one on. Unlike Activate, turning
	/// on here plays no sound and changes no material.
	/// </summary>
	public void Deactivate() {
		gameObject.SetActive(true);
		if(activated) {
			activated = false;
			enabled = false;
			if (m_renderer != null)
				m_renderer.sharedMaterial = Controls.propsV1;
		} else {
			activated =	 true;
			enabled = true;
		}
	}

	/// <summary>
	/// When every switch becomes on, the platform starts. On leaving the all-on state, Activate
	/// toggles it off again. A check while all stay on, or an empty array, does nothing.
	/// </summary>
	public void CheckBlocSwitchs() {
		if(BlocSwitchs.Length > 0) {
			bool allSwitchesOn = true;
			foreach(GameObject blocS in BlocSwitchs) {
				// Every entry needs a BlocSwitchScript; the scan stops at the first switch that is
				// off.
				BlocSwitchScript blocSScript = blocS.GetComponent<BlocSwitchScript>();
				if(!blocSScript.activated) {
					allSwitchesOn = false;
					break;
				}
			}
			if(allSwitchesOn) {
				if(!allBlocSwitchesOn) {
					Activate();
				}
				allBlocSwitchesOn = true;
			} else {
				if(allBlocSwitchesOn) {
					allBlocSwitchesOn = false;
					Activate();
				}
			}
		}
	}
}
