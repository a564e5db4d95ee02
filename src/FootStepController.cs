/*
 * Plays footstep and landing sounds on the player's Foot audio source, picking a random clip from
 * the arrays for the floor type that Controls reports. StartFootsteps runs a coroutine that plays
 * a step after the base interval, then keeps stepping at an interval derived from the player's
 * speed until StopFootsteps stops it. Awake sets the static Instance, and Start relies on
 * Controls.Instance already existing. Neither play method interrupts a clip that is still playing.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class FootStepController : MonoBehaviour {

    /// <summary>
    /// Each of the five surfaces maps to one step array and one landing array below.
    /// </summary>
    public enum FloorType {METAL, WOOD, GRASS, ROCKS, WATER};

    public static FootStepController Instance;

    /// <summary>
    /// Delay before the first step of each run; m_currentFootstepInterval is reset to it on stop
    /// and otherwise holds the latest derived interval.
    /// </summary>
    public float m_baseInterval = 1.0f;
    public float m_currentFootstepInterval;
    public float m_minimumInterval = 0.2f;
    public float m_maximumInterval = 1.0f;

	public AudioClip[] m_metalSounds;
	public AudioClip[] m_rockySounds;
	public AudioClip[] m_waterSounds;
	public AudioClip[] m_woodSounds;
	public AudioClip[] m_grassSounds;
    public AudioClip[] m_metalReceptionSounds;
    public AudioClip[] m_rockyReceptionSounds;
    public AudioClip[] m_waterReceptionSounds;
    public AudioClip[] m_woodReceptionSounds;
	public AudioClip[] m_grassReceptionSounds;

    private bool               playerIsGrounded = true;
    private Controls           controlScript;
    public  AudioSource        footAudioSource;
    private bool               footstepsActivated = false;
    private IEnumerator        m_playFootstepRoutine;
    private bool isRightFootstep = true;

    // Use this for initialization
    private void Awake()
    {
        Instance = this;
    }
    void Start () 
    {
        controlScript = Controls.Instance;
        // Overwrites any inspector value with the AudioSource on the Foot child of the Controls
        // object.
        footAudioSource = controlScript.transform.FindChild("Foot").GetComponent<AudioSource>();
        m_currentFootstepInterval = m_baseInterval;
    }

    private IEnumerator PlayFootstepRoutine()
    {
        yield return new WaitForSeconds(m_baseInterval);

        PlayFootstepSound();

        // Loops until StopCoroutine ends it; each wait recomputes the interval, so a change in
        // speed takes effect on the next step.
        while(1 == 1)
        {
            yield return new WaitForSeconds(GetCurrentFoostepInterval());
            PlayFootstepSound();
        }  
    }

    private float GetCurrentFoostepInterval()
    {
        float horizontalSpeed = controlScript.GetPlayerInducedHorizontalSpeed();
        // Interval = |speed / max forward speed| * m_maximumInterval, clamped to [min, max]. For
        // example, speed 5 of max 10 with a maximum of 1 gives 0.5 s, while speed 1 gives 0.1,
        // which is raised to 0.2.
        m_currentFootstepInterval = Mathf.Clamp(Mathf.Abs((horizontalSpeed / controlScript.GetCurrentMaxForwardSpeed()) * m_maximumInterval), m_minimumInterval, m_maximumInterval);

        return m_currentFootstepInterval;
    }

	public void PlayFootstepSound()
	{
        // If the previous clip is still playing, this step is skipped entirely, foot alternation
        // included.
        if (!footAudioSource.isPlaying)
        {
            int number = 0;
            FootStepController.FloorType floortype = FootStepController.FloorType.METAL;
            floortype = controlScript.GetFloorType();

            AudioClip clipPlayed = null;

            AudioClip[] floorSoundArray = null;
            int arrayLength = 0;

            // Alternates feet on every call that passes the playing check, even when the chosen
            // array turns out empty.
            isRightFootstep = !isRightFootstep;
        
            if (floortype == FloorType.METAL)
            {
                floorSoundArray = m_metalSounds;
            }    
            else if(floortype == FloorType.ROCKS)
            {
                floorSoundArray = m_rockySounds;
            }
            else if(floortype == FloorType.WATER)
            {
                floorSoundArray = m_waterSounds;
            }
            else if(floortype == FloorType.WOOD)
            {
                floorSoundArray = m_woodSounds;
            }
            else if(floortype == FloorType.GRASS)
            {
                floorSoundArray = m_grassSounds;
            }
            
            arrayLength = floorSoundArray.Length;

            if (arrayLength > 0)
            {
                // With int bounds, Random.Range excludes the upper bound, so the index is always a
                // valid element.
                number = Random.Range(0, floorSoundArray.Length);
                clipPlayed = floorSoundArray[number];

                footAudioSource.clip = clipPlayed;

				// Right steps pan to +0.7 and left steps to -0.7, so successive steps come from
				// alternating sides.
				if(isRightFootstep){
                footAudioSource.panStereo = 0.7f;
				}else{
				footAudioSource.panStereo = -0.7f;
				}
			

                footAudioSource.Play();
            }   
        }
	}

    /// <summary>
    /// The landing counterpart of PlayFootstepSound. It uses the same surface choice and
    /// skip-while-playing rule, but takes the reception arrays, centers the pan and leaves the foot
    /// alternation alone.
    /// </summary>
    public void PlayReceptionSound()
    {
        if (!footAudioSource.isPlaying)
        {
            int number = 0;
            FootStepController.FloorType floortype = FootStepController.FloorType.METAL;
            floortype = controlScript.GetFloorType();

            AudioClip clipPlayed = null;

            AudioClip[] floorSoundArray = null;
            int arrayLength = 0;

            if (floortype == FloorType.METAL)
            {
                floorSoundArray = m_metalReceptionSounds;
            }
            else if (floortype == FloorType.ROCKS)
            {
                floorSoundArray = m_rockyReceptionSounds;
            }
            else if (floortype == FloorType.WATER)
            {
                floorSoundArray = m_waterReceptionSounds;
            }
            else if (floortype == FloorType.WOOD)
            {
                floorSoundArray = m_woodReceptionSounds;
            }
            else if (floortype == FloorType.GRASS)
            {
                floorSoundArray = m_grassReceptionSounds;
            }

            arrayLength = floorSoundArray.Length;
            

            if (arrayLength > 0)
            {
                number = Random.Range(0, floorSoundArray.Length);
                clipPlayed = floorSoundArray[number];

                footAudioSource.clip = clipPlayed;
                footAudioSource.panStereo = 0.0f;

                footAudioSource.Play();
            }
        }
    }

    public void StartFootsteps()
    {
        // Stopping any running routine first keeps only one step coroutine alive; otherwise two
        // would step at once.
        if (m_playFootstepRoutine != null)
        {
            StopFootsteps();
        }
        m_playFootstepRoutine = PlayFootstepRoutine();
        StartCoroutine(m_playFootstepRoutine);

        Debug.Log("Start Footsteps!");
    }

    public void StopFootsteps()
    {
        if (m_playFootstepRoutine != null)
        {
            StopCoroutine(m_playFootstepRoutine);
        }
        m_playFootstepRoutine = null;
        // Resetting here makes the next StartFootsteps begin on the base interval and the right
        // foot (the flag flips before each step).
        m_currentFootstepInterval = m_baseInterval;
        isRightFootstep = false;

        Debug.Log("Stop Footsteps!");
    }
}
