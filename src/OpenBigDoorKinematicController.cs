/*
 * Moves the player onto a target transform, shifts the stored camera yaw by the resulting turn,
 * and levels the pitch.
 */
using UnityEngine;

public class OpenBigDoorKinematicController : MonoBehaviour
{
    public Transform teleportTo;
    public void TeleportPlayer()
    {
        GameObject player = GameObject.Find("Character/PlayerContainer/Player");
        // The yaw difference is measured before the rotation is overwritten. For example, yaws of
        // 90 and 30 give 60, which is then subtracted from m_Yaw.
        float deltaYaw = player.transform.eulerAngles.y - teleportTo.eulerAngles.y;

        player.transform.position = new Vector3(teleportTo.position.x, teleportTo.position.y, teleportTo.position.z);
        player.transform.rotation = teleportTo.rotation;

        Controls.Instance.m_Yaw -= deltaYaw;
        Controls.Instance.m_CurrentYaw = Controls.Instance.m_Yaw;

        Controls.Instance.m_Pitch = 0.0f;
        Controls.Instance.m_CurrentPitch = Controls.Instance.m_Pitch;
    }
}
