/*
 * Inspector data: a floor surface type and a default-override flag.
 */
using UnityEngine;

public class FloorTypeController : MonoBehaviour {

    public FootStepController.FloorType m_floorType;

	public bool m_overrideDefaultType = false;
}
