/*
 * Controls a box that shadows the player while it is on screen. While m_avoidPlayer is set and the
 * player comes within m_distanceToKeep on the box's floor plane, the box moves along x to keep
 * that distance. Becoming visible or invisible switches its light and the m_playerLooking flag
 * that gates the movement. The first pickup stops the following, applies the enable and disable
 * lists, and runs a routine that swaps the museum corridor for the sci-fi one. Later pickups and
 * drops toggle the carrying objects and the sci-fi door.
 */
using UnityEngine;
using System.Collections;

public class AvoidPlayer : MonoBehaviour {
	public Material unlitMaterial;

	public bool m_avoidPlayer;
	public float m_distanceOK = 2.5f;
	public float m_distanceToKeep = 5f;
    bool m_isTooClose; 
	bool m_stickToPlayer;
	private bool m_playerLooking = true;
	public Light m_light;
	bool m_finalDoorShouldBeOpened;
    bool m_firstTime = true;
	bool m_firstPickup = true;
	bool m_firstTimePlayerLooking = true;
	public GameObject[] enableOnPickup, disableOnPickup;
	public GameObject[] enabledObjectsWhileCarrying;
	
	public GameObject m_scifiCorridor;
	public GameObject m_museumCorridor;
	public GameObject m_museumLights;
	public GameObject m_endRoom;
	public GameObject m_scifiDoor;
	public GameObject m_museumDoor;
	public GameObject m_scifiLights;
	public GameObject activateFallingGroundsTrigger;
	public GameObject m_museumCorridorEntryDoor;
	public GameObject m_loopRecording;
	
	public AudioClip hitGroundSound;
	public AudioClip onVisibleSound;
	public AudioClip onInvisibleSound;

    Vector3 m_previousPosition;

	void Update()
	{
		if (m_avoidPlayer) {
			//get the player pos
			Vector3 playerPos = Controls.Instance.transform.position;
			Vector3 playerFloorPos = new Vector3 (playerPos.x, transform.position.y, playerPos.z);

                // Once set, m_stickToPlayer stays true after the player steps back out of range,
                // so the box keeps following until the player looks away.
                if (Vector3.Distance(transform.position, playerFloorPos) < m_distanceToKeep)
                {
                    m_isTooClose = true;
					m_stickToPlayer = true;
                }
                else
                {
                    m_isTooClose = false;
                }

				// Looking away clears both flags, so the box moves only while it is on screen.
				if (!m_playerLooking)
				{
					m_isTooClose = false;
					m_stickToPlayer = false;
				}

            m_previousPosition = transform.position;

            if (m_isTooClose ||m_stickToPlayer)
			{
                // The first approach plays the proximity line and schedules hints at 7 s and 15 s.
                // OnFirstPickup cancels both.
                if (m_firstTime)
                {
                    m_firstTime = false;
					InGameUIManager.Instance.PlayDialog(new string[]{ "PandoraBoxProximity1" }, 0.3f, false, false, false);
                    Invoke("PandoraBoxHintDialog", 7);
					Invoke("PandoraBoxSecondDialog", 15);
                }
				// Example: with the defaults and the player at x = 10, a box more than 2.5 away is
				// moved to x = 15, keeping its own y and z.
				if (Vector3.Distance(transform.position,playerFloorPos) > m_distanceOK)
				{

					transform.position = new Vector3 (playerPos.x+m_distanceToKeep, transform.position.y, transform.position.z);
				}
			}
		}
	}
    public void PandoraBoxHintDialog()
    {
        InGameUIManager.Instance.PlayDialog(new string[] { "PandoraBoxHint1", "PandoraBoxHint2" }, 0.5f, false, false, false);
    }
	public void PandoraBoxSecondDialog()
    {
        InGameUIManager.Instance.PlayDialog(new string[] { "PandoraBoxSecondHint1"}, 0.5f, false, false, false);
    }

	public void OnBecameVisible()
	{
		Debug.Log ("Visible");
		// The light is switched only while its object is active, so after DisableLight it stays
		// off.
		if(m_light.gameObject.activeInHierarchy)
		{
			m_light.enabled = true;
		}
		m_playerLooking = true;
		if(m_firstTimePlayerLooking)
		{
			m_firstTimePlayerLooking = false;
			InGameUIManager.Instance.PlayDialog(new string[]{ "PlayerSeesPandorasBox1", "PlayerSeesPandorasBox2" }, 0.5f, true, false, false);
		}
	}
	
