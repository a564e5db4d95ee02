/*
 * Runs the player's first-person taser: each LateUpdate turns input into aim requests, casts the
 * aiming laser from the muzzle and opens the switch screen when the beam rests on a usable switch.
 * Aiming changes go through SetAimingTazer, which schedules ShowLaserNow and drives the Animator.
 * Shoot spends ammo, plays the lightning and stores a raycast hit that CheckActivation reads 0.2
 * seconds later. The screen, laser style and mesh material change together through ShowGunScreen
 * and SetInteractionLaser, and showScreen and interactionLaserState stop repeated calls from
 * replaying them. OnGUI draws the laser dot from the screen point and size factor that LateUpdate
 * sets.
 */
using UnityEngine;

public class GunController : MonoBehaviour {

	private GameObject mesh;
	private GameObject origin;
	private GameObject destination;
	public GameObject screenObj;

	public Material props1;
	public Material props2;

	public LayerMask shootLayer;

	private Ray ray;

	public GameObject impact;

	private bool m_tutorialMode = false;

	/// <summary>
	/// Awake, Start and AddAmmo all set this back to 6; only SetAmmos changes it.
	/// </summary>
	private float maxAmmo = 6f;
	/// <summary>
	/// With a controller, FingerHit fires only while this is true; LateUpdate sets it back on any
	/// frame Shoot was not pressed.
	/// </summary>
	private bool triggerReleased = true;

	private LineRenderer laser;
	private Controls controlScript;

	public AudioClip[] shootSounds;
	public AudioClip emptySound;
	public AudioClip hideScreenSound;
	public AudioClip showScreenSound;

	private GUIController guiController;

	private RaycastHit impactRaycastHit;

	/// <summary>
	/// Kept as a float so currentAmmo/maxAmmo gives the slider fraction directly, e.g. 3/6 = 0.5.
	/// </summary>
	private float currentAmmo;
	private GameObject ammoIndicatorHolder;
	private UISlider ammoIndicatorSlider;

	private Vector3 laserPoint;

	public bool showLaserPoint;
	public Texture laserPointTexture;

	private GameObject envCam;

	private bool showScreen = false;
	public GameObject tazerScreen;
	private UILabel tazerScreenText;
	private UISprite tazerScreenIcon;

	public enum InteractionType {
		None,
		Switch,
		GroundSwitch,
		Keypad
	}

	/// <summary>
	/// Last style applied by SetInteractionLaser, so width and colors are rewritten only when the
	/// state changes.
	/// </summary>
	private bool interactionLaserState = false;

	private Color laserPointColor;

	private Camera gunCamera;

	private bool m_isAiming = false;
	private bool m_aimRequested = false;

	public GameObject lightningMesh;
	public Animator animator;

	private float m_laserPointSizeFactor = 1f;
	/// <summary>
	/// Distance at which the dot factor would reach zero; LateUpdate clamps it at 0.3, which the
	/// default of 200 reaches at 140 units.
	/// </summary>
	public float m_laserPointReference = 200f;

	private Light m_dynamicLight;

