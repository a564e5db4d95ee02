/*
 * Runs a teleporter that moves the player to its Spawn child or loads a named level. Activate and
 * Deactivate switch isUsable, with sounds, a force-field animation and an FX camera, and use
 * Invoke to time showing and hiding the FX. EnterTeleporter calls TeleportNow only when the
 * teleporter is usable and not cooling down. TeleportNow can fade the screen first; MoveNow then
 * copies the selected axes and, when rotationY is set, the rotation, keeping the Controls yaw in
 * step.
 */
using UnityEngine;

public class TeleporterController : MonoBehaviour
{
	public bool useStaticTexture;
	public bool teleporteOnActivate;
	
	public GameObject character;
	
	private GameObject destination;
	private GUIController guiController;
	
	/// <summary>
	/// On/off state shown by the FX; EnterTeleporter works only while it is true.
	/// </summary>
	public bool isUsable = true;
	
	public bool fadeOut = true;
	
	/// <summary>
	/// Short cooldown: TeleportNow clears it and Reactivate sets it again 0.6 s later, which blocks
	/// repeated entries.
	/// </summary>
	private bool activated = true;
	
	public string levelToLoad = string.Empty;
	
	private GameObject fx;
	private Camera fxCamera;
	
	public AudioClip tpSound;
	public AudioClip onSound;
	public AudioClip offSound;
	
	/// <summary>
	/// Selects which destination coordinates MoveNow copies; an unselected axis keeps the
	/// character's current value.
	/// </summary>
	public bool x;
	public bool y;
	public bool z;
	
	public bool rotationY;
	
	void Awake ()
	{
		
	}
	
	/// <summary>
	/// Reference lookups run on every enable. This needs a child named Spawn and a System/GUI
	/// object with a GUIController; the FX child is optional.
	/// </summary>
	void OnEnable ()
	{
		fxCamera = GetComponentInChildren<Camera> ();
		
		if (fxCamera != null && !isUsable) {
			fxCamera.gameObject.SetActive(false);
		}
		
		character = GameObject.Find ("Character/PlayerContainer/Player");
		
		destination = transform.FindChild ("Spawn").gameObject;
		
		guiController = GameObject.Find ("System/GUI").GetComponent<GUIController>();
		
		if (transform.FindChild ("FX") != null) {
			fx = transform.FindChild ("FX").gameObject;
			
			if (!isUsable) {
				fx.SetActive(false);
			}
			
		}
		
	}
	
	public void EnterTeleporter ()
	{
		if (activated && isUsable) {
			TeleportNow ();
			Debug.Log("Teleporter Activated!");
		}
	}
	
	/// <summary>
	/// Works as a toggle. When off, it turns on with a sound and FX, and teleports at once if
	/// teleporteOnActivate is set. When already on, it behaves like Deactivate.
	/// </summary>
	public void Activate ()
	{
		if (!isUsable)
		{
			isUsable = true;
			
			GetComponent<AudioSource>().clip = onSound;
			GetComponent<AudioSource>().Play ();
			if (transform.FindChild ("FX") != null) {
				
				if (!useStaticTexture){
					if(fxCamera != null )
						fxCamera.gameObject.SetActive (true);
				}
				// Deactivate cancels this pending call if it comes first, and this cancels a pending
				// hide from a Deactivate just before.
				CancelInvoke ("DisableFXNow");
				Invoke ("ShowForceFieldNow", 0.1f);
			}
			
			if (teleporteOnActivate)
			{
				TeleportNow();
			}
		}
		else
		{
			Deactivate();
		}
	}
	
	public void ShowForceFieldNow()
	{
		fx = transform.FindChild ("FX").gameObject;
		fx.SetActive (true);
		// Plays the activation clip forward from the start; Deactivate plays the same clip
		// backward.
		fx.transform.Find ("ForceField").GetComponent<Animation>()["TeleporterActivation"].speed = 1;
		fx.transform.Find ("ForceField").GetComponent<Animation>()["TeleporterActivation"].time = 0;
		fx.transform.Find ("ForceField").GetComponent<Animation>().Play ("TeleporterActivation");
	}
	
