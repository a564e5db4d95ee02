/*
 * Runs a two-gauge minigame that opens a door. Enabling the component plays the show animation,
 * marks the game as being in a minigame and locks the attached switch. Each frame, Update turns a
 * gauge's thumb green when that gauge is at 0.9 or above, and calls Win when both are. On mobile,
 * or whenever a controller is connected, both gauges drain over time; with a controller, the move
 * and look sticks push them back up. Win plays the animation backward and schedules Kill one
 * second later, which activates every onWin object and then destroys or hides this object.
 */
using UnityEngine;
using InControl;

public class OpenBigDoorController : MonoBehaviour
{
    public float resistance = 5;
    public GameObject[] onWin;
    public GameObject attachedSwitch;
    public AudioSource sourceToPlayOn;
    public AudioClip wrongSound;
    public AudioClip winSound;
    public UISlider gauge1;
    public UISlider gauge2;
    public bool destroyOnWin = true;
    private Color defaultColor;

    public void Initialize()
    {
        // Stores the thumb's starting color so Update can restore it when a gauge falls below 0.9.
        // OnEnable calls this, so the color is read again on each enable.
        defaultColor = gauge1.thumb.GetComponent<UISprite>().color;
    }

    void OnEnable()
    {
        Controls.Instance.SetInMinigame(true);

        // Rewinding to time 0 at speed 1 plays the panel in forward, while Win plays the same clip
        // backward from its end.
        GetComponent<Animation>()["ShowKeycodeMinigame"].time = 0;
        GetComponent<Animation>()["ShowKeycodeMinigame"].speed = 1;
        GetComponent<Animation>().Play("ShowKeycodeMinigame");

		if(attachedSwitch != null)
		{
            attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = false;
            attachedSwitch.SendMessage("RemoveActivationIcon", SendMessageOptions.DontRequireReceiver);
		}

        this.Initialize();
    }

    public void Win()
    {
		Trollpants.CloudOnce.Achievements.openGreatDoor.Unlock();
		
		// Disabling the component stops Update, so Win is not triggered again on later frames
		// while both gauges are still full.
		this.enabled = false;
        GetComponent<Animation>()["ShowKeycodeMinigame"].time = GetComponent<Animation>()["ShowKeycodeMinigame"].length;
        GetComponent<Animation>()["ShowKeycodeMinigame"].speed = -1;
        GetComponent<Animation>().Play("ShowKeycodeMinigame");

        if (attachedSwitch != null)
		{
            attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = false;
            attachedSwitch.SendMessage("RemoveActivationIcon");
		}

        // Kill runs after a one-second delay, so the reversed clip gets a second to play before
        // the object is destroyed or hidden.
        Invoke("Kill", 1.0f);
    }

    public void Kill()
    {
        Controls.Instance.SetInMinigame(false);
        InGameUIManager.Instance.ShowJumpHelp(false);
        foreach (GameObject t in onWin)
        {
            // Inactive targets are switched on before they receive Activate, since SendMessage
            // only reaches active objects.
            if (!t.active)
            {
                t.SetActive(true);
            }
			
			t.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			
			if(t.GetComponent<KineScript>() != null)
			{
				t.GetComponent<KineScript>().Play();
			}
        }

        // With destroyOnWin false the object is only hidden, with empty gauges and this component
        // enabled again (Win disabled it), so Activate can show it for a new round.
        if (destroyOnWin)
        {
            Destroy(this.gameObject);
        }
        else
        {
            gauge1.value = gauge2.value = 0f;
            this.gameObject.SetActive(false);
            this.enabled = true;
        }

    }
	
	public void Activate()
	{
		this.gameObject.SetActive(true);
	}
	
	void Update()
	{
        bool g1 = false, g2 = false;

        if ((gauge1.value >= 0.9f))
        {
            gauge1.thumb.GetComponent<UISprite>().color = new Color(0, 1, 0.2f, 1);
            g1 = true;
        }
        else
        {
            gauge1.thumb.GetComponent<UISprite>().color = this.defaultColor;
        }

        if ((gauge2.value >= 0.9f))
        {
            gauge2.thumb.GetComponent<UISprite>().color = new Color(0, 1, 0.2f, 1);
            g2 = true;
        }
        else
        {
            gauge2.thumb.GetComponent<UISprite>().color = this.defaultColor;
        }

        if (g1 && g2)
        {
            this.Win();
        }

        // This condition reduces to "mobile, or a controller is connected", so on desktop without
        // a controller the gauges do not drain.
        if ((Application.isMobilePlatform && !MenuController.controllerConnected) || MenuController.controllerConnected)
        {
            gauge1.value -= Time.deltaTime;
            gauge2.value -= Time.deltaTime;
        }

        if (MenuController.controllerConnected && !Controls.Instance.GetPause())
        {
            if (gauge1 != null)
            {
                float g1X = 0;

                // The left stick moved left raises gauge 1, while the look stick works the other
                // way round for gauge 2. At time scale 1, pushing at 1.5 per second against the
                // drain of 1 per second nets 0.5 per second, so a gauge takes 1.8 s to climb from
                // 0 to 0.9.
                if (InControlSingleton.playerActions.Move.Value.x < 0)
                {
                    g1X = 1.5f;
                }
                else if (InControlSingleton.playerActions.Move.Value.x > 0)
                {
                    g1X = -1.5f;
                }

                gauge1.value += g1X * Time.unscaledDeltaTime;
            }

            if (gauge2 != null)
            {
                float g2X = 0;

                if (InControlSingleton.playerActions.Look.Value.x < 0)
                {
                    g2X = -1.5f;
                }
                else if (InControlSingleton.playerActions.Look.Value.x > 0)
                {
                    g2X = 1.5f;
                }

                gauge2.value += g2X * Time.unscaledDeltaTime;
            }
        }
	}
}
