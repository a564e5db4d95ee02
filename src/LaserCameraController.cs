using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LaserCameraController : MonoBehaviour
{
	//-----------Enums------------

	//The several behaviours of the camera
	public enum CameraBahavior{PATROL, SPOTTED_PLAYER, WARNING, POSSESSED, DISABLED, STUNNED}
	//The current state of the behaviour (when needed)
	public enum CameraState{WAITING, MOVE_TO_POINT, FOLLOW_PLAYER}
	//The current state of the weapon(s)
	public enum WeaponState{WAITING, CHARGING, SHOOTING, COOLDOWN}

	//-----------Public Variables------------

	//VIEW ANGLES
	[Header ("VIEW ANGLES")]
	// first list that contains all the angles
	public List<ViewAngle> m_patrolAngles;
	// the second list that contains all the angles for the warning mode. usually less angles because we want the camera to focus the player
	public List<ViewAngle> m_warningAngles;

	//GENERALS
	[Header ("GENERAL")]
	[HideInInspector]
	public bool m_followX = true; // to allow or not x axis rotation
	[HideInInspector]
	public bool m_followY = true; // to allow or not y axis rotation
	public bool m_followSpottedPlayer; // to diasble the player follow
	public bool m_warningAfterStun; // set to warningb when returning from stun
	public Renderer m_associatedScreen; // the screen that display the texture of this camera, if there is one
	public Renderer m_associatedScreen2; // a second screen that displays the texture of this camera, if there is one

	//----------equipment-----------
	[Header ("EQUIPMENT")]
	public bool m_laserEquipped; //set to true if the camera is shooting laser
	public bool m_constantShield; // for an all the time shield
	public bool m_shieldOnWarning; // when the camera goest to warning behaviour
	public bool m_shieldOnSpotted; // when the camera goes to spotted behaviour
	public bool m_possessable; // can the camera be possessed ?
	public bool m_computerCanDisable = true; // is the camera disablable ?
	public bool m_computerCanDisableShield = true; // Is the shield disablable ?

	bool m_shieldState; //the current state of the shield
	MeshCollider m_hitCollider; // the collider of the camera body, disabled while the shield is up
	bool m_objectsAreActivated; // true when the objects on detection have been activated
	[HideInInspector]
	public bool m_isEnabled = true;

	public float m_maxViewDistance = 10f; // the max distance at which the camera sees the player
	public float m_spotDelay = 0.25f; // the time the player must stay in sight before being spotted
	public float m_looseDelay = 0.1f; // the time the player must be out of sight before being lost
	public float m_stunDuration = 3f; // how long the stun lasts
	public float m_followPlayerSpeed = 4f; // the speed of the rotation while following the player
	public float m_warningDuration = 10f; // how long the camera stays in warning mode

	//SHOOTING
	[Header ("SHOOTING")]
	public float m_chargeTime = 1.5f; // the time needed to charge the laser
	public float m_shootProjectileSpeed = 50f; // the speed of the projectile
	public int m_shootDamage = 40; // the damage of the projectile
	public float m_cooldown = 1f; // the time between two shots

	//SPEED
	[Header ("SPEED")]
	public float m_patrolSpeed = 3f; // movement speed in patrol
	public float m_warningSpeed = 5f; // movement speed in warning
	float m_movementSpeed = 3f; // the current movement speed

	//TOGGLE BEHAVIOUR
	[Header ("TOGGLE BEHAVIOUR")]
	public bool m_mirrorActivateObjects = true; // activate the detection objects again when cleared
	public bool m_mirrorEvents = true; // invoke the detection event again when cleared
	public float m_spottingIntensityMultiplier = 2f; // spotlight multiplier while spotting
	public float m_spottedIntensityMultiplier = 2f; // spotlight multiplier when spotted
	public float m_loosingIntensityMultiplier = 1.5f; // spotlight multiplier while loosing the player
	public float m_warningIntensityMultiplier = 1.5f; // spotlight multiplier in warning
	float m_textureCameraWaitValue = 2f;

	//ON DETECTION
	[Header ("ON DETECTION")]
	public GameObject[] m_activateOnDetection; // Add here what needs to be activated when spotted
	public GameObject[] m_unusableOnDetection; //  Add here the things that need to be made unusable when spotted
	public GameObject[] m_closedDoorsOnDetection; // Add here the doors that need to be closed when spotted
	public GameObject[] m_activeLasersOnDetection; // Add here the lasers that need to be activated when spotted
	public UnityEvent m_onDetection; // Event to trigger when something happens when spotted

	//On Cleared
	[Header ("ON CLEARED")]
	public GameObject[] m_activateOnCleared; // Add here what needed to be activted when lose track of player
	public GameObject[] m_usableOnCleared; // Add here the the things that need to be usable again
	public GameObject[] m_openDoorsOnCleared; // Add here the doors that need to be open again
	public GameObject[] m_inactiveLasersOnCleared; // Add here the lasers that need to be disabled again
	public UnityEvent m_onCleared; // Event to trigger when something happens when cleared (no player in view cones)

	//delegate for the behaviours
	delegate void CurrentBehaviorUpdate();
	CurrentBehaviorUpdate m_currentBehaviorUpdate;
	delegate void CurrentBehaviorEnter();
	CurrentBehaviorEnter m_currentBehaviorEnter;
	CurrentBehaviorEnter m_currentBehaviorExit;
	delegate void CurrentBehaviorExit();
	
	//delegate for the states
	delegate void CurrentStateUpdate();
	CurrentStateUpdate m_currentStateUpdate;
	delegate void CurrentStateEnter();
	CurrentBehaviorEnter m_currentStateEnter;
	CurrentBehaviorEnter m_currentStateExit;
	delegate void CurrentStateExit();

	//Stuff that are hidden in order to keep the inspector clean
	[HideInInspector]
	public Transform m_body;//The body of the camera (one childer will rotate on y axis, the body on z axis)
	[HideInInspector]
	public Transform m_meshHolder; // The holder of the mesh, which is used to center the mesh. This way, when the mesh rotates, it doesn't dont a strange circle.
	[HideInInspector]
	public Transform m_rotula;  // The transform that rotates the body on the Y axis
	[HideInInspector]
	public Renderer m_bodyRenderer; // The camera body mesh render
	[HideInInspector]
	public Light m_spotlight; // the spotlight of the camera
	[HideInInspector]
	public Light m_secondaryLight; // the secondary light, always on
	[HideInInspector]
	public LensFlare m_flare; // the flare
	[HideInInspector]
	public Camera m_visionCamera; // Camera used for the visibility on the camera (frustum culling)
	[HideInInspector]
	public Transform m_projectileOrigin; // where the projectiles are created
	GameObject m_currentProjectile; // The current Projectile
	GameObject m_playerMesh; // A reference to the mesh of the player, for the visibility checks
	[HideInInspector]
	public GameObject m_laserMesh; // the mesh of the laser beam (only if the camera has a laser)

	int m_currentPatrolAngleIndex = 0; // the current index of the array of the different viewing angle
	int m_currentWarningAngleIndex = 0; // same but for the warning
	int m_currentViewAngleIndex = 0; // determined if we need to use the m_currentPatrolAngleIndex or the m_currentWarningAngleIndex
	float m_spotlightDefaultIntensity; // the default intensity if the camera's spotlight.
    [Header ("COLORS")]
    public Color m_patrolColor; // the patrol color
	public Color m_spottingColor; // the color while spotting
	public Color m_spottedColor; // set to warning color
	public Color m_loosingColor; // the color while loosing the player
	public Color m_warningColor; // the warning color
	ViewAngle m_currentViewAngle; // the current viewingAngle


	float m_timeInWarningMode; //the current time in warning mode

	List<ViewAngle> m_viewAnglesToUse; // determined if the camera uses the patrol angles or the warning angles

	float m_stunTime;
	float m_currentSpottedTimer; // the actual timer to determine of the spot as been efficient
	float m_currentLooseTimer;// the actual timer to determine of the player has been really lost
	float m_waited; // the current time waited in the wait state

	Camera m_textureCamera; // the camera that is used only for the screen's texture.
	public CameraBahavior m_currentBehavior; // the current behaviour
	CameraBahavior m_previousBehavior; // the previous behaviour
	[HideInInspector]
	public CameraState m_currentState; // the current state (if the behaviour has one)
	CameraState m_previousState; // the previous state (if the behaviour has one)
	[HideInInspector]
	public WeaponState m_currentWeaponState; // the current weapon's state
	public LayerMask m_detectionLayer; // the layer mask used for the raycast that determines if the player is in sight
	[HideInInspector]
	public Transform m_raycastOrigin; // the raycast's origin
	[HideInInspector]
	public GameObject m_shieldObject; // the shield game object
	[HideInInspector]
	public SphereCollider m_shieldCollider; // the collider of the shield, which therefore is a sphere
	public Light m_shieldLight1; // first light of the shield (the one around the camera)
	public Light m_shieldLight2; // second light for the shield (the one towards below)
	Vector3 m_moveToPointEulerLerpStart = Vector3.zero; // the position of the begining of the "move to point", for the lerp
	float m_moveToPointLerpValue; // the value of the "move to point" lerp

	public AudioSource m_audioSource; // The audio source of the camera
	public AudioSource m_weaponAudioSource; // the audio source only for the weapon
	public AudioSource m_movementAudioSource; // the audio source only for the movements
	[HideInInspector]
	public AudioClip m_spottingSound; // spotting sound
	[HideInInspector]
	public AudioClip m_spottedAlarmLoop; // alarm when spotted (loop)
	[HideInInspector]
	public AudioClip m_clearedSound; // in case the player has been seen and goes away
	[HideInInspector]
	public AudioClip m_warningAlarmLoop; // alarm warning (loop)
	[HideInInspector]
	public AudioClip m_chargeWeaponSound; // chargin sound fro the laser
	[HideInInspector]
	public AudioClip[] m_shootSounds; // shooting sounds - set to solid plasma for now
	[HideInInspector]
	public AudioClip m_movementStartSound, m_movementEndSound, m_movementLoopSound; // on different movements
	[HideInInspector]
	public AudioClip m_enableCameraSound, m_disableCameraSound; // sound when disabling and enabling the camera

	float m_chargeValue;// the current charge fo the charge state
	public float m_feedRefreshInterval = 1.5f; // the refresh interval of the screen back
	float m_cooldownValue; // the current cooldown
	IEnumerator m_enableShieldRoutine; // to stock a reference to the enable coroutine
	IEnumerator m_disableShieldRoutine; // to stock a reference to the disable coroutine

	[HideInInspector]
	public Object m_cameraProjectilePrefab; // the **** prefab xD used for the laser shots
	[HideInInspector]
	public Material[] m_patrolMaterials; // a reference to the patrol material of the camera's body (0 is the screen)
	[HideInInspector]
	public Material[] m_warningMaterials; // a reference to the warning material of the camera's body (0 is the screen)
	[HideInInspector]
	public Material[] m_detectedMaterials; // a reference to the detected material of the camera's body (0 is the screen)
	[HideInInspector]
	public Material[] m_disabledMaterials; // a reference to the disabled material of the camera's body (0 is the screen)
	[HideInInspector]
	public GameObject m_mainMesh; // reference to the parent of all the meshes
	[HideInInspector]
	public MeshRenderer m_mainMeshRenderer; // the mesh renderer of the camera's body
	[HideInInspector]
	public GameObject m_halo; // a reference to the halo that is sen bck to hit the objects in re.

	//The actual code. Sorry if it's messy, I didn't have the time.

	public Color GetPatrolColor ()
	{
		return m_patrolColor;
	}

	public void UpdateMaterials ()
	{
		//What will be the end array ?
		Material[] _endMatsArray = m_patrolMaterials;
		//Set it reglating the current behavior of the camera
		if(m_currentBehavior == CameraBahavior.SPOTTED_PLAYER)
			_endMatsArray = m_detectedMaterials;
		else if(m_currentBehavior == CameraBahavior.WARNING)
			_endMatsArray = m_warningMaterials;
		else if(m_currentBehavior == CameraBahavior.STUNNED || m_currentBehavior == CameraBahavior.DISABLED)
			_endMatsArray = m_disabledMaterials;
		
		//Apply the mats
		m_mainMeshRenderer.sharedMaterials = _endMatsArray;
	}

    private void OnEnable()
    {
		//Get the reference to the player's mesh
		m_playerMesh = GameObject.Find("Character").transform.GetComponentInChildren<Controls>().transform.FindChild("Mesh_ForCameras").gameObject;

		//Set some things.
		m_currentPatrolAngleIndex = 0;
		m_currentWarningAngleIndex = 0;
		m_currentViewAngleIndex = 0;
		m_movementSpeed = m_patrolSpeed;
		// This must run before DisableShield is called below, because the shield coroutines toggle
		// this collider.
		m_hitCollider = m_body.GetComponent<MeshCollider>();

		// set the materials to the patrol ones
		UpdateMaterials();

		//get the default intensity to be able to change it later while keeping the default one.
		m_spotlightDefaultIntensity = m_spotlight.intensity;

		//the first patrol angle (the 0th) is the default one. We need to set the camera to this angle 
		//making sure the patrol diagram has been updated. Even in cases where there is no angle diagram, we just create one.
		if(m_patrolAngles == null || m_patrolAngles.Count <= 0)
		  {
			m_patrolAngles = new List<ViewAngle>();
			m_patrolAngles.Add(new ViewAngle(GetCurrentCameraLocalEuler() , "Static Angle"));
		}

		if(m_patrolAngles != null && m_patrolAngles.Count > 0)
			SetCameraToViewAngle(m_patrolAngles[0] , true);

		// at the beginning of the MoveToPointUpdate, the camera is going to move to its first point. At the very beginning (the contruction),
		//the camera sort of knows how to get there, but we want to inserta  wat to id that doesn't perform the lerp. We just send the actual
		//rotation of the camera. Simple.
		m_moveToPointEulerLerpStart = GetViewAngle(CameraBahavior.PATROL , 0).eulerAngles;
		m_moveToPointEulerLerpStart = ConvertToPositiveEuler(m_moveToPointEulerLerpStart);

		m_viewAnglesToUse = m_patrolAngles;

		//set the light color to the patrol color at the beginning
		SetLightColor(m_patrolColor);

		//if there is a mesh for the laser beam, disable it if the camera is not charged with a laser gun.
		if(m_laserEquipped == false)
		{
			if(m_laserMesh)
				m_laserMesh.SetActive(false);
		}
		else
		{
			if(m_laserMesh)
				m_laserMesh.SetActive(true);
		}

		if(m_spotlight && m_spotlight.gameObject)
			m_spotlight.gameObject.SetActive(true);

		//set the behaviour to the one given by the inspector.
		SetBehavior(m_currentBehavior , true);
		//set the state to the one given by the inspector.
		SetState(m_currentState , true);

		//Disable the shield. If the constant color is set to true, we enable it when the behaviour and state are initialized.
		DisableShield();

		if(m_constantShield && m_shieldState == false)
			if(m_currentBehavior != CameraBahavior.DISABLED && m_currentBehavior != CameraBahavior.STUNNED)
				EnableShield();

		//Set the functions called when triggering the events
		m_onCleared.AddListener(ShowClearedNotification);
		m_onCleared.AddListener(Controls.Instance.OnPlayerCleared);

		m_onDetection.AddListener(ShowSpottedNotification);
		m_onDetection.AddListener(Controls.Instance.OnPlayerSpotted);
		
		//This is the camera that will be used for the screen. First, let's get a reference
		m_textureCamera = base.transform.Find("Mesh/Rotula/CameraBody/TextureCamera").GetComponent<Camera>();

		//Dont need to render it the whole time
		m_textureCamera.enabled = false;

		//Start gettin the screen feed, but again only if there is a screen to display it
		if(m_textureCamera.targetTexture != null)
			if(m_associatedScreen != null)
				StartCoroutine("FeedRefreshRoutine");
    }


	/// <summary>
	/// Each cycle leaves the camera off for one frame plus the interval, then on for a single
	/// frame, and only while a screen is visible. Example: with a 1.5 s interval the feed changes
	/// about every 1.5 s plus two frames.
	/// </summary>
	IEnumerator FeedRefreshRoutine()
	{
		//while enabled gets the feedback of the screen
		while(enabled && gameObject.activeInHierarchy)
		{
			//First, just make sure the camera doesn't render
			m_textureCamera.enabled = false;

			//wait eof the begining of the next frame (make sur everything is updated, actually)
			yield return null;

			//wait the indicated time
			yield return new WaitForSeconds(m_feedRefreshInterval);

			//if one of the screens is visible
			if((m_associatedScreen != null && m_associatedScreen.isVisible) || (m_associatedScreen2 != null && m_associatedScreen2.isVisible))
				//allow the rendering for one frame
				m_textureCamera.enabled = true;
				
			//wait next frame
			yield return null;
		}
	}

	//Callback of the event invockation
	public void ShowClearedNotification ()
	{
		InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.PlayerCleared , InGameUIManager.NotificationColor.Blue , 0.1f , 1f);
	}

	//Callback of the event invockation
	public void ShowSpottedNotification ()
	{
		InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.PlayerDetectedByCamera , InGameUIManager.NotificationColor.Red , 0f , 1f);
	}

	//Activate the camera
	public void Activate ()
	{
		if(m_currentBehavior == CameraBahavior.DISABLED)
			EnableCamera();
	}

	//To allow the possibility of slerping/lerping between two viewing angles, we use the ViewANgle subclasses, which simply
	//are a vector3 to contain the euler angles.
	public void SetCameraToViewAngle (ViewAngle _newViewAngle , bool _instant = false)
	{
		//if it is done instantly, just change the rotation
		if(_instant)
		{
			//Applying the rotation on the Y axis to the Y rotation
			m_rotula.localEulerAngles = new Vector3(0f , _newViewAngle.eulerAngles.y , 0f);
			//Applying the delay to the Z rotation
			m_body.transform.localEulerAngles = new Vector3(0f, 0f , _newViewAngle.eulerAngles.z);
			//Change the intensity of spotlight accordingly to the spotlight multiplier
			m_spotlight.intensity = m_spotlightDefaultIntensity * _newViewAngle.spotlightMultiplier;
			m_currentViewAngle = _newViewAngle;
		}
	}

	//This is used in the installation mode, in order to set the intensity while rotating up and down
	public void SetSpotlightDefaultIntensity (float _new)
	{
		m_spotlightDefaultIntensity = _new;
	}

	//Rotates the camera to center it on the player.
	public void CenterOnPlayer ()
	{
		//To allow or not the rotation on the X axis
		if(m_followX)
		{
			//First get the direction between the player and the camera
			Vector3 _dir = m_playerMesh.transform.position - m_rotula.transform.position;
			//Calculate the distance between the two
			float _dist = _dir.magnitude;

			//don't go further if the distance is really really small
			if(_dist > 0.001f)
			{
				//The Y Rotation
				Quaternion _lookRot = Quaternion.LookRotation(_dir);
				//We need to apply certains rotation given by the inspector and the parent GameObject, in order to look correctly on the player
				_lookRot *= Quaternion.Euler(transform.localEulerAngles.x, 90f, 0);
				//apply it timed by its speed.
				m_rotula.rotation = Quaternion.Slerp(m_rotula.transform.rotation, _lookRot, Mathf.Clamp01(m_followPlayerSpeed * Time.deltaTime));
				//Prevent to cross the zero 
				Vector3 _targetEuler = ConvertToPositiveEuler(m_rotula.localEulerAngles);
				// Only the Y rotation is kept on the rotula and only the Z rotation on the body,
				// so each part turns around a single axis.
				m_rotula.localEulerAngles = new Vector3(0f, _targetEuler.y, 0f);
			}
		}

		//To allow or not the rotation on the Y axis
		if(m_followY)
		{
			//Get the direction between the player and the body
			Vector3 _dir = m_playerMesh.transform.position - m_body.transform.position;
			float _dist = _dir.magnitude;
			
			//Don't cross this size
			if(_dist > 0.001f)
			{
				//Calculate the rotation
				Quaternion _lookRot = Quaternion.LookRotation(_dir, Vector3.up);
				//Apply the correctives rotations
				_lookRot *= Quaternion.Euler(transform.localEulerAngles.x, 90f, 0);
				//Appky the slerp
				m_body.rotation = Quaternion.Slerp(m_body.transform.rotation, _lookRot,  Mathf.Clamp01(m_followPlayerSpeed * Time.deltaTime));
				//Clamp it between 0 and 360
				Vector3 _targetEuler = ConvertToPositiveEuler(m_body.localEulerAngles);
				m_body.localEulerAngles = new Vector3(0f, 0f, _targetEuler.z);
			}
		}
	}

	//Update the weapon stuff
	public void ShootUpdate ()
	{
		//Execute only if the camera is equipped with a laser gun
		if(m_laserEquipped)
		{
			//if it's waiting, it switch to the charging state
			if(m_currentWeaponState == WeaponState.WAITING)
				SetWeaponsState(WeaponState.CHARGING);
			
			//The switch for the update
			switch(m_currentWeaponState)
			{
			case WeaponState.CHARGING:
				WeaponseChargingUpdate();
				break;
			case WeaponState.COOLDOWN:
				CoolDownWeaponsUpdate();
				break;
			case WeaponState.WAITING:
				 WaitingWeaponsUpdate();
				break;
			case WeaponState.SHOOTING:
				ShootNow();
				break;
			}
		}
	}

	//Creates the laser particle object, heading to the player
	public void ShootNow()
	{
		//Play the appropriate sound 
		PlaySound(GetRandomShootSound() , false , true , false);

		//rotare the projectile's origin toward the player
		m_projectileOrigin.LookAt(Controls.Instance.GetShootTargetPosition());
		//instantiate the projectile prefab
		m_currentProjectile = Instantiate(m_cameraProjectilePrefab as GameObject); 
		//Set the parent
		m_currentProjectile.transform.parent = m_projectileOrigin.transform;
		//Call the init function of the prefab
		m_currentProjectile.GetComponent<CameraLaserProjectile>().Init(m_shootProjectileSpeed , m_shootDamage);
		//get into the cooldown state
		SetWeaponsState(WeaponState.COOLDOWN);
	}

	//Returns a random shooting sound
	AudioClip GetRandomShootSound ()
	{
		// This throws if m_shootSounds is empty, because Random.Range with integers excludes the
		// upper bound.
		return m_shootSounds[Random.Range(0 , m_shootSounds.Length)];
	}

	//Sets the state of the weapon's system
	public void SetWeaponsState (WeaponState newWeaponsState)
	{
		// oke onto switch the weapons state
		switch(newWeaponsState)
		{
		case WeaponState.WAITING:
			OnWaitingWeaponsEnter();
			break;
		case WeaponState.CHARGING:
			OnChargingWeaponEnter();
			break;
		case WeaponState.COOLDOWN:
			OnCoolDownEnter();
			break;
		}

		//assign the new state
		m_currentWeaponState = newWeaponsState;
	}

	//Call this when entering the waiting state
	public void OnWaitingWeaponsEnter ()
	{
	} 

	//call this when charging
	public void OnChargingWeaponEnter ()
	{
		m_chargeValue = 0f;
		PlaySound(m_chargeWeaponSound , false , true , false);
	}


	//call this when cooling down
	public void OnCoolDownEnter ()
	{
		m_cooldownValue = 0f;
	}

	//Weapon update in charging state
	public void WeaponseChargingUpdate ()
	{
		// The charge only builds while the player is alive, so a dead player is never shot.
		if(Controls.Instance.GetAlive())
			m_chargeValue += Time.deltaTime;

		//go to shoot when done
		if(m_chargeValue >= m_chargeTime)
			SetWeaponsState(WeaponState.SHOOTING);
	}

	//weapon update in cooldown state
	public void CoolDownWeaponsUpdate ()
	{
		m_cooldownValue += Time.deltaTime;

		//go to weapon when done
		if(m_cooldownValue >= m_cooldown)
			SetWeaponsState(WeaponState.WAITING);
	}

	//update in waiting weapon state (doesnt do anything)
	public void WaitingWeaponsUpdate ()
	{

	}

	//trigger the stun state when shot by a laser (or another object that sends the LaserHit message
	public void LaserHit ()
	{
		//Only if not already disabled
		if(m_currentBehavior != CameraBahavior.DISABLED)
			SetBehavior(CameraBahavior.STUNNED);
	}

	//Just a little thing to display
	public void ShowStunEffects ()
	{
	}

	//In order to remove the stun effect when switching from stun behaviour
	public void RemoveStunEffects ()
	{
	}

	//Toggle the shield
	public void ToggleShield ()
	{
		if(GetShieldState())
			DisableShield();
		else
			EnableShield();
	}

	//Enabling shield, tweening the shield object as well.
	public void EnableShield ()
	{
		//Only if the camera isn't disabled ! (a disabled camera wouldnt have its collider switched on , and the shield doesn't look like good too)
		if(m_currentBehavior != CameraBahavior.DISABLED)
		{
			//Stopping the coroutines if they are running
			if(m_enableShieldRoutine != null)
				StopCoroutine(m_enableShieldRoutine);
			
			if(m_disableShieldRoutine != null)
				StopCoroutine(m_disableShieldRoutine);

			//start
			m_enableShieldRoutine = EnableShieldRoutine();
			StartCoroutine(m_enableShieldRoutine);
			
			m_shieldState = true;
		}
	}

	//Coroutine that deal with enabling shield
	IEnumerator EnableShieldRoutine ()
	{
		PlaySound(m_enableCameraSound);

		//To allow the camera walls go through, the hitCollider (box collider corresponding to the camera body mesh) must be deactivated.
		m_hitCollider.enabled = false;

		//Set the shield active
		m_shieldObject.SetActive(true);

		//Enable the collider
		m_shieldCollider.enabled = true;

		//Enable the shield lights
		m_shieldLight1.enabled = true;
		m_shieldLight2.enabled = true;

		//scale the shield toward to 0.01
		m_shieldObject.transform.localScale = Vector3.one * 0.01f;
		//tween its scale to one said tween
		TweenScale.Begin(m_shieldObject , 0.3f , Vector3.one);

		//wait for the tween to be done
		yield return new WaitForSeconds(0.2f);


	}

	//Disable Shield coroutine
	IEnumerator DisableShieldRoutine ()
	{
		PlaySound(m_disableCameraSound);

		//tween scale the shield to 0.01
		TweenScale.Begin(m_shieldObject , 0.3f , Vector3.one * 0.01f);

		//wait for the tween to be done
		yield return new WaitForSeconds(0.3f);

		//reactivate the hitcollider
		m_hitCollider.enabled = true;

		//set the shield gameObject inactive
		m_shieldObject.SetActive(false);

		//disable the collider
		m_shieldCollider.enabled = false;

		//disable the shield light
		m_shieldLight1.enabled = false;
		m_shieldLight2.enabled = false;
	}

	//disables the shield + stopping the coroutines if they are already running
	public void DisableShield ()
	{
		//annoying code
		if(m_disableShieldRoutine != null)
			StopCoroutine(m_disableShieldRoutine);

		if(m_enableShieldRoutine != null)
			StopCoroutine(m_enableShieldRoutine);
	
		// This always runs the full disable tween and its sound, even when the shield is already
		// down, as it is on the call from OnEnable.
		m_disableShieldRoutine = DisableShieldRoutine();
		StartCoroutine(m_disableShieldRoutine);
		
		m_shieldState = false;


	}

	//Unity's loop. Mostly for switching state machine update
	void Update ()
	{
		if(m_currentBehaviorUpdate != null)
			m_currentBehaviorUpdate();
		
		if(m_currentStateUpdate != null)
			m_currentStateUpdate();
	}

    //Will set the new behaviour of the camera.
    public void SetBehavior(CameraBahavior _newBehavior , bool _force = false)
    {
		//Execute only if the behavior is different or it's forced
        if(_newBehavior != m_currentBehavior || _force)
        {
			//execute the exit function, if any (the previous one's)
			if(m_currentBehaviorExit != null)
				m_currentBehaviorExit();

			//set the previous behaviour to what was before
			m_previousBehavior = m_currentBehavior;

			//the switch corresponding to the new behaviours. The enter functions, the update one and the exit one are assigned. 
            switch(_newBehavior)
            {
                case CameraBahavior.PATROL:
                    m_currentBehaviorEnter = OnPatrolEnter;
                    m_currentBehaviorUpdate = PatrolUpdate;
                    m_currentBehaviorExit = OnPatrolExit;
                    break;
                case CameraBahavior.WARNING:
                    m_currentBehaviorEnter = OnWarningEnter;
                    m_currentBehaviorUpdate = WarningUpdate;
                    m_currentBehaviorExit = OnWarningExit;
                    break;
                case CameraBahavior.SPOTTED_PLAYER:
                    m_currentBehaviorEnter = OnSpottedPlayerEnter;
                    m_currentBehaviorUpdate = SpottedPlayerUpdate;
                    m_currentBehaviorExit = OnSpottedPlayerExit;
                    break;
                case CameraBahavior.POSSESSED: 
                    m_currentBehaviorEnter = OnPosssessedEnter;
                    m_currentBehaviorUpdate = PossessedUpdate;
                    m_currentBehaviorExit = OnPossessedExit;
                    break;
                case CameraBahavior.DISABLED:
                    m_currentBehaviorEnter = OnDisabledEnter;
                    m_currentBehaviorUpdate = DisabledUpdate;
                    m_currentBehaviorExit = OnDisabledExit;
                    break;
				case CameraBahavior.STUNNED:
                    m_currentBehaviorEnter = OnStunEnter;
                    m_currentBehaviorUpdate = StunUpdate;
                    m_currentBehaviorExit = OnStunExit;
                    break;
                default:
                    m_currentBehaviorUpdate = null;
                    break;
            }

			//store the behaviour
            m_currentBehavior = _newBehavior;

			//execute the new enter function, if any
            if(m_currentBehaviorEnter != null)
                m_currentBehaviorEnter();

			//update the materials, modifying the behaviour's materials
			UpdateMaterials();
        }
    }

	//Set state machine like the behaviour 
    public void SetState(CameraState _newState , bool _force = false)
    {
        if(_newState != m_currentState || _force)
        {
            if(m_currentStateExit != null)
                m_currentStateExit();

            m_previousState = m_currentState;

                switch(_newState)
                {
                case CameraState.WAITING:
                m_currentStateEnter = OnWaitEnter;
                m_currentStateUpdate = WaitUpdate;
                m_currentStateExit = OnWaitExit;
                break;
                case CameraState.MOVE_TO_POINT:
                m_currentStateEnter = OnMoveToPointEnter;
                m_currentStateUpdate = MoveToPointUpdate;
                m_currentStateExit = OnMoveToPointExit;
                break;
		        case CameraState.FOLLOW_PLAYER:
		        m_currentStateEnter = OnFollowPlayerEnter;
		        m_currentStateUpdate = FollowPlayerUpdate;
		        m_currentStateExit = OnFollowPlayerExit;
		        break;
                default:
                m_currentStateUpdate = null;
                break;
                }

            m_currentState = _newState;

            if(m_currentStateEnter != null)
                m_currentStateEnter();
        }
    }

	//On enter in patrol state, update the materials

    private void OnPatrolEnter ()
    {
		//Different cases can make the camera come back in a patrol state, but from a pervious state that would make its lights untoggle
		//(they toggle under certain conditions, according to the time and the shield). We check and fix this.
		if(m_previousBehavior == CameraBahavior.SPOTTED_PLAYER || m_previousBehavior == CameraBahavior.WARNING)
		{
			// send the message that the player is now cleared, the events do their thing
			if(m_mirrorEvents && m_onDetection != null)
				m_onDetection.Invoke();

			if(m_onCleared != null)
				m_onCleared.Invoke();

			// Sends a second Activate to the detection objects, which treat it as a toggle, but
			// only when they were turned on by this camera.
			if(m_mirrorActivateObjects && m_objectsAreActivated)
			{
				ActivateOnDetectionObjects();
				m_objectsAreActivated = false;
			}

			//send activation to every object that are supposed to do something when the camera is cleared
			ActivateOnClearedObjects();
			//semi auto doors opening
			OpenDoorsOnCleared();
			//set the usable features as usable
			SetUsableOnCleared();
			//set laser's interesctions to false
			DisableLasersOnCleared();

			//play the appropriate sound
			PlaySound(m_clearedSound);
		}

		//reset the viewing angle to the patrol one
	 	m_currentViewAngleIndex = m_currentPatrolAngleIndex;

		//Make sure the spotted timer is resetted
        m_currentSpottedTimer = 0f;

		//move and light color updates
        m_movementSpeed = m_patrolSpeed;
        SetLightColor(m_patrolColor);

		//chage the angle array
        m_viewAnglesToUse = m_patrolAngles;

		//Get to the previous state, if any.
		if(m_previousState != CameraState.FOLLOW_PLAYER)
			SetState(m_previousState);


		//Disable the shield if the config is on shield on spotted or warning

		if(m_shieldOnWarning || m_shieldOnSpotted)
			if(m_shieldState)
				DisableShield();
    }

	//general patrol behaviour
    private void PatrolUpdate ()
    {
		//test if the player is in the view cone. It verifies the raycast and that the player is in the frustrum.
        if(CheckForPlayerPresence())
        {
			//update to spotted behavior after a delay
			//if the current spotted timer is inexistent, the player as been spotted.
            if(m_currentSpottedTimer <= 0f)
            {
				//set the spotlight and lights colors to an "alarm color"
                m_spotlight.intensity =  m_spotlightDefaultIntensity * m_spottingIntensityMultiplier;
                SetLightColor(m_spottingColor);

				//play the sound
				PlaySound(m_spottingSound);
            }

			//increment the current spotted timer
            m_currentSpottedTimer += Time.deltaTime;

			//if the delay is over, change the behaviour to spotted player
            if(m_currentSpottedTimer >= m_spotDelay)
            {
                SetBehavior(CameraBahavior.SPOTTED_PLAYER);
            }

        }
        else // if no detection, go back to patrol
        {
			//disable the spotted timer
            m_currentSpottedTimer = 0f;

			// same behaviour as the warning one
            m_spotlight.intensity = m_spotlightDefaultIntensity;
            SetLightColor(m_patrolColor);
        }
    }

	//onexitinf from pertol
    private void OnPatrolExit ()
    {
        Debug.Log("Exit Patrol Behaviour");
    }

	//Enter in warning behaviour
    private void OnWarningEnter ()
    {
        Debug.Log("Enter Warning Behaviour");

		//set all thing related
        m_currentSpottedTimer = 0f;
		m_timeInWarningMode = 0f;

        m_currentWarningAngleIndex = 0;
        m_currentViewAngleIndex = m_currentWarningAngleIndex;

        m_movementSpeed = m_warningSpeed;
        m_viewAnglesToUse = m_warningAngles;
        
        SetLightColor(m_warningColor);
        m_spotlight.intensity =  m_spotlightDefaultIntensity * m_warningIntensityMultiplier;

		if(m_shieldOnWarning && m_shieldState == false)
			EnableShield();

    }


	//warning update
    private void WarningUpdate ()
    {
		//incremetn the timer that counts how long we spent in the warning state (the m_warningDuration = 10s)
		m_timeInWarningMode += Time.deltaTime;

		// if the player is spotted, swith to the spotted behaviour
        if(CheckForPlayerPresence())
            SetBehavior(CameraBahavior.SPOTTED_PLAYER);
        
    }

	//warning exit
    private void OnWarningExit ()
    {
        Debug.Log("Exit Warning Behaviour");

    }

	//spotted enter
    void OnSpottedPlayerEnter ()
    {
		//Show sypwer effect and stuff
		Debug.Log("SPOTTED PLAYER!");

		//activate bjects on spot if there is
		if(m_objectsAreActivated == false || m_mirrorActivateObjects == false)
		{
			if(m_onDetection != null)
				m_onDetection.Invoke();
			
			ActivateOnDetectionObjects();
			m_objectsAreActivated = true;
		}

		//alarm sound
		PlaySound(m_spottedAlarmLoop , true);

		//close the doors if there is
		CloseDoorsOnDetection();
		//Set objects that need to be unusable
		SetUnusableOnDetection();
		EnableLasersOnDetection();

		//Reset the timers related to the spotting
		m_currentSpottedTimer = 0f;
		m_currentLooseTimer = 0f;

		//Change the light state 
		if(m_followSpottedPlayer)
			SetState(CameraState.FOLLOW_PLAYER);
		else
		{
			m_spotlight.intensity = m_spotlightDefaultIntensity * m_spottedIntensityMultiplier;
			SetLightColor(m_spottedColor);
		}

		//Enable shield if this option is set to true.
		if(m_shieldOnSpotted && m_shieldState == false)
			EnableShield();
    }

	//update spot behaviour
    void SpottedPlayerUpdate ()
    {
		//if the player is not in the view cone
        if(!CheckForPlayerPresence())
        {
			//Same as patrol, set a "losing the player" color after the delay
            if(m_currentLooseTimer <= 0f)
            {
				//Set the lights and spotlight color to a "losing color"
                m_spotlight.intensity =  m_spotlightDefaultIntensity * m_loosingIntensityMultiplier;
                SetLightColor(m_loosingColor);
            }
			
			//increment the timer
            m_currentLooseTimer += Time.deltaTime;

			//Wait a bit. switch to warning or patrol behaviour.
            SetState(CameraState.WAITING);

            // With a loose delay of 0.1 s, the player has to stay out of sight for about six
            // frames at 60 fps before the camera gives up.
            if(m_currentLooseTimer >= m_looseDelay)
            {
				// Cameras without warning angles go straight back to patrol, because warning mode
				// has nothing to sweep through.
				if(m_warningAngles != null && m_warningAngles.Count > 0)
				{
					SetBehavior(CameraBahavior.WARNING);
					SetState(CameraState.MOVE_TO_POINT);
				}
				else
				{
					SetBehavior(CameraBahavior.PATROL);
					SetState(CameraState.MOVE_TO_POINT);
				}
            }
            
        }
        else
        {
			//detect the player again, reset the losing timer.
            m_currentLooseTimer = 0f;

			//follow the player if the behavior asks it
            if(m_followSpottedPlayer)
                SetState(CameraState.FOLLOW_PLAYER);
            else
            {
				//stay in spotted color if not
                m_spotlight.intensity = m_spotlightDefaultIntensity * m_spottedIntensityMultiplier;
                SetLightColor(m_spottedColor);
            }
            
        }
    }

	//SpottedPlayerExit
    void OnSpottedPlayerExit ()
    {
			//disable the shield if the config wants it (on warning, disable and activate it!)
			if(m_shieldOnWarning == false && m_shieldOnSpotted == true && m_shieldState == true)
				DisableShield();

    }

	//Taht's for a future addition of gameplay
    void OnPosssessedEnter ()
    {
        
    }

    void PossessedUpdate ()
    {
        
    }

    void OnPossessedExit ()
    {
        
    }

	//Disabled enter
    void OnDisabledEnter ()
    {
		//disable bool (but doenst change the state ! The camera is still here, is just cant be used)
		m_isEnabled = false;

		//make sure there is no more view angle uodate.
		SetState(CameraState.WAITING);


		//disable every component that makes the camera look active. Ideally we would keep the lasers on for a disabled point in the gameplay, but
		//since it's super dificoult to adjust the light trailing components (flare, mesh collider) lights and stuff, I'll leave this for an extension of development.
		DisableLights();

		//Stop the sound of the movement
		m_audioSource.Stop();

		//Play the disable sound
		PlaySound(m_disableCameraSound);
    }

    void DisabledUpdate ()
    {
        
    }

	//Disabled exit 
    void OnDisabledExit ()
    {
		//add the bool, enable back the lights, play the sound 
		m_isEnabled = true;
		EnableLights();
		PlaySound(m_enableCameraSound);

		//if the constant shield is set to true
		if(m_constantShield && m_shieldState == false)
			EnableShield();// renable back the shield 
    }

	//hen stun  and slowly incremtn the stun timer
    void OnStunEnter ()
    {
		//set a wait
		SetState(CameraState.WAITING);
		//show stun effects
		ShowStunEffects();

		//Turn off all the lights
		DisableLights();

		//play the sound
		PlaySound(m_disableCameraSound);
    }

	//in stun update , update the timer 
    void StunUpdate ()
    {
		m_stunTime += Time.deltaTime;

		//if over, switch back to behaviors. (warning/patrol)
		if(m_stunTime >= m_stunDuration)
		{
			// Coming back from a stun goes to warning only when there are warning angles to sweep.
			// Otherwise it falls back to patrol.
			if((m_warningAfterStun || m_previousBehavior == CameraBahavior.WARNING) && m_warningAngles != null && m_warningAngles.Count > 0)
				SetBehavior(CameraBahavior.WARNING);
			else
				SetBehavior(CameraBahavior.PATROL);
		}
    }

	//on stun exit, disable stun timer
    void OnStunExit ()
    {
		// The stun timer is reset on exit rather than on enter, so every stun lasts the full
		// duration.
		m_stunTime = 0f;
		RemoveStunEffects();

		//Turn the lights back
		EnableLights();
		PlaySound(m_enableCameraSound);
    }

	//enter follow pllayer
    void OnFollowPlayerEnter ()
    {
        m_spotlight.intensity = m_spotlightDefaultIntensity * m_spottedIntensityMultiplier;
        SetLightColor(m_spottedColor);
    }

	//in update, center the camera on the player and update the weapon state machine
    void FollowPlayerUpdate ()
    {
        CenterOnPlayer();
		ShootUpdate();
    }

	//exitm, nothian
    void OnFollowPlayerExit ()
    {
        
    }

	//on mov to point
    void OnMoveToPointEnter ()
    {
		//set the light to default (wtf ?)
        if(m_currentBehavior == CameraBahavior.PATROL)
            m_spotlight.intensity = m_spotlightDefaultIntensity;
		else if(m_currentBehavior == CameraBahavior.WARNING)
		{
			m_spotlight.intensity = m_spotlightDefaultIntensity *  m_warningIntensityMultiplier;
			PlaySound(m_warningAlarmLoop);
		}

		//update the actual view angle da fuk
        UpdateCurrentViewAngle();

		//comenneçe the lerp
        m_moveToPointLerpValue = 0;

		//playthe sounds
		PlaySound(m_movementStartSound , false , false , true);
    }

	//update m2p
    void MoveToPointUpdate ()
    {
        if(m_currentViewAngle != null)
        {
			//play the sounds if not playing yet
			if(m_movementAudioSource.isPlaying == false)
				PlaySound(m_movementLoopSound , true , false , true);

			//increment lerp value
            m_moveToPointLerpValue += m_movementSpeed * m_currentViewAngle.speedMultiplier * Time.deltaTime;

			//set the new rotation, based on a SmoothStep algo
            Vector3 _newEulerAngles = Vector3.Lerp(m_moveToPointEulerLerpStart , GetClosestVersion(m_currentViewAngle.eulerAngles , m_moveToPointEulerLerpStart) ,(Mathf.Clamp(m_moveToPointLerpValue , 0f , 1f) * Mathf.Clamp(m_moveToPointLerpValue , 0f , 1f)) * (3-2 * (Mathf.Clamp(m_moveToPointLerpValue , 0f , 1f))));

			//Decompose it. not cool yeah whatever it's open source
            SetCameraLocalEuler(_newEulerAngles);
			
			//Quit the state when the lerp is done
            if(m_moveToPointLerpValue >= 1)
            SetState(CameraState.WAITING);
        }
    }

	//rotate to aimms
    public void SetCameraLocalEuler (Vector3 _localEulerToApply)
    { 
        m_rotula.localEulerAngles = new Vector3(0f , _localEulerToApply.y , 0f);
        m_body.transform.localEulerAngles = new Vector3(0f, 0f , _localEulerToApply.z);
    }

	//on exit
    void OnMoveToPointExit ()
    {
		//plays the last sound 
		PlaySound(m_movementEndSound , false , false , true);
    }

	//false wait
    void OnWaitEnter ()
    {
        if(m_currentBehavior == CameraBahavior.PATROL)
            m_spotlight.intensity = m_spotlightDefaultIntensity;
    }

	//update wait
    void WaitUpdate ()
    {
		//quit the wait if the camera is moving
        if(m_currentBehavior != CameraBahavior.SPOTTED_PLAYER && m_currentBehavior != CameraBahavior.STUNNED && m_currentBehavior != CameraBahavior.DISABLED)
        {
			//get the specific wait time of the current view angle 
            float _waitHere = m_currentViewAngle.waitHere;
			//if the time is negative, it means the should never wait. THere is no new view angle. The ofther condition spares a camera with only one angle the wait, except in warning, where the wait's end checks the warning timeout.
            if(_waitHere > -1 && (m_viewAnglesToUse.Count > 1 || m_currentBehavior == CameraBahavior.WARNING))
            {
				//increment the timer waited
                m_waited += Time.deltaTime;

				//if over, go to the next viewAngle
                if(m_waited >= _waitHere )
                {
					if(m_currentBehavior == CameraBahavior.PATROL)
	                {
	                    m_currentPatrolAngleIndex ++;
	                    if(m_currentPatrolAngleIndex >= m_patrolAngles.Count)
	                        m_currentPatrolAngleIndex = 0;
	                    
	                    m_currentViewAngleIndex = m_currentPatrolAngleIndex;
	                }
	                else if(m_currentBehavior == CameraBahavior.WARNING)
	                {
	                    m_currentWarningAngleIndex ++;
	                    if(m_currentWarningAngleIndex >= m_warningAngles.Count)
	                    m_currentWarningAngleIndex = 0;
	                    
	                    m_currentViewAngleIndex = m_currentWarningAngleIndex;
	                }

                // The reset is placed before SetBehavior, because going back to patrol can itself
                // switch the state.
                m_waited = 0f;

				//go to patrol if the warning time if over
				if(m_currentBehavior == CameraBahavior.WARNING && m_timeInWarningMode >= m_warningDuration)
					SetBehavior(CameraBahavior.PATROL);

                SetState(CameraState.MOVE_TO_POINT);
                }
            }
        }
    }

	//false
    void OnWaitExit ()
    {

    }

	//the raycast thtat determines if there is a player in the camera's view cone or not. The casted ray must not be stopped by anation until it encounters the player collider.
    bool CheckForPlayerPresence()
    {
        //********First check with culling planes*********
        bool _found = false;

       
        //get the frustum planes of the second camera
        Plane[] _planes = GeometryUtility.CalculateFrustumPlanes(m_visionCamera);

        //Check visibility in plane of the mesh bounding box
        bool _visible = GeometryUtility.TestPlanesAABB(_planes , m_playerMesh.GetComponent<MeshRenderer>().bounds);

        //If visible, jump to the raycast part
        if(_visible)
        {
			//Measure the distance between the player and the cammera to determine that the camera can see the player from too far
            float _dist = Vector3.Distance(m_raycastOrigin.position , m_playerMesh.transform.position);

			//if too far, cancel
			if(_dist < m_maxViewDistance )
			{
	            // Three rays are tried: at the body, at the player's environment camera and at the
	            // feet. The player is found if any one of them is clear of the detection layer.
	            Ray _ray = new Ray(m_raycastOrigin.position , m_playerMesh.transform.position - m_raycastOrigin.position );

	            RaycastHit _hit;

	            //Will the camera be able to see a piece of the player without being stopped by an object ?
	            if(!Physics.Raycast(_ray , out _hit , _dist , m_detectionLayer))
	            {
	                _found = true;
	            }
				
				//Same for the CONTROLS
				if(_found == false)
				{
					_ray = new Ray(m_raycastOrigin.position , Controls.Instance.envCamera.transform.position - m_raycastOrigin.position);
					
					if(!Physics.Raycast(_ray , out _hit , _dist , m_detectionLayer))
					{
						_found = true;
					}

					//Same for the feet
					if(_found == false)
					{
						// The feet point is the mesh centre lowered by its local Y scale, which
						// assumes the mesh's half height matches its scale.
						_ray = new Ray(m_raycastOrigin.position , m_playerMesh.transform.position - new Vector3(0f , m_playerMesh.transform.localScale.y , 0f) - m_raycastOrigin.position);
						
						if(!Physics.Raycast(_ray , out _hit , _dist , m_detectionLayer))
						{
							_found = true;
						}
					}
				}

			}
        }
        
        
        return _found;


    }
	
	// 3 avtivations of object : when the camera is spotted, when it's cleared, when it's both of them
    void ActivateOnClearedObjects ()
    {
        if(m_activateOnCleared != null)
            {
                for(int i = 0 ; i < m_activateOnCleared.Length; i ++)
                {
                    if(m_activateOnCleared[i] != null)
                    m_activateOnCleared[i].SendMessage("Activate");
                }
            }
    }

    void ActivateOnDetectionObjects ()
    {
        if(m_activateOnDetection != null)
            {
                for(int i = 0 ; i < m_activateOnDetection.Length; i ++)
                {
                    if(m_activateOnDetection[i] != null )
                    m_activateOnDetection[i].SendMessage("Activate");
                }
            }
    }

    void CloseDoorsOnDetection ()
    {
        if(m_closedDoorsOnDetection != null)
            {
                for(int i = 0 ; i < m_closedDoorsOnDetection.Length; i ++)
                {
                    // Doors and lasers take "Activate" as a toggle, so each one is only sent the
                    // message when it is in the opposite state, which keeps them from flipping the
                    // wrong way.
                    if(m_closedDoorsOnDetection[i] != null && m_closedDoorsOnDetection[i].GetComponent<PorteScript>().open == true)
                    m_closedDoorsOnDetection[i].SendMessage("Activate");
                }
            }
    }

    void EnableLasersOnDetection ()
    {
        if(m_activeLasersOnDetection != null)
            {
                for(int i = 0 ; i < m_activeLasersOnDetection.Length; i ++)
                {
                    if(m_activeLasersOnDetection[i] != null && m_activeLasersOnDetection[i].GetComponent<Laser_H_Controller>().activated == false)
                    m_activeLasersOnDetection[i].SendMessage("Activate");
                }
            }
    }

    void DisableLasersOnCleared ()
    {
        if(m_inactiveLasersOnCleared != null)
            {
                for(int i = 0 ; i < m_inactiveLasersOnCleared.Length; i ++)
                {
                    if(m_inactiveLasersOnCleared[i] != null && m_inactiveLasersOnCleared[i].GetComponent<Laser_H_Controller>().activated == true)
                    m_inactiveLasersOnCleared[i].SendMessage("Activate");
                }
            }
    }

    void SetUnusableOnDetection ()
    {
        if(m_unusableOnDetection != null)
            {
                for(int i = 0 ; i < m_unusableOnDetection.Length; i ++)
                {
                    if(m_unusableOnDetection[i] != null )
                    m_unusableOnDetection[i].SendMessage("IsNowUnusable" , SendMessageOptions.DontRequireReceiver);
                }
            }
    }

    void SetUsableOnCleared ()
    {
        if(m_usableOnCleared != null)
            {
                for(int i = 0 ; i < m_usableOnCleared.Length; i ++)
                {
                    if(m_usableOnCleared[i] != null )
						{
						// The message is sent without requiring a receiver, so objects without
						// these handlers are skipped instead of raising an error.
						m_usableOnCleared[i].SendMessage("SetAcivatedToFalse" , SendMessageOptions.DontRequireReceiver);
                    	m_usableOnCleared[i].SendMessage("IsNowUsable" , SendMessageOptions.DontRequireReceiver);
						}
                }
            }
    }

    void OpenDoorsOnCleared ()
    {
        if(m_openDoorsOnCleared != null)
            {
                for(int i = 0 ; i < m_openDoorsOnCleared.Length; i ++)
                {
                    if(m_openDoorsOnCleared[i] != null && m_openDoorsOnCleared[i].GetComponent<PorteScript>().open == false)
                    m_openDoorsOnCleared[i].SendMessage("Activate");
                }
            }
    } 

	//easier to read
	public bool GetShieldState ()
	{
		return m_shieldState;
	}

	//converts the vecotr dangle given into a positive one
	public Vector3 ConvertToPositiveEuler (Vector3 _input)
	{
		Vector3 _returned = _input;

		float _x = _input.x;
		float _y = _input.y;
		float _z = _input.z;

		// Adds 360 once to each negative axis, so a value from -360 to 0 lands in 0 to 360.
		// Example: -30 becomes 330. Values at or below -360 stay negative.
		if(_x < 0)
			_x += 360;

		if(_y < 0)
			_y += 360;

		if(_z < 0)
			_z += 360;

		_returned = new Vector3(_x , _y , _z);

		return _returned;
	}

	//returns a the vector3  of a vector3 euler angle
	public Vector3 GetClosestVersion (Vector3 _input , Vector3 _comparedTo)
	{
		Vector3 _returned = _input;

		float _x = _input.x;
		float _y = _input.y;
		float _z = _input.z;

		float _invertedX = _x + 360;
		float _invertedY = _y + 360;
		float _invertedZ = _z + 360;

		// Picks, per axis, whichever of v or v+360 is nearer the reference, so the lerp takes the
		// short way round. Example: target y=10, start y=350 gives 370, a 20 degree move instead
		// of 340. Only +360 is tried, so a target above the start by more than 180 is left as is.
		_returned = new Vector3(Mathf.Abs(_invertedX - _comparedTo.x) < Mathf.Abs(_x - _comparedTo.x) ? _invertedX : _x , Mathf.Abs(_invertedY - _comparedTo.y) < Mathf.Abs(_y - _comparedTo.y) ? _invertedY : _y , Mathf.Abs(_invertedZ - _comparedTo.z) < Mathf.Abs(_z - _comparedTo.z) ? _invertedZ : _z);

		return _returned;
	}

	//plays the sound gieven with arguments, in general or for the specific audiosource for the movement or the waeapon
	public void PlaySound (AudioClip _clipToPlay , bool _loop = false , bool weapon = false , bool movement = false)
	{
		AudioSource _audioSource = m_audioSource;

		// The weapon source takes priority when both the weapon and movement flags are set.
		if(weapon)
			_audioSource = m_weaponAudioSource;
		else if(movement)
			_audioSource = m_movementAudioSource;

		if(_audioSource)
		{
			// A null clip stops the chosen source, so passing null is a way to silence it.
			if(_clipToPlay)
			{
				_audioSource.clip = _clipToPlay;
				_audioSource.Play();
				// The loop flag is set after Play is called, and it takes effect on the clip that
				// is already playing.
				_audioSource.loop = _loop;
			}
			else
				_audioSource.Stop();
		}
	}

	//disable/enable the camera
	public void DisableCamera ()
	{
		SetBehavior(CameraBahavior.DISABLED);
	}
	
	public void EnableCamera ()
	{
		SetBehavior(CameraBahavior.PATROL);
	}

	//set this GameObject to false
	public void DisableLights ()
	{
		// The halo is always turned off and on together with the lights, so its reference must be
		// set for stuns and disables to work.
		m_spotlight.gameObject.SetActive(false);
		m_secondaryLight.enabled = false;
		m_halo.SetActive(false);
	}

	//set it true
	public void EnableLights ()
	{
		m_spotlight.gameObject.SetActive(true);
		m_secondaryLight.enabled = true;
		m_halo.SetActive(true);
	}
	
	// ***************EDITOR SPECIFIC*************

	//replace the given angle by the current camera's angle
	public void ReplaceCurrentPatrolAngle (int i)
	{
		// Inserting the new angle and then removing the one after it replaces index i in place.
		// The name is the angle's 1-based position.
		m_patrolAngles.Insert(i , new ViewAngle(GetCurrentCameraLocalEuler() , (i+1).ToString() , 2f));
		m_patrolAngles.RemoveAt(i+1);
	}

	// replace both
	public void ReplaceCurrentWarningAngle (int i)
	{
		m_warningAngles.Insert(i , new ViewAngle(GetCurrentCameraLocalEuler() , (i+1).ToString() , 1f));
		m_warningAngles.RemoveAt(i+1);
	}

	public void AddCurrentPositionToPatrolPoints ()
	{
		// An existing empty list is also swapped for a new one, which has no effect on the count
		// used below.
		if(m_patrolAngles == null || m_patrolAngles.Count == 0)
			m_patrolAngles = new List<ViewAngle>();

		int _count = m_patrolAngles.Count;

		m_patrolAngles.Add(new ViewAngle(GetCurrentCameraLocalEuler() , (_count + 1).ToString() , 2f));
	}

	public void AddCurrentPositionToWarningPoints ()
	{
		if(m_warningAngles == null || m_warningAngles.Count == 0)
			m_warningAngles = new List<ViewAngle>();

		int _count = m_warningAngles.Count;
		
		m_warningAngles.Add(new ViewAngle(GetCurrentCameraLocalEuler() , (_count + 1).ToString() , 1f));
	}

	public void UpdateCurrentViewAngle ()
	{
		// Returns null when the list for the current behaviour is empty, and MoveToPointUpdate
		// then does nothing. An index beyond the list's count throws instead.
		m_currentViewAngle = GetViewAngle(m_currentBehavior , m_currentViewAngleIndex); 
		// The move starts from the current pose rather than the last target, so a move that was
		// cut off continues from where the camera actually stopped.
		m_moveToPointEulerLerpStart = GetCurrentCameraLocalEuler();
	}

	// **************USED IN THE RUNTIME****************
	public Vector3 GetCurrentCameraLocalEuler ()
	{
		return new Vector3(0f , m_rotula.transform.localEulerAngles.y , m_body.transform.localEulerAngles.z);
	}

	//set the lights considering the parameter as their new color
	public void SetLightColor (Color _newColor)
	{
		m_spotlight.color = _newColor;
		m_secondaryLight.color = _newColor;
		m_flare.color = _newColor;
	}

	[System.Serializable]
	public class ViewAngle
	{
		[HideInInspector]
		public string name = "Angle";
		public Vector3 eulerAngles = Vector3.zero; // euler angle
		public float waitHere = 2f; // time spent waiting after moving to this angle
		public float speedMultiplier = 1f; //speed multplier for the movement
		public float spotlightMultiplier = 1f; //spotlight intensity multplier (that's setin update)

		// constructor
		public ViewAngle (Vector3 _eulerAngles , string _name = "Angle", float _waitHere = -1f)
		{
			eulerAngles = _eulerAngles;
			name = _name;
			speedMultiplier = 1f;
			spotlightMultiplier = 1f;
			waitHere = _waitHere;
		}

		
	}

	// a function of the CameraControl to return a concern apec in an array of view angles
	public LaserCameraController.ViewAngle GetViewAngle (CameraBahavior _concernedBehavior , int _index)
	{
		if(_concernedBehavior == CameraBahavior.PATROL && m_patrolAngles != null && m_patrolAngles.Count > 0)
			return m_patrolAngles[_index];
		else if(_concernedBehavior == CameraBahavior.WARNING && m_warningAngles != null && m_warningAngles.Count > 0)
			return m_warningAngles[_index];
		
		return null;
	}
}
