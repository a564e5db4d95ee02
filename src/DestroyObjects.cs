/*
 * Destroys each object in the list when Activate runs.
 */
using UnityEngine;

public class DestroyObjects : MonoBehaviour
{
    public GameObject[] objects;

    private void Activate()
    {
        foreach (var item in objects)
            Destroy(item);
    }
}
