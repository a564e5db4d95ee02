/*
 * Replaces this object with a desk spawned from a prefab. On enable it grows from 1% scale to full
 * over 0.25 s. TransformToButton plays two dialog lines, shrinks this object, spawns the desk
 * small, wires and registers the desk's switch, grows the desk, then removes listed objects and
 * itself.
 */
using UnityEngine;

public class LogController : MonoBehaviour
{
    public Object pupitrePrefab;

    public GameObject[] objectsToActivateWithDesk;

    public GameObject[] objectsToDestroyOnTransform;

    public string[] dialogsToActivateWithDesk;

    public void TransformToButton()
    {
        string[] dialogs = { "LogTurnsConsole1", "LogTurnsConsole2" };

        Controls.Instance.PlayDialog(dialogs, 1, true, false);

        TweenScale.Begin(this.gameObject, 0.25f, Vector3.zero);

        // The height is fixed; Vector3.left as Euler angles tilts the desk -1 degree about x.
        GameObject pupitreLog = Instantiate(pupitrePrefab, new Vector3(transform.position.x, -0.78f, transform.position.z), Quaternion.Euler(Vector3.left)) as GameObject;
        pupitreLog.transform.localScale = Vector3.one * 0.01f;
        pupitreLog.name = "PupitreLog";

        OpenCurtainKineController.instance.pupitreLog = pupitreLog.GetComponent<InterrupteurController>();
        pupitreLog.GetComponent<InterrupteurController>().objectsToActivate = objectsToActivateWithDesk;
        pupitreLog.GetComponent<InterrupteurController>().dialogToActivate = dialogsToActivateWithDesk;
        pupitreLog.GetComponent<InterrupteurController>().dialogsCanRepeat = true;

        TweenScale.Begin(pupitreLog.gameObject, 0.25f, Vector3.one);

        for (int i = 0; i < objectsToDestroyOnTransform.Length; ++i)
            Destroy(objectsToDestroyOnTransform[i], 0.25f);

        // The 0.26 s delay lets the 0.25 s shrink tween finish before this object is removed.
        Destroy(this.gameObject, 0.26f);
    }

    public void OnEnable()
    {
        transform.localScale = Vector3.one * 0.01f;
        TweenScale.Begin(this.gameObject, 0.25f, Vector3.one);
    }
}
