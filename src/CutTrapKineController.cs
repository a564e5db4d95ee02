/*
 * Drives a trap sequence: it plays the trap door and blowtorch animations with a delayed sound,
 * and unlocks an achievement on start. Fifteen seconds after start it moves the player to an end
 * marker and syncs the look controller's yaw and pitch.
 */
using UnityEngine;
using Trollpants.CloudOnce;

public class CutTrapKineController : MonoBehaviour
{
	
    public Animation trapDoorAnim;
    public Animation blowTorchAnim;
    public Transform playerEndPosTrap;

    public void PlayTrapAnim()
    {
        trapDoorAnim.Play();
        blowTorchAnim.Play();

        // The sound starts 1.3 seconds after the animations, not together with them.
        Invoke("PlaySound", 1.3f);
    }

    public void PlaySound()
    {
        GetComponentInChildren<AudioSource>().Play();
    }

    public void Vibrate1()
    {
        Controls.Vibrate();
    }

    public void Vibrate2()
    {
        Controls.Vibrate();
    }

    void Start()
    {
        Invoke("TeleportPlayerAfterTrap", 15.0f);
        Achievements.useBlowTorch.Unlock();
    }
	
	
    void TeleportPlayerAfterTrap()
    {
        GameObject player = GameObject.Find("Character/PlayerContainer/Player");

        // Calculating delta between both rotations:
        float delta = player.transform.eulerAngles.y - playerEndPosTrap.eulerAngles.y;

        // Applying new position and rotation on Player object
        player.transform.position = new Vector3(playerEndPosTrap.position.x, playerEndPosTrap.position.y, playerEndPosTrap.position.z);
        player.transform.rotation = playerEndPosTrap.rotation;

        // Shifting the stored yaw by the rotation change stops the controller from snapping back;
        // e.g. player yaw 90 and marker yaw 30 give delta 60.
        Controls.Instance.m_Yaw -= delta;
        Controls.Instance.m_CurrentYaw = Controls.Instance.m_Yaw;
        Controls.Instance.m_Pitch = 0;
        Controls.Instance.m_CurrentPitch = Controls.Instance.m_Pitch;

    }
	
}