	void Awake() {
		maxAmmo = 6f;
		m_tutorialMode = false;
		m_dynamicLight = transform.FindChild("Mesh/GunDynamicLight").GetComponent<Light>();
		if (m_dynamicLight != null) {
			m_dynamicLight.enabled = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		showScreen = false;

		m_isAiming = false;
		m_aimRequested = false;

		laserPointColor = new Color(0.6f, 0.9f, 1, 0.6f);

		ShowGunScreen(false);
		
		mesh = transform.FindChild("Mesh").gameObject;
		origin = mesh.transform.FindChild("Origin").gameObject;
		destination = transform.FindChild("Destination").gameObject;
		laser = mesh.transform.FindChild("Origin").GetComponent<LineRenderer>();
		controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
		laser.SetPosition(0, new Vector3(0, 0, 0));
		
		// The GUI controller is optional here; FingerHit checks it before reading the screen layer.
		if(GameObject.Find("System") != null)
		{
			guiController = GameObject.Find("System").transform.FindChild("GUI").GetComponent<GUIController>();
		}
		
		envCam = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").FindChild("PlayerCamera").FindChild("EnvCam").gameObject;
		
		ammoIndicatorHolder = transform.FindChild("Mesh").FindChild("Ammo").gameObject;
		ammoIndicatorSlider = ammoIndicatorHolder.transform.FindChild("Bar").GetComponent<UISlider>();
		tazerScreen = mesh.transform.FindChild("polySurface6").gameObject;
		tazerScreenText = tazerScreen.transform.FindChild("Screen/Text/Label").GetComponent<UILabel>();
		tazerScreenIcon = tazerScreen.transform.FindChild("Screen/Icon/Sprite").GetComponent<UISprite>();
		laserPoint = Vector3.zero;

		lightningMesh = mesh.transform.Find("Lightning/Plane").gameObject;
		screenObj = mesh.transform.FindChild("polySurface6/Screen").gameObject;
		screenObj.SetActive(false);
		
		// The gun is drawn by its parent's Camera; HideTaser turns this camera on and off.
		gunCamera = transform.parent.GetComponent<Camera>();
		
		if(currentAmmo > 0) {}
		else
		{
			showLaserPoint = false;
		}
		
		maxAmmo = 6f;
		ammoIndicatorSlider.value = currentAmmo/maxAmmo;
	}

	void OnEnable() {
		ammoIndicatorHolder = transform.FindChild("Mesh").FindChild("Ammo").gameObject;
		ammoIndicatorSlider = ammoIndicatorHolder.transform.FindChild("Bar").GetComponent<UISlider>();
		// Re-fetching and refreshing here keeps the bar right when ammo changed while the object
		// was disabled.
		ammoIndicatorSlider.value = currentAmmo/maxAmmo;
	}

	public void HideTaser(bool state) {
		gunCamera.enabled = !state;
	}

	void LateUpdate() {
		// Si PAD maximisée et Laser/Laser verrouillé, détection avec le raycast
		if(controlScript.GetGunStatus() && animator != null && !controlScript.inKinematic && !controlScript.GetCameraTransitionState())
		{
			if(laser.enabled)
			{
				// The beam aims along the gun camera's forward axis from the muzzle origin, up to
				// 1000 units on shootLayer.
				ray.direction = transform.parent.GetComponent<Camera>().transform.forward;
				ray.origin = origin.transform.position;

				laser.SetPosition(0, origin.transform.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, 1000f, shootLayer) && laser.enabled)
				{
					laser.SetPosition(1, hit.point);
					showLaserPoint = true;
					laserPoint = envCam.GetComponent<Camera>().WorldToScreenPoint(hit.point);
					// Shrinks the dot with distance, e.g. a hit at 50 gives (200-50)/200 = 0.75,
					// while 180 gives 0.1, clamped to 0.3.
					m_laserPointSizeFactor = (m_laserPointReference - hit.distance) / m_laserPointReference;
					m_laserPointSizeFactor = Mathf.Abs(Mathf.Clamp(m_laserPointSizeFactor, 0.3f, 1f));
					// The screen opens only for a tagged switch whose controller can be used and
					// does not ignore the laser; a Button_Keypad hit leaves the screen as it was,
					// any other hit hides it.
					if(hit.collider.tag == "Interrupteur" && hit.collider.GetComponent<InterrupteurController>() != null && hit.collider.GetComponent<InterrupteurController>().canBeUsed && !hit.collider.GetComponent<InterrupteurController>().ignoreLaser) {
						if(hit.collider.name != "Button_Keypad") {
							ShowGunScreen(true);
							SetGunScreenText(InteractionType.Switch);
						}
					} else {
						ShowGunScreen(false);
					}
				}
				else
				{
					// On a miss the beam ends at the fixed Destination child, and the dot and
					// screen are hidden.
					laser.SetPosition(1, destination.transform.position);
					showLaserPoint = false;
					ShowGunScreen(false);
				}
			}
		}
		// Sinon, désactiver le laser
		else
		{
			showLaserPoint = false;
		}

		// Controller or desktop input only; on mobile without a controller this block is skipped
		// and triggerReleased is not reset here.
		if((MenuController.controllerConnected || !Application.isMobilePlatform))	{
			if(InControlSingleton.playerActions.Shoot.WasPressed && !controlScript.inKinematic && controlScript.canControl) {
				if(m_isAiming) {
					FingerHit();
				}
			}
			else
			triggerReleased = true;
		}

		if(InControlSingleton.playerActions.Aim.IsPressed && !controlScript.inKinematic && !controlScript.GetCameraTransitionState() && !controlScript.GetInMiniGame() && controlScript.canControl && !controlScript.GetPlayerBlocState()) {
			m_aimRequested = true;
		}
		else {
			m_aimRequested = false;
		}

		// On touch devices without a controller, aiming is requested whenever the player can act,
		// so the taser stays raised.
		if(Application.isMobilePlatform && !MenuController.controllerConnected && !controlScript.inKinematic && !controlScript.GetCameraTransitionState() && !controlScript.GetInMiniGame() && controlScript.canControl && !controlScript.GetPlayerBlocState()) { // ONLY FOR PADS
			m_aimRequested = true;
		}

		// SetAimingTazer runs only on a change, so the delayed laser show is not rescheduled every
		// frame.
		if(m_isAiming == false) {
			if(m_aimRequested) {
				SetAimingTazer(true);
			}
		}
		else {
			if(!m_aimRequested) {
				SetAimingTazer(false);
			}
		}
	}

