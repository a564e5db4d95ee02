/*
 * Runs a minigame in which the player steers a connector slider until it lines up with two gauge
 * sliders, then confirms. The first gauge bounces back and forth, while the second stays where
 * Initialize put it. OnEnable opens the panel, locks the attached switch and randomizes all three
 * sliders. Update then moves the gauge, steers the connector and colors the thumbs to show whether
 * they line up. A correct confirm goes through Win to KillKeypad, which triggers the onWin
 * objects. Cancelling goes through OnLeaveButton to LeaveNow, which frees the switch.
 */
using System;
using UnityEngine;

public class ActivateButtonQTController : MonoBehaviour
{
	public UISlider gauge1;

	public UISlider gauge2;

	public UISlider connector;

	public float gauge1Speed;

	public float gauge2Speed;

	public bool destroyOnWin = true;

	public GameObject attachedSwitch;

	public GameObject[] onWin;

	public AudioSource sourceToPlayOn;

	public AudioClip wrongSound;

	public AudioClip winSound;

	private bool valuesAreOk;

	public ActivateButtonQTController qte;

	private bool won;

	private bool gauge1GoRight = true;

	private bool gauge2GoRight = true;

	public float tolerance = 0.1f;

	private void Awake()
	{
		// Points qte at this component, so the Initialize call in OnEnable randomizes this panel's
		// own sliders.
		qte = this;
	}

	public void Initialize()
	{
		gauge1.sliderValue = UnityEngine.Random.Range(0.05f, 0.95f);
		gauge2.sliderValue = UnityEngine.Random.Range(0.05f, 0.95f);
		connector.sliderValue = UnityEngine.Random.Range(0.05f, 0.95f);
	}

	public void ButtonCancelPressed()
	{
		OnLeaveButton();
	}

	private void OnEnable()
	{
		Controls.Instance.SetInMinigame(true);
		GetComponent<Animation>()["ShowKeycodeMinigame"].time = 0f;
		GetComponent<Animation>()["ShowKeycodeMinigame"].speed = 1f;
		GetComponent<Animation>().Play("ShowKeycodeMinigame");
		if (attachedSwitch != null)
		{
			attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = false;
			attachedSwitch.SendMessage("RemoveActivationIcon", SendMessageOptions.DontRequireReceiver);
		}
		qte.Initialize();
	}

	private void Update()
	{
		if (gauge1.sliderValue >= 0.95f && gauge1GoRight)
		{
			gauge1GoRight = false;
		}
		if (gauge1.sliderValue <= 0.05f && !gauge1GoRight)
		{
			gauge1GoRight = true;
		}
		// The direction flips only once the value has passed a bound, so the gauge can overshoot
		// 0.95 or 0.05 by one step. For example, a speed of 0.5 at a deltaTime of 0.02 gives a
		// step of 0.01.
		gauge1.sliderValue += ((!gauge1GoRight) ? (-gauge1Speed) : gauge1Speed) * Time.deltaTime;
		// Both gauges must lie within tolerance of the connector on each side. With a tolerance of
		// 0.1 and the connector at 0.5, both must be in 0.4 to 0.6. This flag is what OkPressed
		// later checks.
		if (gauge1.sliderValue >= connector.sliderValue - tolerance && gauge2.sliderValue >= connector.sliderValue - tolerance && gauge1.sliderValue <= connector.sliderValue + tolerance && gauge2.sliderValue <= connector.sliderValue + tolerance)
		{
			gauge1.thumb.GetComponent<UISprite>().color = new Color32(0, 255, 0, byte.MaxValue);
			gauge2.thumb.GetComponent<UISprite>().color = new Color32(0, 255, 0, byte.MaxValue);
			connector.thumb.GetComponent<UISprite>().color = new Color32(0, 255, 0, byte.MaxValue);
			valuesAreOk = true;
		}
		else
		{
			gauge1.thumb.GetComponent<UISprite>().color = new Color32(byte.MaxValue, 205, 140, byte.MaxValue);
			gauge2.thumb.GetComponent<UISprite>().color = new Color32(byte.MaxValue, 205, 140, byte.MaxValue);
			connector.thumb.GetComponent<UISprite>().color = new Color32(byte.MaxValue, 205, 140, byte.MaxValue);
			valuesAreOk = false;
		}
		// Submit and Cancel count only in keyboard or controller mode and while the game is not
		// paused. ButtonCancelPressed sends a UI cancel press down the same leave path.
		if ((MenuController.UsingKeyboardOrController || MenuController.controllerConnected) && !Controls.Instance.GetPause())
		{
			if (InControlSingleton.playerActions.Submit.WasPressed)
			{
				OkPressed();
			}
			if (InControlSingleton.playerActions.Cancel.WasPressed)
			{
				OnLeaveButton();
			}
		}
		if (!Controls.Instance.GetPause() && connector != null && !won)
		{
			float connectorSpeed = 0f;
			// The connector moves at a fixed 0.5 per second of unscaled time, so it still moves
			// when the time scale is zero. Holding right for 0.2 s moves it by 0.1, which is one
			// tolerance width.
			if (InControlSingleton.playerActions.Move.Value.x < 0f)
			{
				connectorSpeed = -0.5f;
			}
			else if (InControlSingleton.playerActions.Move.Value.x > 0f)
			{
				connectorSpeed = 0.5f;
			}
			connector.value += connectorSpeed * Time.unscaledDeltaTime;
		}
	}

