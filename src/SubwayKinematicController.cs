/*
 * Runs the subway departure and its two outcomes on Invoke timers. WrongOrder and GoodOrder set
 * the flag that SubwayLeave reads once. When it is false, the train leaves and comes back, dialogs
 * play and RespawnCubes restores the puzzle. When it is true, the player is parked, a camera
 * sequence plays and TeleportPlayer moves them to the final point.
 */
using UnityEngine;

public class SubwayKinematicController : MonoBehaviour 
{
	public Animation subwayAnim;
	public GameObject cube1;
	public GameObject cube2;
	public GameObject failCube;
	public BlocSwitchScript staticBlocSwitch;
	public BlocSwitchScript movingBlocSwitch;
	public GameObject door;
	public GameObject player;
	public GameObject[] destroyOnSuccess;
	public BlocSwitchScript lastSwitchActivated;

	public AnimationClip subwayArriveClip;
	public AnimationClip subwayLeaveClip;

	/// <summary>
	/// Makes SubwayLeave run only once per departure; only RespawnCubes clears it, so after a
	/// successful departure it stays set.
	/// </summary>
	bool called;
	/// <summary>
	/// Starts true; WrongOrder and GoodOrder overwrite it, and the last call before SubwayLeave
	/// decides the outcome.
	/// </summary>
	bool correctOrder = true;

	public TeleporterController teleporter1;
	public TeleporterController teleporter2;

	public Transform playerTempPos;
	public GameObject subwayLeaveCamAnim;
	public GameObject missedTrainDialog;
	public GameObject trainBackDialog;
	public Transform playerFinalPos;
	public Transform playerEndPosTrap;

	public GameObject subwayInstant;
	public GameObject exterior;
    void Start () 
	{
	
	}

	public void WrongOrder()
	{
		Debug.Log ("Wrong order!");
		correctOrder = false;
	}

	public void GoodOrder()
	{
		Debug.Log ("Good order!");
		correctOrder = true;
	}

	public void SubwayLeave()
	{
		if(!called)
		{
			subwayInstant.SetActive (false);

			called = true;
			// Both cubes are frozen in place, kinematic and without gravity, while the train
			// leaves.
			cube1.GetComponent<Rigidbody>().useGravity = false;
			cube1.GetComponent<Rigidbody>().isKinematic = true;
			cube2.GetComponent<Rigidbody>().useGravity = false;
			cube2.GetComponent<Rigidbody>().isKinematic = true;

			// Hides the bloc resting on the static switch, then locks the switch until
			// RespawnCubes enables it again.
			if (staticBlocSwitch.currentDroppedBloc != null) {
				staticBlocSwitch.currentDroppedBloc.gameObject.SetActive (false);
			}
			staticBlocSwitch.SetCanBeUsed (false);

			staticBlocSwitch.ForceDeactivate ();

			// Stops whatever is playing and makes the "SubwayLeave" clip the default, so Play runs
			// it.
			subwayAnim.Stop ();
			subwayAnim.clip = subwayAnim.GetClip ("SubwayLeave");
			subwayAnim.Play();

			// Failure timeline, measured from this call: missed-train dialog at 2.5 s, train
			// returns at 8 s, return dialog at 12 s.
			if(!correctOrder)
			{
				Invoke ("SubwayComeBack", 8);
				Invoke("SubwayBackDialog", 12);
				Invoke("BadOrderDialog", 2.5f);
			}
			else
			{
			 	// Success path: the player waits at a holding point, the camera sequence starts 3
			 	// s later and schedules the teleport 11.8 s after that, 14.8 s in total.
			 	Controls.Instance.transform.position = playerTempPos.position;
				Invoke("SubwayCameraKinematic", 3);
			}
			// Runs on both paths: 2.5 s in, both teleporters are switched off and failCube is
			// shown.
			Invoke ("HideTP", 2.5f);
		}
	}

	void BadOrderDialog()
	{
		missedTrainDialog.SendMessage ("Activate", SendMessageOptions.DontRequireReceiver);
	}

