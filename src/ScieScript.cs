/*
 * A saw or rocking-horse hazard that hurts the player by 50 per hit. Awake decides the kind: a
 * child named Scie makes it a saw spun by that child's RotationScie, and otherwise it is a horse
 * driven by its Animator. Activate and Deactivate each hand off to the other when called in the
 * wrong state, so either one toggles the spin or animation, the sound and the collider. Moving
 * instances walk a Waypoint chain and turn toward the next waypoint while waiting.
 */
using UnityEngine;

public class ScieScript : MonoBehaviour {

	public bool activated;
	private RotationScie scieScript;

	public bool  movingSaw;
    public LayerMask layerToIgnore;
    public float movingSpeed;
    private RaycastHit HitInfo;
	public float timerBeforeNextWaypoint;
	public GameObject currentWaypoint;
	private Waypoint currentWaypointScript;
	public GameObject player;
	private Controls controlScript;
	public AudioClip scieSound;
    public bool canHit;
    public bool isHorse;
    private float distanceToHurt = 1.2f;
    private Animator animator;

    // Use this for initialization
    void Awake() {
        // Because the wait timer starts at 0, a moving saw starts travelling at once.
        if (movingSaw && currentWaypoint != null)
        {
            currentWaypointScript = currentWaypoint.GetComponent<Waypoint>();
            timerBeforeNextWaypoint = 0;
        }
        if (transform.FindChild("Scie") != null)
        {
            scieScript = transform.FindChild("Scie").GetComponent<RotationScie>();
            isHorse = false;
            distanceToHurt = 1.2f;
        }
        else
        {
            isHorse = true;
            distanceToHurt = 1.4f;
            animator = this.GetComponent<Animator>();
            // The horse animation stays off until Activate.
            animator.enabled = false;
        }

		controlScript = GameObject.Find ("Character").transform.FindChild("PlayerContainer").FindChild ("Player").GetComponent<Controls> ( );
        canHit = true;
        player = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").gameObject;
	}

	// Update is called once per frame
	void Update () 
	{
		if (movingSaw && currentWaypoint != null && activated)
        {
            if (timerBeforeNextWaypoint <= 0)
            {
                timerBeforeNextWaypoint = 0;

                // Moves at movingSpeed units per second until within 0.1 units, then takes the
                // reached waypoint's waitHere as the pause and targets its nextWaypoint.
                if (Vector3.Distance(transform.position, currentWaypoint.transform.position) > 0.1f)
                {
                    transform.position = Vector3.MoveTowards(transform.position, currentWaypoint.transform.position, Time.deltaTime * movingSpeed);
                }
                else
                {
                    timerBeforeNextWaypoint = currentWaypointScript.waitHere;
                    currentWaypoint = currentWaypointScript.nextWaypoint;
                    // The last waypoint of an open path leaves currentWaypoint null, and the saw stops.
                    if (currentWaypoint != null)
                        currentWaypointScript = currentWaypoint.GetComponent<Waypoint>();
                }
            }
            else
            {
                // During the pause it turns toward the next waypoint. It skips the turn when
                // already within 10 degrees, or, for saws only, when facing almost the opposite
                // way (over 170 degrees).
                float angle = Mathf.Abs(Vector3.Angle(transform.forward, currentWaypoint.transform.position - transform.position));
                bool canRotate = true;
                if ((!isHorse && angle > 170f && angle < 190f) || (angle > 0 && angle < 10))
                {
                    canRotate = false;
                }

                if (canRotate)
                {
                    Quaternion rot = Quaternion.LookRotation(currentWaypoint.transform.position - transform.position);
                    // Lerp fraction per frame = deltaTime / waitHere of the faced waypoint, times
                    // 3 for horses or 6 for saws. For example, 0.02 s with waitHere 2 gives 0.06
                    // for a saw.
                    transform.rotation = Quaternion.Lerp(transform.rotation, rot, (Time.deltaTime / currentWaypointScript.waitHere) * (isHorse ? 3 : 6));
                }

                timerBeforeNextWaypoint -= Time.deltaTime;
                if (timerBeforeNextWaypoint < 0)
                {
                    timerBeforeNextWaypoint = 0;
                }

            }
        }
	}

	public void HitPlayerNow() {
        // canHit and the one-second CanHitNow invoke allow one hit per second; nothing happens
        // during kinematic sequences.
        if (canHit && !Controls.Instance.inKinematic)
        {
            controlScript.DamageCharacter(50);
            canHit = false;
            Invoke("CanHitNow", 1f);

            // A killing hit unlocks the horse or the saw achievement to match the hazard kind.
            if (!controlScript.GetAlive())
            {
                if (isHorse)
                {
                    Trollpants.CloudOnce.Achievements.horseRider.Unlock();
                }
                else
                {
                    Trollpants.CloudOnce.Achievements.sawMassacre.Unlock();
                }
            }
        }
	}

    private void CanHitNow()
    {
        canHit = true;
    }

	public void Activate()
	{


		if (!activated) {

			// An inactive object is shrunk to 1% of its local scale, activated, then tweened back
			// to its stored scale over 0.4 s.
			if(!gameObject.activeInHierarchy)
			{
				Vector3 globalSizeOfSaw = transform.localScale;
				transform.localScale = Vector3.one*0.01f;
				gameObject.SetActive(true);
				TweenScale.Begin(gameObject,0.4f,globalSizeOfSaw);
			}

			enabled = true;
			activated = true;

            if (!isHorse)
            {
                if (transform.FindChild("Scie") != null)
                {
                    scieScript = transform.FindChild("Scie").GetComponent<RotationScie>(); 
                    scieScript.enabled = true;
                }

				// With no Scie child found, the instance switches to horse mode from here on.
				if(scieScript==null){
					isHorse = true;
					distanceToHurt = 1.4f;
				}
            }
            else
            {
                animator.enabled = true;
                animator.Play("HorseUpDown");
            }

            // The sound and the box collider are on only while activated; Deactivate turns both
            // off.
            GetComponent<AudioSource>().clip = scieSound;
            GetComponent<AudioSource>().Play();
            GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            Deactivate();
        }
	}

	public void Deactivate()
	{

		if (activated) {
						enabled = false;
						activated = false;
						if(!isHorse)
							scieScript.enabled = false;
                        else
                            animator.enabled = false;
                        GetComponent<AudioSource>().Stop();
                        GetComponent<BoxCollider>().enabled = false;
				}
				else
				{
						Activate();
				}
	}

	public void OnTriggerEnter(Collider other){
		// Unlike HitPlayerNow, this path neither checks nor sets canHit, so each entry into the
		// trigger deals 50 damage.
		if(other.gameObject.tag == "Player" && !Controls.Instance.inKinematic){
            controlScript.DamageCharacter(50);

			if(!controlScript.GetAlive()){
				if(isHorse){
					Trollpants.CloudOnce.Achievements.horseRider.Unlock();
				}else{
					Trollpants.CloudOnce.Achievements.sawMassacre.Unlock();
				}
			}
		}
	}
}