	public bool IsAiming() {
		return m_isAiming;
	}

	public void SetAimingTazer(bool _newAimState) {
		m_isAiming = _newAimState;

		// Covers calls that arrive before Start has found the mesh and Controls.
		if(mesh == null) {
			mesh = transform.FindChild("Mesh").gameObject;
			controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
		}

		if(_newAimState) {
			if(GetCurrentAmmo() > 0) {
				// The laser appears 0.2 seconds after aiming starts, and only if there is ammo;
				// lowering the aim cancels this.
				Invoke("ShowLaserNow", 0.2f);
			}
			animator.SetBool("Aiming", true);
		}
		else {
			if(showScreen) {
				ShowGunScreen(false);
			}
			// Both the local and the Controls-side delayed laser shows are cancelled, so a pending
			// one cannot bring the laser back after aiming ends.
			CancelInvoke("ShowLaserNow");
			controlScript.HideLaser();
			animator.SetBool("Aiming", false);
			controlScript.CancelInvoke("ShowLaser");
			if(!Application.isMobilePlatform) {
				if(m_dynamicLight != null) {
					m_dynamicLight.enabled = false;
				}
			}
		}
		m_aimRequested = false;
	}

	private void ShowLaserNow() {
		controlScript.ShowLaser();
		if(!Application.isMobilePlatform) {
			if(m_dynamicLight != null) {
				m_dynamicLight.enabled = true;
			}
		}
	}

	public void SetGunScreenText(InteractionType type) {
		// Keys come from the enum name, e.g. Switch gives Switch_InteractionType for the text and
		// Switch_InteractionIcon for the sprite.
		tazerScreenText.text = Localization.Get(type.ToString()+"_InteractionType");
		tazerScreenIcon.spriteName = type.ToString()+"_InteractionIcon";
	}

