/*
 * Enabling grants the blowtorch, unlocks its achievement and shows a blue notification 2.5 seconds
 * later.
 */
using UnityEngine;

public class BlowTorchCollectible : MonoBehaviour {
	
	void Start () {
	}
	
	void OnEnable() {
		Controls.Instance.HasBlowTorch(true);
		
		Trollpants.CloudOnce.Achievements.blowtorch.Unlock();
	
		Invoke("BlowTorchAcquiredText", 2.5f);
	}
	
	public void BlowTorchAcquiredText() {
		InGameUIManager.Instance.ShowNotification(InGameUIManager.NotificationType.BlowTorchAcquired, InGameUIManager.NotificationColor.Blue, 0f, 2f);
	}
}
