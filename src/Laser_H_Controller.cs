/*
 * A laser or god-ray hazard. While activated, it raycasts up to 2000 units along its forward axis
 * each frame, stretches a LineRenderer to the hit point, keeps its sound playing, and damages the
 * player by 34 at most once per second. Activate and Deactivate each hand off to the other when
 * called in the wrong state, so either one acts as a toggle. Non-constant lasers blink through a
 * timer and TempOff/TempOn, and moving lasers follow a Waypoint chain; the kill zone and light are
 * switched along with the beam.
 */
using UnityEngine;

public class Laser_H_Controller : MonoBehaviour {

	public Color unselectedColor;
	public Color selectedColor;
	public GameObject[] checkpoints;

	private LineRenderer Line;

	public bool activated;
	public bool constant;
	public float offDuration;
	public float onDuration;
	
	private RaycastHit HitInfo;
	
	public float timer;
	public bool tempOff;

	public bool  movingLaser;
	public float movingSpeed;
	public float timerBeforeNextWaypoint;
	public GameObject currentWaypoint;
	private Waypoint currentWaypointScript;
	private Controls controlScript;
	public AudioClip laserSound;
	
	private bool canHit;

	/// <summary>
	/// Shared by every instance; it must be assigned before UpdateLaserMaterialOffset runs.
	/// </summary>
	public static Material m_laserMaterial;

	private GameObject killZone;
	/// <summary>
	/// Set in Awake when the object's name contains GodRay; it selects the first-hit dialog and
	/// which achievement a kill unlocks.
	/// </summary>
	private bool isGodray;

	private Light m_light;

	// Use this for initialization
	void Start () 
	{
        // The first on-phase lasts offDuration; after that the timer uses offDuration while off
        // and onDuration while on.
        timer = offDuration;
        canHit = true;
        if (movingLaser && currentWaypoint != null)
        {
            currentWaypointScript = currentWaypoint.GetComponent<Waypoint>();
            timerBeforeNextWaypoint = currentWaypointScript.waitHere;
        }
		
		controlScript = GameObject.Find ("Character").transform.FindChild("PlayerContainer").FindChild ("Player").GetComponent<Controls> ( );
	}

	void Awake(){
		Line = GetComponent<LineRenderer>();
		Line.enabled = false;

		if(transform.name.Contains("GodRay")){
			isGodray = true;
		}

		killZone = null;

		// Uses a direct child named KillZone if there is one. Otherwise it searches box colliders
		// in all descendants, inactive ones included, and keeps the last one named KillZone.
		if(transform.FindChild("KillZone")!=null){
			killZone = transform.FindChild("KillZone").gameObject;
		}else{
			BoxCollider[] colliders = transform.GetComponentsInChildren<BoxCollider>(true);
			if(colliders!=null && colliders.Length>0){
				for(int i = 0; i<colliders.Length;++i){
					if(colliders[i]!=null && colliders[i].gameObject!=null && colliders[i].gameObject.name=="KillZone"){
						killZone = colliders[i].gameObject;
					}
				}
			}
		}

		// The light starts off and is enabled only by Activate or TempOn.
		m_light = transform.GetComponentInChildren<Light>();
		if(m_light!=null){
			m_light.enabled = false;
		}
	}

    public void PlayFirstHitDialog()
    {
        string[] diag = new string[1];
        diag[0] = "GodRayFirstHit1";
        InGameUIManager.Instance.PlayDialog(diag, 0f, false, false, false);
    }