	public void ShowGunScreen(bool newScreeState) {
		// The screen opens only while aiming; any other call hides it.
		if(newScreeState && IsAiming()) {
			if(!showScreen)
			{
				// Cancels a deactivation left from a recent hide, so the screen is not switched
				// off right after reopening.
				CancelInvoke("DeactivateScreenObj");

				tazerScreen.GetComponent<Animation>()["ShowScreen"].speed = 1;

				screenObj.SetActive(true);
				// If the clip is still running, e.g. mid-close, setting speed to 1 reverses it
				// from where it is instead of restarting it.
				if(!tazerScreen.GetComponent<Animation>().IsPlaying("ShowScreen")) {
					tazerScreen.GetComponent<Animation>()["ShowScreen"].time = 0;
					tazerScreen.GetComponent<Animation>().Play("ShowScreen");
				}
				mesh.GetComponent<Renderer>().material = props2;
				this.GetComponent<AudioSource>().clip = showScreenSound;
				this.GetComponent<AudioSource>().Play();
				showScreen = true;

				SetInteractionLaser(true);
			}
		} else {
			if(showScreen) {
				// Closing plays the same clip backwards, starting from its end when it is idle.
				tazerScreen.GetComponent<Animation>()["ShowScreen"].speed = -1;
				if(!tazerScreen.GetComponent<Animation>().IsPlaying("ShowScreen")) {
					tazerScreen.GetComponent<Animation>()["ShowScreen"].time = (tazerScreen.GetComponent<Animation>()["ShowScreen"].length);
					tazerScreen.GetComponent<Animation>().Play("ShowScreen");
				}
				mesh.GetComponent<Renderer>().material = props1;
				// The screen object is switched off only after a full clip length, so the closing
				// animation can finish.
				Invoke("DeactivateScreenObj", tazerScreen.GetComponent<Animation>()["ShowScreen"].length);
				this.GetComponent<AudioSource>().clip = hideScreenSound;
				this.GetComponent<AudioSource>().Play();
				showScreen = false;

				SetInteractionLaser(false);
			}
		}
	}
	
	public void DeactivateScreenObj() {
		screenObj.SetActive(false);
	}

	public void SetInteractionLaser(bool newInteractionLaserState) {
		if(newInteractionLaserState) {
			if(!interactionLaserState) {
				// Interaction style is a wider green beam and dot; the else branch restores the
				// thinner blue default that Start also uses.
				laser.SetWidth(0.025f, 0.06f);
				laser.SetColors(new Color(0.3f, 1f, 0.6f, 1), new Color(0.3f, 1, 0.6f, 0.75f));
				laserPointColor = new Color(0.3f, 1, 0.6f, 8);
			}
		} else {
			if(interactionLaserState) {
				laser.SetWidth(0.025f, 0.015f);
				laser.SetColors(new Color(0.6f, 0.9f, 1, 0.65f), new Color(0.6f, 0.9f, 1, 0.5f));
				laserPointColor = new Color(0.6f, 0.9f, 1, 0.6f);
			}
		}

		interactionLaserState = newInteractionLaserState;
	}
	
	public void PlayerIsWalking(bool _state, float _speed = 0) {
		if(this.gameObject != null && animator != null && animator.isInitialized) {
			if(animator.GetBool("Walking") != _state) {
				animator.SetBool("Walking", _state);
			}
			// Speed maps to 0..1 with factor 0.14, e.g. 5 gives 0.7, and anything above about 7.14
			// gives 1.
			animator.SetFloat("Speed", Mathf.Clamp01(_speed*0.14f));
		}
	}

