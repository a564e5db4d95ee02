using UnityEngine;

// The level objects that the mechanism tests build, as a scene would hold them.
static class Kit
{
    public static GameObject At(string name, Vector3 position, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.position = position;
        return go;
    }

    // A stun gun switch linked to its targets (InterrupteurController reads its Icon, its label and its lists).
    public static InterrupteurController Switch(Vector3 position, params GameObject[] targets)
    {
        GameObject go = Scenes.Inactive(null, "Switch", typeof(AudioSource), typeof(BoxCollider));
        go.transform.position = position;
        Scenes.Anim(Scenes.Child(go, "Icon"), "IconSpawn", "IconTouched");
        Scenes.Child(go, "Label", typeof(UILabel));
        var s = go.AddComponent<InterrupteurController>();
        s.canBeUsed = true;
        s.objectsToActivate = targets;
        s.objectsToEnableOnly = s.objectsToDestroy = new GameObject[0];
        s.dialogToActivate = new string[0];
        go.SetActive(true);
        return s;
    }

    // A pressure plate (BlocSwitchScript) that tells its targets when a cube lands on it or leaves it.
    public static GameObject Plate(Vector3 position, params GameObject[] targets)
    {
        GameObject go = At("BlocSwitch", position, typeof(BoxCollider));
        Scenes.Anim(Scenes.Child(go, "Mesh"), "Activate");
        go.AddComponent<BlocSwitchScript>().objectsToActivate = targets;
        return go;
    }

    // A cube that the player could carry: what a plate reads of it is its BlocScript.
    public static Collider Cube() { return Scenes.Inactive(null, "Cube", typeof(BoxCollider), typeof(BlocScript)).GetComponent<Collider>(); }

    // A level trigger (tagged "Trigger") that Controls reads when the player walks in.
    public static Collider Trigger(Vector3 position, params GameObject[] targets)
    {
        GameObject go = At("Trigger", position, typeof(BoxCollider));
        go.tag = "Trigger";
        var t = go.AddComponent<TriggerScript>();
        t.objectsToActivate = targets;
        t.objectsToDeactivate = t.objectsToEnableOnly = t.objectsToDestroy = new GameObject[0];
        t.dialogToActivate = new string[0];
        return go.GetComponent<Collider>();
    }

    // A waypoint loop: each waits `wait` seconds and leads to the next, the last back to the first.
    public static GameObject[] Waypoints(float wait, params Vector3[] positions)
    {
        var points = System.Array.ConvertAll(positions, p => At("Waypoint", p, typeof(Waypoint)));
        for (int i = 0; i < points.Length; i++)
        {
            points[i].GetComponent<Waypoint>().waitHere = wait;
            points[i].GetComponent<Waypoint>().nextWaypoint = points[(i + 1) % points.Length];
        }
        return points;
    }

    public static Collider PlayerCollider { get { return Controls.Instance.GetComponent<CharacterController>(); } }

    public static void Enter(GameObject receiver, Collider other) { receiver.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver); }
    public static void Exit(GameObject receiver, Collider other) { receiver.SendMessage("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver); }

    // A signed-in player with no achievement yet, so that an unlock is recorded.
    public static void SignIn()
    {
        Trollpants.CloudOnce.Cloud.Provider.Initialize();
        Trollpants.CloudOnce.Internal.UnifiedAchievement.unlocked.Clear();
    }
}
