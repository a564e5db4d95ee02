/*
 * Registers itself as Instance in Awake. During the camera tutorial, it adds look input into the
 * static rotationInput.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {


    Controls controlScript;

    float sensitivity = 30.0f;
    public float minLimit = 10f;
    public float maxLimit = 350f;

    [SerializeField] public static bool cameraTutorial = false;

    public float rot;
    public float currentYrotation;

    public static float rotationInput = 0f;

    public static CameraControl Instance;

	// Use this for initialization
	void Awake () {
        Instance = this;
	}

    void Start()
    {
        controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
    }

    void Update()
    {
		if(cameraTutorial && GUIController.Instance.GetActiveScreenLayer() == "Camera" && GUIController.Instance.GetActiveObjective() == "MoveCamera")
        {
			// Horizontal input counts triple, e.g. look (0.5, 0.2) adds 0.2 + 0.5 × 3 = 1.7 per
			// frame; nothing here resets the total.
			rotationInput += Mathf.Abs(InControlSingleton.playerActions.Look.Value.y) + Mathf.Abs(InControlSingleton.playerActions.Look.Value.x) * 3f;
        }
    }
}