	void SubwayBackDialog()
	{
		trainBackDialog.SendMessage ("Activate", SendMessageOptions.DontRequireReceiver);
	}

	void HideTP ()
	{
		teleporter1.Deactivate();
		teleporter2.Deactivate();
		failCube.SetActive(true);
	}

	public void SubwayCameraKinematic()
	{
		Debug.Log ("PlayerSubwayCamNOW");

		subwayLeaveCamAnim.SetActive (true);
		subwayLeaveCamAnim.GetComponent<KineScript>().PlayWithoutTP();
		Invoke ("TeleportPlayer", 11.8f);

		// A null array and null entries are skipped; every other listed object is destroyed.
		if(destroyOnSuccess != null && destroyOnSuccess.Length > 0)
		{
			for (int i = 0; i < destroyOnSuccess.Length; i++) {
				if(destroyOnSuccess[i] != null)
				{
					Destroy (destroyOnSuccess[i]);
				}
			}
		}
	}

	void TeleportPlayer()
	{
		exterior.SetActive (false);
		// Finds the player by hierarchy path. angledif is taken before rotating, for example 90°
		// minus 30° gives 60, and m_Yaw is then reduced by it so the control yaw follows the new
		// facing.
		var trueP = GameObject.Find ("Character/PlayerContainer/Player");
		var angledif = trueP.transform.eulerAngles.y - playerFinalPos.eulerAngles.y;
		trueP.transform.position = new Vector3(playerFinalPos.position.x, playerFinalPos.position.y, playerFinalPos.position.z);
		trueP.transform.rotation = playerFinalPos.rotation;

		// Current yaw and pitch are set equal to their targets, with pitch reset to 0.
		Controls.Instance.m_Yaw -= angledif;
		Controls.Instance.m_CurrentYaw = Controls.Instance.m_Yaw;
		Controls.Instance.m_Pitch = 0;
		Controls.Instance.m_CurrentPitch = Controls.Instance.m_Pitch;

		cube1.gameObject.SetActive (false);
		cube2.gameObject.SetActive (false);
		failCube.SetActive (false);
	}

	void SubwayComeBack()
	{
		Debug.Log ("Subway come back");
		subwayAnim.Stop ();
		subwayAnim.clip = subwayAnim.GetClip ("SubwayArrive");
		subwayAnim.Play();
		
		// RespawnCubes is scheduled 0.1 s after the arrive clip's length. Until then the cubes are
		// reset and kept hidden.
		Invoke ("RespawnCubes", subwayArriveClip.length + 0.1f);

		cube1.GetComponent<BlocScript>().RespawnCubeNow();
		cube2.GetComponent<BlocScript>().RespawnCubeNow();

		cube1.SetActive (false);
		cube2.SetActive (false);

		movingBlocSwitch.ForceDeactivate();
	}
	
	void RespawnCubes()
	{
		teleporter1.Activate();
		teleporter2.Activate();

		cube1.SetActive (true);
		cube2.SetActive (true);

		cube1.GetComponent<BlocScript>().RespawnCubeNow();
		cube2.GetComponent<BlocScript>().RespawnCubeNow();

		cube1.GetComponent<Rigidbody>().isKinematic = false;
		cube2.GetComponent<Rigidbody>().useGravity = true;
		cube2.GetComponent<Rigidbody>().isKinematic = false;
		
		
		called = false;
		staticBlocSwitch.SetCanBeUsed (true);

		failCube.GetComponent<BoxCollider> ().enabled = false;
		failCube.GetComponent<BoxCollider> ().enabled = true;
	}

	
	void TeleportPlayerAfterTrap()
	{
		Controls.Instance.transform.position = playerEndPosTrap.position;
		Controls.Instance.transform.rotation = playerEndPosTrap.rotation;
		
		Controls.Instance.m_InitialRotation = new Vector2(playerEndPosTrap.transform.rotation.eulerAngles.y, 0.0f);
		Controls.Instance.m_Yaw = 0;
		Controls.Instance.m_Pitch = 0;
	}
}
