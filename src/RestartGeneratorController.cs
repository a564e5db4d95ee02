/*
 * Runs a three-slider timing minigame in which each slider's value bounces between 0 and 1 in
 * Update. A press, from SliderPressed or from a Submit/Shoot release, checks whether the active
 * slider is strictly inside its good range. A hit moves from slider1 to slider2 to slider3 and
 * then reveals the restart button, while a miss steps back one slider (slider1 stays put). The
 * active slider's range, speed and direction are shared state, set only by SetActiveSlider.
 */
using UnityEngine;
using Trollpants.CloudOnce;

public class RestartGeneratorController : MonoBehaviour {
	
	public ActivateGeneratorMinigame activeGeneratorMinigame;
	public UISlider slider1, slider2, slider3;
	public float slider1GoodValueStart, slider1GoodValueEnd, slider1Speed,
	slider2GoodValueStart, slider2GoodValueEnd, slider2Speed,
	slider3GoodValueStart, slider3GoodValueEnd, slider3Speed;
	public GameObject restartButton;
	
	private float activeSliderSpeed, activeSliderGoodValueStart, activeSliderGoodValueEnd;
	private bool activeSliderGoRight = true;
	
	public Color inactiveSliderColor, activeSliderColor, okSliderColor;
	
	public AudioSource audioSource;
	public AudioClip okSound, badSound;
	public AudioSource generatorAudioSource;
	
	public GameObject success;
	
	//Start and input
	
	private UISlider activeSlider;
	
	void Start () {
		// Nothing moves for 1.8 seconds, because activeSlider stays null until StartMoving runs.
		Invoke("StartMoving", 1.8f);
		// Each slider starts from a random position within 0.05–0.95.
		slider1.sliderValue = Random.Range(0.05f, 0.95f);
		slider2.sliderValue = Random.Range(0.05f, 0.95f);
		slider3.sliderValue = Random.Range(0.05f, 0.95f);
	}
	
	public void RestartGeneratorPressed()
	{
		// The same achievement is unlocked again 2.5 seconds later through WinDialog and
		// UnlockAchievement.
		Achievements.restartGenerator.Unlock();
		
		TweenScale.Begin(transform.FindChild("Content/Window").gameObject, 0.25f, new Vector3(0, 0, 1));
		UITweener tweener = objectiveLabel.transform.parent.GetComponent<UITweener>();
		tweener.delay = 0.1f;
		tweener.duration = 0.25f;
		// Plays the objective label parent's tween in reverse after a 0.1 s delay, alongside the
		// window shrinking to zero.
		tweener.Play(false);
		
		success.SetActive(true);
		
		Invoke("WinDialog", 0.5f);
		generatorAudioSource.Play ();
	}
	
	public void WinDialog(){
		string[] identifiers = new string[] {"GeneratorRestarted1"};
		Controls.Instance.PlayDialog(identifiers);

		Invoke("UnlockAchievement", 2f);
	}
	
	public void UnlockAchievement(){
		Achievements.restartGenerator.Unlock();
	}
	
	//Methods
	public void StartMoving()
	{
		SetActiveSlider(slider1);
	}
	