	// Update is called once per frame
	void Update () 
	{
		if (movingLaser && currentWaypoint != null && activated)
        {

            // Counts down the waypoint's wait first. It then moves at movingSpeed units per second
            // until within 0.2 units, where it loads that waypoint's wait time and advances to its
            // nextWaypoint.
            if (timerBeforeNextWaypoint <= 0)
            {
                timerBeforeNextWaypoint = 0;

                if (Vector3.Distance(transform.position, currentWaypoint.transform.position) > 0.2f)
                {
                    transform.position = Vector3.MoveTowards(transform.position, currentWaypoint.transform.position, Time.deltaTime * movingSpeed);
                }
                else
                {
                    timerBeforeNextWaypoint = currentWaypointScript.waitHere;
                    currentWaypoint = currentWaypointScript.nextWaypoint;
                    currentWaypointScript = currentWaypoint.GetComponent<Waypoint>();
                }
            }  
            else
            {
                timerBeforeNextWaypoint -= Time.deltaTime;
                if (timerBeforeNextWaypoint < 0)
                {
                    timerBeforeNextWaypoint = 0;
                }
            }
        }

		if (activated && !tempOff)
        {
			Line.SetPosition( 0, transform.position);
			
			// If nothing is hit, beam point 1 keeps its previous position.
			if( Physics.Raycast( transform.position, transform.TransformDirection( Vector3.forward ), out HitInfo, 2000  ) )
			{
				if(HitInfo.collider.gameObject.tag == "Player" || HitInfo.collider.gameObject.tag == "MainCamera" || HitInfo.collider.gameObject.name == "Character"){
					// canHit and the one-second CanHitNow invoke allow one hit per second however
					// long the beam stays on the player; nothing is dealt during kinematic
					// sequences.
					if(canHit && !Controls.Instance.inKinematic){
                        // Controls.FirstGodrayHit is static and is cleared on the first god-ray
                        // hit, so this dialog plays once across all god rays.
                        if (isGodray && Controls.FirstGodrayHit)
                        {
                            Controls.FirstGodrayHit = false;
                            PlayFirstHitDialog();
                        }
                        controlScript.DamageCharacter(34);
						canHit = false;
						Invoke("CanHitNow", 1f);
						
						if(!controlScript.GetAlive()){
							if(isGodray){
								Trollpants.CloudOnce.Achievements.seeTheLight.Unlock();
							}else{
								Trollpants.CloudOnce.Achievements.laserSurgery.Unlock();
							}
						}
					}
				}
				
				Line.SetPosition( 1, HitInfo.point);
			}


			// Restarts the sound every frame it is not playing, as long as a clip is set.
			if(!GetComponent<AudioSource>().isPlaying && laserSound!=null){
				GetComponent<AudioSource>().clip = laserSound;
				GetComponent<AudioSource>().Play();
			}
        }

        // Blink cycle example: offDuration 2 and onDuration 3 give on 2 s (the timer from Start),
        // off 2 s, on 3 s, off 2 s, and so on.
        if (!constant && activated)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
                if (!tempOff)
                {
                    TempOff();
                    timer = offDuration;
                }
                else
                {
                    TempOn();
                    timer = onDuration;
                }
        }

	}

	public void Activate()
	{
		if (!activated) {
				
				if(!gameObject.activeInHierarchy)
				{
					gameObject.SetActive (true);
				}
				activated = true;
				
				if(Line==null){
					Line = GetComponent<LineRenderer>();
				}
				Line.enabled = true;
			
				if(!GetComponent<AudioSource>().isPlaying && laserSound!=null){
						GetComponent<AudioSource>().clip = laserSound;
						GetComponent<AudioSource>().Play();
				}

				if(m_light==null){
					m_light = transform.GetComponentInChildren<Light>();
				}

				// The light comes on only when OptionsController.m_lightingLevel is above 0.
				if(m_light!=null && OptionsController.m_lightingLevel > 0){
					m_light.enabled = true;
				}

				if(killZone!=null){
					killZone.SetActive(true);
				}

				enabled = true;
		}
		else
		{
				Deactivate();
		}
	}
	
	public void Deactivate()
	{

		if(activated){
				enabled = false;
				activated = false;
				
				if(Line==null){
					Line = GetComponent<LineRenderer>();
				}

				Line.enabled = false;
				if(killZone!=null){
					killZone.SetActive(false);
				}

				GetComponent<AudioSource>().Stop();

				if(m_light==null){
					m_light = transform.GetComponentInChildren<Light>();
				}
				
				if(m_light!=null){
					m_light.enabled = false;
				}

				// Resetting the blink state makes the next activation begin with a full onDuration
				// on-phase.
				if (!constant)
				{
					timer = onDuration;
					tempOff = false;
				}
		}
		else
		{
				Activate();
		}

	}

	public void TempOff()
	{
		if (activated) {
			Line.enabled = false;
			tempOff = true;

			if(killZone!=null){
				killZone.SetActive(false);
			}
			
			GetComponent<AudioSource>().Stop();

			if(m_light==null){
				m_light = transform.GetComponentInChildren<Light>();
			}
			
			if(m_light!=null && OptionsController.m_lightingLevel > 0){
				m_light.enabled = false;
			}
		}
	}

	public void TempOn()
	{

		if (activated) {
				Line.enabled = true;
				tempOff = false;
				
				if(killZone!=null){
				killZone.SetActive(true);
				}

				if(!GetComponent<AudioSource>().isPlaying && laserSound!=null){
						GetComponent<AudioSource>().clip = laserSound;
						GetComponent<AudioSource>().Play();
				}

				if(m_light==null){
					m_light = transform.GetComponentInChildren<Light>();
				}
				
				if(m_light!=null && OptionsController.m_lightingLevel > 0){
					m_light.enabled = true;
				}
			}
	}

	private void CanHitNow(){
		canHit = true;
	}

	/// <summary>
	/// Scrolls the shared material's texture X offset by 4 per second of frame time and resets Y to
	/// 0. Every call advances it, so calling it more than once in a frame scrolls faster.
	/// </summary>
	public static void UpdateLaserMaterialOffset(){
		Vector2 offsetNow = m_laserMaterial.mainTextureOffset;
		m_laserMaterial.mainTextureOffset = new Vector2(offsetNow.x + Time.deltaTime*4,0);
	}
}
