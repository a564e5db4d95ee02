/*
 * Shows or hides this object's renderer as a toggle. Either Activate or Deactivate hands off to
 * the other when the flag already matches, so each call flips visibility.
 */
using UnityEngine;

public class LightningController : MonoBehaviour
{
	public Material lightningMaterial;
    public bool activated = false;
    private float offset;
    public float scrollSpeed = 0.2f;

    void Start()
    {
        // Replaces any assigned material with the renderer's own material instance.
        lightningMaterial = GetComponent<Renderer>().material;
    }

	// Update is called once per frame
    void Update()
    {
    }

    public void Activate()
    {

        if(!activated)
        {
            activated = true;
            GetComponent<Renderer>().enabled = true;
        }
        else
            Deactivate();
    }

   public void Deactivate()
    {
        if(!activated)
        {
            Activate();
            return;
        }

        activated = false;
        GetComponent<Renderer>().enabled = false;
    }
}
