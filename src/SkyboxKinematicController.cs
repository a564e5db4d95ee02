/*
 * Moves the player to teleportTo's position and rotation, then shifts the Controls yaw by the same
 * turn and resets pitch.
 */
using UnityEngine;

public class SkyboxKinematicController : MonoBehaviour {
	public Transform teleportTo;

	public void TeleportPlayer() {
		GameObject player = GameObject.Find("Character/PlayerContainer/Player");
		float angleDifference = player.transform.eulerAngles.y - teleportTo.eulerAngles.y;
		player.transform.position = new Vector3(teleportTo.position.x, teleportTo.position.y, teleportTo.position.z);
		player.transform.rotation = teleportTo.rotation;
		// Subtracting the difference keeps the look yaw in step with the body, e.g. player at 90
		// and target at 30 gives 60, so yaw drops by 60.
		Controls.Instance.m_Yaw -= angleDifference;
		Controls.Instance.m_CurrentYaw = Controls.Instance.m_Yaw;
		Controls.Instance.m_Pitch = 0;
		Controls.Instance.m_CurrentPitch = Controls.Instance.m_Pitch;
	}
}
