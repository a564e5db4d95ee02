/*
 * Lock indicator: Activate turns the lock green and plays its sound, and Deactivate turns it red
 * and plays it.
 */
using UnityEngine;

public class DoorLock : MonoBehaviour
{
    private UISprite sprite;

    void Start()
    {
        sprite = GetComponentInChildren<UISprite>();
    }

    public void Activate()
    {
        gameObject.SetActiveRecursively(true);
        transform.GetChild(0).gameObject.SetActive(true);// necessary step
        // Fetched again since GetComponentInChildren skips inactive children, which Start may have
        // missed.
        sprite = GetComponentInChildren<UISprite>();
        sprite.color = new Color32(60, 255, 60, 255);
        GetComponent<AudioSource>().Play();
    }

    public void Deactivate()
    {
        sprite = GetComponentInChildren<UISprite>();
        sprite.color = new Color32(255, 60, 60, 255);
        GetComponent<AudioSource>().Play();
    }
}