	public void Deactivate ()
	{
		isUsable = false;
		CancelInvoke ("ShowForceFieldNow");
		if (transform.FindChild ("FX") != null) {
			
			fx = transform.FindChild ("FX").gameObject;
			if (fx.transform.Find ("ForceField") != null)
			{
				// Speed -1 with time set to the clip length plays the clip in reverse, and the FX
				// object is hidden 0.25 s later.
				fx.transform.Find ("ForceField").GetComponent<Animation>()["TeleporterActivation"].speed = -1;
				fx.transform.Find ("ForceField").GetComponent<Animation>()["TeleporterActivation"].time = fx.transform.Find ("ForceField").GetComponent<Animation>()["TeleporterActivation"].length;
				fx.transform.Find ("ForceField").GetComponent<Animation>().Play ("TeleporterActivation");				
				
				Invoke ("DisableFXNow", 0.25f);
			}
			
			
			if (fxCamera != null)
				fxCamera.gameObject.SetActive (false);
			
		}
		// The off sound plays even if the teleporter was already off.
		GetComponent<AudioSource>().clip = offSound;
		GetComponent<AudioSource>().Play ();
	}
	
	public void DisableFXNow ()
	{
		transform.FindChild ("FX").gameObject.SetActive (false);
	}
	
	public void TeleportNow ()
	{
		// With fadeOut, the screen fades out, and 0.4 s later FadeAndMove fades it back in and
		// moves the player. When a level is set, the music volume is reduced first.
		if (fadeOut)
		{
			guiController.StartScreenFadeOut (6f);
			
			if (levelToLoad != string.Empty) {
				Controls.Instance.ReduceMusicVolume (0f, 0f);
			}
						
			Invoke ("FadeAndMove", 0.4f);
		} else {
			MoveNow ();
		}
		
		// The active cube's ActivateTrigger is hidden during the 0.6 s cooldown and shown again by
		// Reactivate.
		if(ActivableController.activeCube != null)
		{
			ActivableController.activeCube.transform.FindChild ("ActivateTrigger").gameObject.SetActive (false);
		}

		GetComponent<AudioSource>().clip = tpSound;
		GetComponent<AudioSource>().Play ();
		activated = false;
		Invoke ("Reactivate", 0.6f);
		
	}
	
	void FadeAndMove ()
	{
		guiController.StartScreenFadeIn (6f);
		MoveNow ();
	}
	
	void MoveNow ()
	{
		if (levelToLoad == string.Empty)
		{
			
			// Yaw gap taken before rotating: a character at 90° and a spawn at 30° gives 60, so
			// with rotationY the m_Yaw value drops by 60.
			var angledif = character.transform.eulerAngles.y - destination.transform.eulerAngles.y;
			
			character.transform.position = new Vector3 (
				x ? destination.transform.position.x : character.transform.position.x,
				y ? destination.transform.position.y : character.transform.position.y,
				z ? destination.transform.position.z : character.transform.position.z
				);
			
			if (rotationY){
				character.transform.rotation = destination.transform.rotation;
				Controls.Instance.m_Yaw -= angledif;
				Controls.Instance.m_CurrentYaw = Controls.Instance.m_Yaw;
			}
			
		} else {
			
			// When a level is named, the current scene is unloaded, unused assets are released and
			// levelToLoad is loaded.
			Application.UnloadLevel (Application.loadedLevel);
			
			Resources.UnloadUnusedAssets();
			
			Application.LoadLevel (levelToLoad);
		}
	}
	
	public void Reactivate ()
	{
		activated = true;
		
		if(ActivableController.activeCube != null)
		{
			ActivableController.activeCube.transform.FindChild ("ActivateTrigger").gameObject.SetActive (true);
		}
	}
}
