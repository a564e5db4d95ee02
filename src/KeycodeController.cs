/*
 * Runs a numeric keypad minigame linked to a switch. Digits arrive from UI buttons or number keys
 * through the ButtonNPressed methods. They go into the nested Keycode, which keeps the typed
 * digits, redraws the label and checks the entry once it reaches the combination's length. A wrong
 * entry plays a sound, locks the buttons for 1 s and then clears the screen. A right one locks
 * them for good, closes the keypad by reversing the show animation and then fires Activate on
 * every onWin object. Leaving reverses the same animation and hands control back to the switch.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;
 
public class KeycodeController : MonoBehaviour 
{
	public GameObject attachedSwitch;
	public GameObject[] onWin;
	
	public AudioSource sourceToPlayOn;
	public AudioClip buttonSound, wrongSound, winSound;
	
	public bool destroyOnWin = true;
	
	public enum KeycodeInput {One, Two, Three, Four, Five, Six, Seven, Eight, Nine, Zero, Reset}
	
	/// <summary>
	/// Holds the target combination, the digits typed so far and the label they are drawn on, and
	/// reports results back through keycodeController, which Start assigns.
	/// </summary>
	[System.Serializable]
	public class Keycode
	{
		public List<int> combination;
		public List<int> inputCombination;
		public UILabel label;
		
		public KeycodeController keycodeController;
		
		public UISprite[] buttons;
		
		public bool birthdayInput;
		
		public void Initialize()
		{
			// One dash per combination digit: a four-digit combination shows ---- in grey.
			this.label.text = string.Empty;
			this.inputCombination.Clear();
			
			for(int i = 0; i < combination.Count; i++)
			{
				this.label.text += "-";	
			}
			
			this.label.color = new Color(0.8f, 0.8f, 0.8f);
		}
		
		public void AddInput(KeycodeInput input)
		{
			int buttonNumber = -1;
			
			// The enum's underlying values do not match the digits (Zero comes last), so each
			// value is mapped by hand rather than cast.
			switch(input)
			{
				case KeycodeInput.Zero:
					buttonNumber = 0;
					break;
				case KeycodeInput.One:
					buttonNumber = 1;
					break;
				case KeycodeInput.Two:
					buttonNumber = 2;
					break;
				case KeycodeInput.Three:
					buttonNumber = 3;
					break;
				case KeycodeInput.Four:
					buttonNumber = 4;
					break;
				case KeycodeInput.Five:
					buttonNumber = 5;
					break;
				case KeycodeInput.Six:
					buttonNumber = 6;
					break;
				case KeycodeInput.Seven:
					buttonNumber = 7;
					break;
				case KeycodeInput.Eight:
					buttonNumber = 8;
					break;
				case KeycodeInput.Nine:
					buttonNumber = 9;
					break;
				case KeycodeInput.Reset:
					this.Initialize();
					return;
			}
			
			if(buttonNumber >= 0)
			{
				this.inputCombination.Add(buttonNumber);
	
				// The label is rebuilt from scratch: for a four-digit combination, typing 1 then 7
				// shows 17--.
				this.label.text = string.Empty;
				
				foreach(int i in this.inputCombination)
				{
					this.label.text += i.ToString();	
				}
				
				for(int i = this.inputCombination.Count; i < this.combination.Count; i++)
				{
					this.label.text += "-";	
				}
			}
			
			// Reaching full length triggers the check with no confirm key; Reset has already
			// returned and never gets here.
			if(this.inputCombination.Count >= this.combination.Count)
			{
				this.CheckCombination();	
			}
		}
		
		public void CheckCombination()
		{
			// With birthdayInput, any full-length entry counts as correct and is saved instead of
			// compared.
			if(this.birthdayInput)
			{
				CorrectCombination();	
			}
			else if(this.inputCombination.Count >= this.combination.Count)
			{ 	
				// The first mismatching position decides; the bounds checks keep the comparison
				// inside both lists.
				for(int i = 0; i < this.inputCombination.Count; i ++)
				{	
					if( i < this.inputCombination.Count && i < this.combination.Count && this.inputCombination[i] != this.combination[i] )
					{
						WrongCombination();
						return;
					}
				}		

				CorrectCombination();		
			}	
			else
			{
				// Reached only when called with fewer digits than the combination, which counts as
				// wrong.
				WrongCombination();	
			}
		}
		
		public void WrongCombination()
		{
			this.label.color = new Color(1,0.4f,0.4f);
			this.keycodeController.OnWrongCombination();
		}
		
		public void CorrectCombination()
		{
			this.label.color = new Color(0.2f,1f,0.2f);
			
			if(this.birthdayInput)
			{
				string birthday = string.Empty;
				
				// Digits are joined without separators: 4, 2, 7, 1 is stored as the string 4271.
				for(int i = 0; i < this.inputCombination.Count; i++)
				{
					birthday += this.inputCombination[i].ToString();	
				}
				
				PlayerPrefs.SetString("Player_Birth_Year", birthday);
			}
			
			this.keycodeController.OnCorrectCombination();
		}
	}
	
	public Keycode keycode;
	private bool buttonsEnabled;
	
	private void Start()
	{
		// The label and buttons are found by fixed child paths, so renaming those children breaks
		// Start.
		this.keycode.label = this.transform.FindChild("Screen/Label/Label.Label").GetComponent<UILabel>();
		
		this.keycode.keycodeController = this;
		// Every UISprite under Buttons is collected; button state is later set through each
		// sprite's grandparent UIButton.
		this.keycode.buttons = this.transform.FindChild("Buttons").GetComponentsInChildren<UISprite>();
		
		this.keycode.Initialize();
		
		this.DisableAllButtons(0.7f);
	}

	private void OnEnable()
	{
		Controls.Instance.SetInMinigame(true);
		
		// Rewinding to time 0 at speed 1 plays the opening forward; Win and OnLeaveButton play the
		// same clip from its end at speed -1 to close.
		this.GetComponent<Animation>()["ShowKeycodeMinigame"].time = 0;
    	this.GetComponent<Animation>()["ShowKeycodeMinigame"].speed = 1;
    	this.GetComponent<Animation>().Play("ShowKeycodeMinigame");
    	
    	// Each opening locks input for 0.7 s. Typed digits are not cleared here, so a keypad left
    	// mid-entry reopens with them.
    	this.DisableAllButtons(0.7f);
    	
    	if(this.attachedSwitch != null)
    	{
    		// The switch is unusable while the keypad is up; LeaveNow restores it.
    		this.attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = false;
    		this.attachedSwitch.SendMessage("RemoveActivationIcon", SendMessageOptions.DontRequireReceiver);
    	}
    }
    
    private void Update()
    {
    	// Nothing is read while the game is paused, not even Cancel or input-mode switching.
    	if(!Controls.Instance.GetPause())
    	{
    		// else-if chain: only one digit is taken per frame even if several keys went down
    		// together; keys count only while the buttons are unlocked, as clicks do.
    		if(this.buttonsEnabled)
    		{
				if( (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0)))
				{
					this.Button0Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)))
				{
					this.Button1Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)))
				{
					this.Button2Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3)))
				{
					this.Button3Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4)))
				{
					this.Button4Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5)))
				{
					this.Button5Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6)))
				{
					this.Button6Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7)))
				{
					this.Button7Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8)))
				{
					this.Button8Pressed();
				}
				else if((Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9)))
				{
					this.Button9Pressed();
				}
				else if(Input.GetKeyDown(KeyCode.Backspace))
				{
					this.ButtonResetPressed();
				}
    		}
				
			// Cancel is read even while the buttons are locked; OnLeaveButton's own guard stops it
			// during a win.
			if(InControlSingleton.playerActions.Cancel.WasPressed)
			{
				//cancel this
				this.OnLeaveButton();
			}
			
			// Any controller or keyboard action moves focus to the 0 button and hides the cursor;
			// the next block switches back on mouse or touch.
			if(!MenuController.UsingKeyboardOrController)
			{
				if(InputManager.ActiveDevice.AnyButton.WasPressed 
		       	   || InControlSingleton.playerActions.Move.WasPressed
		           || InControlSingleton.playerActions.Submit.WasPressed 
		           || InControlSingleton.playerActions.Cancel.WasPressed 
		           || InControlSingleton.playerActions.Pause.WasPressed
		           || InControlSingleton.playerActions.Interact.WasPressed)
				{
	       			MenuController.UsingKeyboardOrController = true;
       				MenuController.DeselectCurrentObject();
       				
       				MenuController.HoverObject(this.transform.FindChild("Buttons/0").gameObject);
       				MenuController.SelectObject(this.transform.FindChild("Buttons/0").gameObject);
	       			
	       			MenuController.ShowCursor(false);
	       			
	       			if(OptionsController.Instance != null)
	       			{
	       				OptionsController.Instance.NowUsingKeyboardOrController(true);
	       			}
	       			
	       			Controls.Instance.NowUsingKeyboardOrController(true);
	       		}
	       	}
	       	
	       	if(MenuController.UsingKeyboardOrController)
	       	{
	       		// Mouse clicks, mouse motion or, on mobile, any touch return to pointer mode and
	       		// clear the selection.
	       		if(InControlSingleton.playerActions.LeftClick.WasPressed
		           || InControlSingleton.playerActions.RightClick.WasPressed
		           || InControlSingleton.playerActions.MouseOnly.Value != Vector2.zero
		           || (Application.isMobilePlatform && Input.touchCount > 0 ) )
		        {			
	       			MenuController.ShowCursor(true);
	       			MenuController.DeselectCurrentObject();
	       			MenuController.UsingKeyboardOrController = false;
	       			
	       			if(OptionsController.Instance != null)
	       			{
	       				OptionsController.Instance.NowUsingKeyboardOrController(false);
	       			}
	       			
	       			Controls.Instance.NowUsingKeyboardOrController(false);
	       		}
	       	}
		}
    }
	
	public void Button0Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Zero);
	}
	public void Button1Pressed()
	{
		this.keycode.AddInput(KeycodeInput.One);
	}
	public void Button2Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Two);
	}
	public void Button3Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Three);
	}
	public void Button4Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Four);
	}
	public void Button5Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Five);
	}
	public void Button6Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Six);
	}
	public void Button7Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Seven);
	}
	public void Button8Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Eight);
	}
	public void Button9Pressed()
	{
		this.keycode.AddInput(KeycodeInput.Nine);
	}
	public void ButtonResetPressed()
	{
		this.keycode.AddInput(KeycodeInput.Reset);
	}

	public void ButtonCancelPressed()
	{
		this.OnLeaveButton();
	}
	
	public void OnWrongCombination()
	{
		if(MenuController.DebugMode)
		{
			Debug.Log("Wrong!");	
		}
    	
    	this.sourceToPlayOn.clip = this.wrongSound;
		this.sourceToPlayOn.Play();
		
		// The lock and the screen reset share the 1 s delay, so input returns just as the red
		// entry is cleared.
		this.DisableAllButtons(1.0f);
		
		this.Invoke("ResetScreenNow", 1.0f);
	}
	
	public void ResetScreenNow()
	{
		this.keycode.Initialize();
	}
	
	public void OnCorrectCombination()
	{
		if(MenuController.DebugMode)
		{
			Debug.Log("Win!");
		}
    		
    	this.sourceToPlayOn.clip = this.winSound;
		this.sourceToPlayOn.Play();
    		
    	// A non-positive duration locks the buttons with no timed re-enable.
    	this.DisableAllButtons(-1);
		
		this.Invoke("Win", 1.0f);	
	}
	
	public void Win()
	{
		this.GetComponent<Animation>()["ShowKeycodeMinigame"].time = this.GetComponent<Animation>()["ShowKeycodeMinigame"].length;
    	this.GetComponent<Animation>()["ShowKeycodeMinigame"].speed = -1;
    	this.GetComponent<Animation>().Play("ShowKeycodeMinigame");
    		
    	if(this.attachedSwitch != null)
    	{
    		// The switch gets Controls.propsV2 and, unlike after leaving, stays unusable.
    		this.attachedSwitch.transform.FindChild("Mesh").GetComponent<MeshRenderer>().sharedMaterial = Controls.propsV2;
    		
    		this.attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = false;
    		this.attachedSwitch.SendMessage("RemoveActivationIcon", SendMessageOptions.DontRequireReceiver);
		}
		
		// The 0.8 s delay lets the reversed closing animation run before KillKeypad.
		this.Invoke("KillKeypad", 0.8f);
	}
	
	public void OnLeaveButton()
	{
		// Once the right code is closing the keypad, leaving would reopen the switch that the win
		// keeps blocked.
		if(this.IsInvoking("Win") || this.IsInvoking("KillKeypad"))
		{
			return;
		}
		
		this.GetComponent<Animation>()["ShowKeycodeMinigame"].time = this.GetComponent<Animation>()["ShowKeycodeMinigame"].length;
    	this.GetComponent<Animation>()["ShowKeycodeMinigame"].speed = -1;
    	this.GetComponent<Animation>().Play("ShowKeycodeMinigame");
    		
   		// The buttons stay locked until the next OnEnable, which schedules its own unlock.
   		this.DisableAllButtons(-1);
   		
    	this.Invoke("LeaveNow", 0.8f );
	}
		
	public void DisableAllButtons(float duration)
	{
		foreach(UISprite button in this.keycode.buttons)
		{
			button.transform.parent.parent.GetComponent<UIButton>().isEnabled = false;
		}
		this.buttonsEnabled = false;
		
		// Only positive durations schedule EnableAllButtons: the 0.7 and 1.0 s callers get a timed
		// unlock, and the -1 callers do not.
		if(duration > 0)
		{
			this.Invoke("EnableAllButtons", duration);	
		}
	}
	
	public void EnableAllButtons()
	{
		foreach(UISprite button in this.keycode.buttons)
		{
			button.transform.parent.parent.GetComponent<UIButton>().isEnabled = true;
		}
		this.buttonsEnabled = true;
		
		if(MenuController.UsingKeyboardOrController)
		{
			// In keyboard mode the hover goes to the 0 button, or to Reset if there is no 0 child.
			if(this.transform.FindChild("Buttons/0") != null)
			{
				MenuController.HoverObject(this.transform.FindChild("Buttons/0").gameObject);
			}
			else if(this.transform.FindChild("Buttons/Reset"))
			{
				MenuController.HoverObject(this.transform.FindChild("Buttons/Reset").gameObject);
			}
		}
	}
	
	public void LeaveNow()
	{
		Controls.Instance.SetInMinigame(false);
		
		if(this.attachedSwitch != null)
    	{
    		this.attachedSwitch.GetComponent<InterrupteurController>().canBeUsed = true;
    		this.attachedSwitch.SendMessage("ShowActivationIcon", SendMessageOptions.DontRequireReceiver);
    	}
    	
		// Deactivating keeps the typed digits and the button state; OnEnable runs again when
		// Activate re-enables the object.
		this.gameObject.SetActive(false);
	}
	
	public void KillKeypad()
	{
		// The achievement unlocks only for an object named exactly GeneratorKeycode.
		if(this.gameObject.name == "GeneratorKeycode")
		{
			Trollpants.CloudOnce.Achievements.accessGenerator.Unlock(null);
		}
		
		Controls.Instance.SetInMinigame(false);

		// Each onWin object gets Activate by message, which is ignored if it has no handler, and
		// Play if it has a KineScript.
		foreach(GameObject obj in this.onWin)
		{
			obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			if(obj.GetComponent<KineScript>() != null) 
			{
				obj.GetComponent<KineScript>().Play();
			}
		}
		
		if(this.destroyOnWin)
		{
			GameObject.Destroy(this.gameObject);
		}
		else
		{
			// When the keypad survives the win, input is reset first so its next opening starts
			// blank.
			this.ButtonResetPressed();

			this.gameObject.SetActive(false);
		}
	}
	
	public void Activate()
	{
		this.gameObject.SetActive(true);	
	}
}