	public void FingerHit() {
		// A shot is ignored while the Animator's base layer is in the Shoot state.
		if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot")) {
			if(triggerReleased || !MenuController.controllerConnected) {
				Shoot();
				if(guiController != null && guiController.GetActiveScreenLayer() == "Gun") {
					// If the gun tutorial layer is showing, the shot dismisses it 0.2 seconds
					// later.
					Invoke("RemoveGunTutorial", 0.2f);
				}
				triggerReleased = false;
			}
		}
	}

	void RemoveGunTutorial() {
		controlScript.RemoveTutorialNow("Gun");
	}
	
	public void Shoot() {
		// Fires with ammo left or in tutorial mode, and only while Controls reports the laser on;
		// otherwise it falls through to the empty-ammo feedback.
		if(currentAmmo > 0 || m_tutorialMode) {
			if(Controls.Instance.LaserState())
			{
				// The laser comes back 0.3 seconds later only if this shot leaves ammo, e.g.
				// firing the last charge hides it for good.
				if(currentAmmo - 1 > 0 || m_tutorialMode) {
					controlScript.Invoke("ShowLaser", 0.3f);
				}

				controlScript.HideLaser();
				ShowGunScreen(false);

				lightningMesh.GetComponent<Renderer>().enabled = true;
				lightningMesh.GetComponent<Animation>().Play("Lightning");
				
				// Unlike the aiming laser, the shot ray uses the environment camera's forward
				// axis, and a hit on the Destination object counts as a miss.
				ray.direction = envCam.GetComponent<Camera>().transform.forward;
				ray.origin = origin.transform.position;
				
				RaycastHit hit;
				// A ray that misses clears the stored hit, so CheckActivation never acts on the
				// target of an earlier shot.
				if(Physics.Raycast(ray, out hit, 1000f, shootLayer) && hit.collider.gameObject != destination)
				{
					impactRaycastHit = hit;
				}
				else
				{
					impactRaycastHit = new RaycastHit();
				}
				
				// Activation waits 0.2 seconds and reads impactRaycastHit at that moment; the
				// lightning is cleared at 0.4 seconds.
				Invoke("CheckActivation", 0.2f);
				Invoke("StopLightning", 0.4f);
				this.GetComponent<AudioSource>().clip = GetRandomShootSound();
				this.GetComponent<AudioSource>().Play();

				if(!m_tutorialMode) {
					// Tutorial shots are free, so the single tutorial charge never runs out.
					currentAmmo--;
				}
				
				// E.g. going from 6 to 5 shots gives 5/6, about 0.83.
				ammoIndicatorSlider.value = (currentAmmo/maxAmmo);

				if(currentAmmo <= 0)
				{
					showLaserPoint = false;
				}

				if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot")) {
					animator.SetTrigger("Shoot");
				}
				return;
			}
		}
		// The empty sound and NoAmmo notification play only outside tutorial mode with no ammo; a
		// blocked shot with ammo left does nothing.
		if(!m_tutorialMode) {
			if(currentAmmo <= 0)
			{
				this.GetComponent<AudioSource>().clip = emptySound;
				this.GetComponent<AudioSource>().Play();
				InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.NoAmmo, InGameUIManager.NotificationColor.Red, 0f, 1.5f);
			}
		}
	}
	
	public void StopLightning() {
		lightningMesh.GetComponent<Animation>().Stop("Lightning");
		lightningMesh.GetComponent<Renderer>().enabled = false;
	}

	void CheckActivation() {
		if(impactRaycastHit.collider != null && impactRaycastHit.collider.gameObject != null)
		{
			if(impactRaycastHit.collider.gameObject.tag == "Interrupteur" && impactRaycastHit.collider.gameObject.name != "Button_Keypad")
			{
				// Switch targets other than Button_Keypad get LaserHit sent up their parent chain,
				// and no receiver is required.
				impactRaycastHit.collider.gameObject.SendMessageUpwards("LaserHit", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	AudioClip GetRandomShootSound() {
		// Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
		// picked.
		return shootSounds[Random.Range(0, shootSounds.Length)];
	}
	
	void DeleteImpactNow() {
	}

	public float GetCurrentAmmo() {
		return currentAmmo;
	}

	public float GetMaxAmmo() {
		return maxAmmo;
	}

	public void AddAmmo(int amount) {
		maxAmmo = 6f;
		// A negative count is raised to 0 before adding, then capped, e.g. 4 plus 5 gives 9,
		// stored as 6.
		if(currentAmmo < 0)
		{
			currentAmmo = 0;
		}
		currentAmmo += amount;
		if(currentAmmo >= maxAmmo)
		{
			currentAmmo = maxAmmo;
		}
		// The slider may not be fetched yet if ammo arrives before Start or OnEnable.
		if(ammoIndicatorSlider != null)
		{
			ammoIndicatorSlider.value = currentAmmo/maxAmmo;
		}
		// Picking up ammo while aiming brings the laser back at once.
		if(currentAmmo > 0 && IsAiming())
			{
				Controls.Instance.ShowLaser();
			}
		if(MenuController.DebugMode)
		{
			Debug.Log("Current Ammo: "+currentAmmo+" - Max Ammo: "+maxAmmo);
		}
	}

	public void SetAmmos(int newAmmo, int newAmmoMax) {
		// Neither clamps nor refreshes the slider; the bar catches up on the next Start, OnEnable,
		// shot or AddAmmo.
		currentAmmo = newAmmo;
		maxAmmo = newAmmoMax;
	}
	
	public void StartReception() {
		if(mesh != null) {
			Invoke("StopJumpAnim", 0.6f);
			controlScript.StopJetPackAnim();
		}
	}
	
	public void PlayerIsReceptioning(bool _state) {
		if(this.gameObject != null && animator != null && animator.isInitialized) {
			if(animator.GetBool("Receptioning") != _state) {
				animator.SetBool("Receptioning", _state);
			}
		}
	}
	
	public void PlayerIsJumping(bool _state) {
		if(this.gameObject != null && animator != null && animator.isInitialized) {
			if(animator.GetBool("Jumping") != _state) {
				animator.SetBool("Jumping", _state);
			}
		}
	}

		public void PlayerIsFalling(bool _state) {
		if(this.gameObject != null && animator != null && animator.isInitialized) {
			if(animator.GetBool("Jumping") != _state) {
				animator.SetBool("Jumping", _state);
			}
		}
	}
	
	public void IsUsingJetpack(bool _state) {
		if(this.gameObject != null && animator != null && animator.isInitialized) {
			if(animator.GetBool("Jetpack") != _state) {
				animator.SetBool("Jetpack", _state);
			}
		}
	}
	
	void StopJumpAnim() {
	}
	
	void OnGUI() {
		// The dot is drawn only with a raycast hit, no pause, an enabled laser and no mini-game.
		if(

		showLaserPoint && 
		!controlScript.GetPause() && 
		laser.enabled && 
		!controlScript.GetInMiniGame())
		{
			// Texture variable en fonction de la distance
			float size = Screen.width*.03f*m_laserPointSizeFactor;
			GUI.color = laserPointColor;
			// GUI y counts from the top, so the projected y is flipped; e.g. a width of 1920 with
			// factor 0.75 gives a 43.2 pixel square centered on the point.
			GUI.DrawTexture(new Rect(laserPoint.x - size*.5f, Screen.height - (laserPoint.y + size*.5f), size, size), laserPointTexture);
			GUI.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	void ShowAmmoObjectiveNow() {
		// Plays the FindEnergy dialog now and activates the FindAmmo objective 2.5 seconds later.
		Invoke("ShowObjectiveNow", 2.5f);
		string[] orders = {"FindEnergy"};
		controlScript.PlayDialog(orders, 0f, true, false);
	}

	public void ShowObjectiveNow() {
		guiController.ActivateObjective("FindAmmo");
	}

	public void SetTutorialMode(bool state) {
		// Leaving tutorial mode tears down the laser and screen, including pending laser shows.
		if(m_tutorialMode && !state) {
			controlScript.HideLaser();
			CancelInvoke("ShowLaserNow");
			controlScript.CancelInvoke("ShowLaser");
			ShowGunScreen(false);
		}
		m_tutorialMode = state;
		if(m_tutorialMode) {
			// Tutorial mode gives one charge, which Shoot never spends; leaving it empties the
			// gun.
			currentAmmo = 1f;
			ammoIndicatorSlider.value = currentAmmo/maxAmmo;
		} else {
			currentAmmo = 0;
			ammoIndicatorSlider.value = currentAmmo/maxAmmo;
		}
	}
}