	public void OnWrongCombination()
	{
		if (MenuController.DebugMode)
		{
			UnityEngine.Debug.Log("Wrong!");
		}
		sourceToPlayOn.clip = wrongSound;
		sourceToPlayOn.Play();
	}

	public void OnCorrectCombination()
	{
		if (MenuController.DebugMode)
		{
			UnityEngine.Debug.Log("Win!");
		}
		gauge1.thumb.GetComponent<UISprite>().color = new Color32(0, 255, 0, byte.MaxValue);
		gauge2.thumb.GetComponent<UISprite>().color = new Color32(0, 255, 0, byte.MaxValue);
		connector.thumb.GetComponent<UISprite>().color = new Color32(0, 255, 0, byte.MaxValue);
		gauge1Speed = 0f;
		gauge2Speed = 0f;
		won = true;
		sourceToPlayOn.clip = winSound;
		sourceToPlayOn.Play();
		// The one-second delay keeps the green thumbs and the win sound on screen. Meanwhile won
		// blocks further confirms and connector input.
		Invoke("Win", 1f);
	}

	public void Win()
	{
		// Plays the opening animation backward from its end to close the panel. The switch stays
		// locked, unlike the leave path.
		GetComponent<Animation>()["ShowKeycodeMinigame"].time = GetComponent<Animation>()["ShowKeycodeMinigame"].length;
		GetComponent<Animation>()["ShowKeycodeMinigame"].speed = -1f;
		GetComponent<Animation>().Play("ShowKeycodeMinigame");
		if (attachedSwitch != null)
		{
			attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = false;
			attachedSwitch.SendMessage("RemoveActivationIcon", SendMessageOptions.DontRequireReceiver);
		}
		// The 0.8-second delay gives the reverse animation time to play before the object is
		// hidden or destroyed.
		Invoke("KillKeypad", 0.8f);
	}

	public void OkPressed()
	{
		// A press after the win, while it closes, changes nothing.
		if (won)
		{
			return;
		}
		if (valuesAreOk)
		{
			OnCorrectCombination();
		}
		else
		{
			OnWrongCombination();
		}
	}

	public void OnLeaveButton()
	{
		// Once the win is closing the panel, leaving would reopen the switch that the win keeps
		// locked.
		if (IsInvoking("Win") || IsInvoking("KillKeypad"))
		{
			return;
		}
		// Closes the panel the same way Win does. After the delay, LeaveNow gives the switch back
		// instead of triggering the onWin objects.
		GetComponent<Animation>()["ShowKeycodeMinigame"].time = GetComponent<Animation>()["ShowKeycodeMinigame"].length;
		GetComponent<Animation>()["ShowKeycodeMinigame"].speed = -1f;
		GetComponent<Animation>().Play("ShowKeycodeMinigame");
		Invoke("LeaveNow", 0.8f);
	}

	public void LeaveNow()
	{
		Controls.Instance.SetInMinigame(false);
		if (attachedSwitch != null)
		{
			attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = true;
			attachedSwitch.SendMessage("ShowActivationIcon", SendMessageOptions.DontRequireReceiver);
		}
		base.gameObject.SetActive(false);
	}

	public void KillKeypad()
	{
		Controls.Instance.SetInMinigame(false);
		// Inactive targets are switched on first. Each target then gets an Activate message, and
		// any KineScript on it is played.
		foreach (GameObject target in onWin)
		{
			if (!target.active)
			{
				target.SetActive(true);
			}
			target.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			if (target.GetComponent<KineScript>() != null)
			{
				target.GetComponent<KineScript>().Play();
			}
		}
		if (destroyOnWin)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	public void Activate()
	{
		base.gameObject.SetActive(true);
	}
}
