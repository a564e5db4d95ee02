/*
 * When activated, moves the referenced block to a target position, unless the block is being held
 * or the switch has already been activated.
 */
using UnityEngine;

public class PlaceObjectOnEnter : MonoBehaviour {
	public GameObject m_object;
	public Transform m_targetPosition;

	public PorteScript m_doorCondition;
	public BlocSwitchScript m_switch;

	public void Activate() {
		if(m_object != null) {
			BlocScript blocScript = m_object.GetComponent<BlocScript>();
			if(blocScript != null && !blocScript.IsInHands()) {
				// m_switch must be assigned whenever m_object carries a BlocScript.
				if(!m_switch.m_hasBeenActivated) {
					blocScript.TeleportToPosition(m_targetPosition.position);
				}
			}
		}
	}
}
