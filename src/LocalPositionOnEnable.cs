using UnityEngine;

/// <summary>
/// Local position on enable.
/// </summary>
public class LocalPositionOnEnable : MonoBehaviour {

    public Vector3 positionToSet;

    /// <summary>
    /// The local position is set again each time the object is enabled, not just once.
    /// </summary>
    void OnEnable () 
    {
       transform.localPosition = positionToSet;
    }
}
