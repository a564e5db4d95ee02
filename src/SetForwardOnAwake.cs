using UnityEngine;


// Set the camera mode to forward on awake
public class SetForwardOnAwake : MonoBehaviour
{
    private void Awake()
    {
        // Needs a Camera on the same object.
        GetComponent<Camera>().renderingPath = RenderingPath.Forward;
    }
}