	/// <summary>
	/// Sliders before the new one turn okSliderColor and later ones inactiveSliderColor, and
	/// anything other than slider1 or slider2 is treated as slider3; every switch restarts the
	/// sweep rightward.
	/// </summary>
	public void SetActiveSlider(UISlider newActiveSlider)
	{
		activeSlider = newActiveSlider;
		float goodValueStart, goodValueEnd, speed;
		if(activeSlider == slider1)
		{
			goodValueStart = slider1GoodValueStart;
			goodValueEnd = slider1GoodValueEnd;
			speed = slider1Speed;
			slider2.thumb.GetComponent<UISprite>().color = inactiveSliderColor;
			slider3.thumb.GetComponent<UISprite>().color = inactiveSliderColor;
		}
		else if(activeSlider == slider2)
		{
			goodValueStart = slider2GoodValueStart;
			goodValueEnd = slider2GoodValueEnd;
			speed = slider2Speed;
			slider1.thumb.GetComponent<UISprite>().color = okSliderColor;
			slider3.thumb.GetComponent<UISprite>().color = inactiveSliderColor;
		}
		else
		{
			goodValueStart = slider3GoodValueStart;
			goodValueEnd = slider3GoodValueEnd;
			speed = slider3Speed;
			slider1.thumb.GetComponent<UISprite>().color = okSliderColor;
			slider2.thumb.GetComponent<UISprite>().color = okSliderColor;
		}
		
		activeSliderGoodValueStart = goodValueStart;
		activeSliderGoodValueEnd = goodValueEnd;
		activeSliderSpeed = speed;
		activeSliderGoRight = true;
		
		activeSlider.thumb.GetComponent<UISprite>().color = activeSliderColor;
	}
	
	public void SliderPressed()
	{
		if(activeSlider != null)
		{
			// Both bounds are exclusive: with a good range of 0.4–0.6, a value of exactly 0.4
			// counts as a miss.
			if(activeSlider.sliderValue > activeSliderGoodValueStart && activeSlider.sliderValue < activeSliderGoodValueEnd)
			{
				GoodInput();
			}
			else
			{
				BadInput();
			}
		}
	}
	
	[SerializeField]
	public BoxCollider inputCollider;
	
	public UILabel objectiveLabel;
	
	private void BadInput()
	{
		if(activeSlider != null)
		{
			// A miss on slider1 changes no slider, so its sweep keeps its current direction, and
			// only the bad sound plays.
			if(activeSlider == slider2)
			{
				SetActiveSlider(slider1);
			}
			else if(activeSlider == slider3)
			{
				SetActiveSlider(slider2);
			}
			audioSource.clip = badSound;
			audioSource.Play ();
		}
	}
	
	private void GoodInput()
	{
		if(activeSlider != null)
		{
			if(activeSlider == slider1)
			{
				SetActiveSlider(slider2);
			}
			else if(activeSlider == slider2)
			{
				SetActiveSlider(slider3);
			}
			else
			{
				// Reached only when slider3 was hit, finishing the sequence.
				AllSlidersOK();
			}
			audioSource.clip = okSound;
			audioSource.Play ();
		}
	}
	
	private void AllSlidersOK()
	{
		activeSlider.thumb.GetComponent<UISprite>().color = okSliderColor;
		inputCollider.enabled = false;
		restartButton.SetActive(true);
		// Clearing activeSlider stops the movement in Update and makes later presses do nothing.
		activeSlider = null;
		
		if (MenuController.controllerConnected || MenuController.UsingKeyboardOrController)
			MenuController.HoverObject(restartButton);
	}
	
	void Update () {
		
		// Keyboard or controller input only counts off mobile, or on mobile with a controller
		// connected.
		if(!Application.isMobilePlatform | MenuController.controllerConnected)
			if(InControlSingleton.playerActions.Submit.WasReleased  || InControlSingleton.playerActions.Shoot.WasReleased)
			SliderPressed();
		
		if(activeSlider != null)
		{
			if(activeSliderGoRight)
			{
				if(activeSlider.sliderValue < 1)
				{
					// At speed 0.5 and 60 fps the value grows about 0.0083 per frame, so one sweep
					// takes about two seconds. It can pass 1 for one frame before the else branch
					// clamps it and reverses.
					activeSlider.sliderValue += Time.deltaTime * activeSliderSpeed;
				}
				else
				{
					activeSliderGoRight = false;
					activeSlider.sliderValue = 1;
				}
			}
			else
			{
				if(activeSlider.sliderValue > 0)
				{
					activeSlider.sliderValue -= Time.deltaTime * activeSliderSpeed;
				}
				else
				{
					activeSliderGoRight = true;
					activeSlider.sliderValue = 0;
				}
			}
		}
	}
}