	public void OnBecameInvisible()
	{
		Debug.Log ("Invisible");
		if(m_light.gameObject.activeInHierarchy)
		{
			m_light.enabled = false;
		}
		m_playerLooking = false;
	}

	public void OnFirstPickup()
	{
		DisableLight ();
		m_avoidPlayer = false;
		CancelInvoke("PandoraBoxHintDialog");
		CancelInvoke("PandoraBoxSecondDialog");
		
		
		for(int i = 0; i < enableOnPickup.Length; i++) {
			enableOnPickup[i].SetActive(true);
		}
		for(int i = 0; i < disableOnPickup.Length; i++) {
			disableOnPickup[i].SetActive(false);
		}

		StartCoroutine("TransformCorridorRoutine");
	}
	
	public void OnPickup()
	{
		if(m_firstPickup)
		{
			m_firstPickup = false;
			OnFirstPickup ();
		}
		
		
		for(int i = 0; i < enabledObjectsWhileCarrying.Length; i++) {
			enabledObjectsWhileCarrying[i].SetActive(true);
		}
		// m_finalDoorShouldBeOpened is set once OnDrop has called Activate on an open sci-fi door.
		// From then on, every pickup calls Activate again if the door is not open.
		if(m_finalDoorShouldBeOpened && !m_scifiDoor.GetComponent<PorteScript>().open) {
			m_scifiDoor.GetComponent<PorteScript>().Activate();
		}
	}
	
	public void OnDrop()
	{
		for(int i = 0; i < enabledObjectsWhileCarrying.Length; i++) {
			enabledObjectsWhileCarrying[i].SetActive(false);
		}
		if(m_scifiDoor.GetComponent<PorteScript>().open) {
			m_scifiDoor.GetComponent<PorteScript>().Activate();
			m_finalDoorShouldBeOpened = true;
		}
	}

	public void DisableLight()
	{
		m_light.gameObject.SetActive(false);
	}

	public void OnEnable()
	{
		Invoke ("HitMetalGround", 1);
	}

	public void HitMetalGround()
	{
		GetComponent<AudioSource>().clip = hitGroundSound;
		GetComponent<AudioSource>().Play();

	}
	/// <summary>
	/// Timeline of the first pickup: a dialog, then 3.5 s later a fade-out and movement lock. After
	/// 0.6 s the corridor objects are swapped, and after 2.3 s more the screen fades back in, the
	/// falling-ground trigger is armed and movement returns. The final dialog plays 0.8 s after
	/// that.
	/// </summary>
	IEnumerator TransformCorridorRoutine()
	{
		InGameUIManager.Instance.PlayDialog(new string[]{ "PickUpPandoraAgain1"}, 0.1f, true, true, false);
		yield return new WaitForSeconds(3.5f);
		Controls.Instance.StartNGUIFadeOut (0.1f);
		yield return new WaitForSeconds(0.1f);
		Controls.Instance.CanMove (false);
		yield return new WaitForSeconds(0.6f);
		InGameUIManager.Instance.PlayDialog(new string[]{ "LightsTurnOff1"}, 0f, true, false, false);
		m_scifiCorridor.SetActive (true);
		m_endRoom.SetActive (true);
		m_museumDoor.SetActive (false);
		m_museumCorridor.SetActive (false);
		m_museumLights.SetActive (false);
		m_museumCorridorEntryDoor.SetActive (false);
		m_loopRecording.SetActive (true);

		// The renderer and BlocScript's normal and transparent materials are all set to the unlit
		// material.
		GetComponent<MeshRenderer> ().sharedMaterial = unlitMaterial;
		GetComponent<BlocScript> ().normalMaterial = unlitMaterial;
		GetComponent<BlocScript> ().transparentMaterial = unlitMaterial;
		
		yield return new WaitForSeconds(2.3f);
		Controls.Instance.RemoveNGUIFadeOut (0.2f);
		activateFallingGroundsTrigger.SetActive (true);
		Controls.Instance.CanMove (true);
		yield return new WaitForSeconds(0.8f);
		InGameUIManager.Instance.PlayDialog(new string[]{ "CorridorTransforms1"}, 0f, true, false, false);
	}
}
