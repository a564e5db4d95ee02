/*
 * Plays its dialog list through the in-game UI when activated, treating a delay of -1 as zero,
 * then disables its box collider if there is one.
 */
using UnityEngine;

public class DialogController : MonoBehaviour
{

    public bool canBeRepeated = false;
    public bool interrupt;

    public string[] dialogToActivate;
    public float delay = -1;

    public void Activate()
    {
        if (dialogToActivate.Length > 0)
        {
            InGameUIManager.Instance.PlayDialog(dialogToActivate, delay == -1 ? 0 : delay, canBeRepeated, interrupt, false);
			
            if (GetComponent<BoxCollider>() != null)
            {
                GetComponent<BoxCollider>().enabled = false;
            }
			
        }
    }
}
