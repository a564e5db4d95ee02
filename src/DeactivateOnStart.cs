/*
 * Switches its own object off after a delay, unless it is flagged to stay on for non-mobile
 * platforms or a nonzero LightingMode preference.
 */
using UnityEngine;

public class DeactivateOnStart : MonoBehaviour
{
    public bool leaveForPc;
    public float delay = 0.0F;

    void Start()
    {
        Invoke("DeactivateNow", delay);
    }

    public void DeactivateNow()
    {
        if (leaveForPc && (!Application.isMobilePlatform || PlayerPrefs.GetInt("LightingMode") != 0))
        {

        }
        else
        {
            gameObject.SetActive(false);
        }
    }
	
    void Update()
    {
		
    }
}
