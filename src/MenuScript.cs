/*
 * Drives the main menu. It also supplies the localized texts that other scripts read through
 * static fields. On Start it detects the platform and repairs the sound and language entries in
 * PlayerPrefs. It then fills the static strings through InitializeStrings, finds the NGUI objects
 * it needs by hierarchy path, and decides whether the main menu or one of the thank-you pages is
 * shown. Public handlers wired to UI buttons move between pages by playing named animations and
 * setting page flags such as onOptionsMenu, onDonationsMenu and the on...ThankYouPage fields.
 * Update reads those same flags to send the Escape key to the matching button, and it tracks
 * whether a joystick is connected. New Game and Continue write progress keys to PlayerPrefs and
 * load a level, while social sign-in goes through Unity's Social API behind playGamesInitialized
 * and the stored Has_Accepted_GPG value.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SocialPlatforms.Impl;
using Trollpants;


public class MenuScript : MonoBehaviour
{
		/// <summary>
		/// Recomputed every frame by Update from the first joystick name, so other scripts see the
		/// current state. Start sets it back to false, so it reads false until the first Update
		/// after a scene load.
		/// </summary>
		public static bool controllerConnected;


		/// <summary>
		/// In the menu, Start sets this to "Start" when Current_Level is 1, together with the other
		/// session resets.
		/// </summary>
		public static string lastCheckPoint;

		/// <summary>
		/// Starts false. It is read by AdsAreSupported and ShowAddNow.
		/// </summary>
		bool adsAreSupported = false;

		/// <summary>
		/// The prompt strings for interactions in the level, such as generator, laser and door.
		/// InitializeStrings reassigns them per language and, for English and French, per input
		/// mode.
		/// </summary>
		public static string generatorString {get;set;}
		public static string lightLaserString {get;set;}
		public static string lightLaserRotate {get;set;}
		/// <summary>
		/// usingLeap decides which wording InitializeStrings gives the desktop branches: hand
		/// gestures when true and keyboard keys when false. Because it starts true, it must be
		/// changed before InitializeStrings runs for keyboard texts to appear.
		/// </summary>
		public static bool leapConnected = true;
		public static bool usingLeap = true;
	
		public GUISkin menuSkin;
		public Font largeButtonFont;
		public GameObject overlayCollider;

		/// <summary>
		/// Localized UI texts that other scripts read through the class name. Each language branch
		/// of InitializeStrings reassigns them, so a language change only shows after
		/// InitializeStrings runs again for the new language.
		/// </summary>
		public static string newGameString="";
		public static string optionsString="";
		public static string continueString="";
		public static string exitString="";
		public static string lastCheckPointString="";
		public static string restartLevelString="";
		public static string yesString="";
		public static string noString="";
		public static string okString="";
		public static string nextString="";
		public static string previousString="";
		public static string sensitivityXString="";
		public static string sensitivityYString="";
		public static string soundButtonString="";
		public static string musicButtonString="";
		public static string dropString="";
		public static string grabString="";
		public static string objectivesTitleString="";
		public static string movingTutorialString="";
		public static string cameraTutorialString="";
		public static string jumpTutorialString="";
		public static string gunTutorialString="";
		public static string blocTutorialString="";
		public static string bloc2TutorialString="";
		public static string blocSwitchTutorialString="";
		public static string languageButtonString="";
		public static string currentLanguageString="";
		public static string touchString="";
		public static string currentSoundString="";
		public static string thankYouString="";
		public static string jetPackTutorialString="";
		public static string firstGunSwitchTutorialString="";
		public static string LowFuelNotificationString="";
		public static string JetPackPickupNotificationString="";
		public static string GunPickupNotificationString="";
		public static string CheckpointNotificationString="";
		public static string blowTorchTouchString="";
		public static string pickupString ="";
		public static string HealthCollectedNotificationString="";
		public static string HealthFullNotificationString="";
		public static string AmmoCollectedNotificationString="";
		public static string AmmoFullNotificationString="";
		public static string noAmmoNotificationString="";
		/// <summary>
		/// On touch devices the two lines give a two-step instruction. In keyboard and hand mode
		/// both lines hold the same text.
		/// </summary>
		public static string movingLayerTextString="";
		public static string movingLayerTextString2="";
		public static string healthBarTutorialString="";
		public static string cameraLayerTextString="";
		public static string cameraLayerTextString2="";
		public static string movingLayerTitleString="";
		public static string cameraLayerTitleString="";
		public static string jumpLayerTextString="";
		public static string jumpLayerTitleString="";
		public static string openDoorObjectiveString="";
		public static string goThroughObjectiveString="";
		public GameObject betaLabel;
		public static string healthString="";
		public static string fuelString="";
		public static string moveForwardObjectiveString="";
		public static string moveCameraObjectiveString="";
		public static string moveOnObjectiveString="";
		public static string newGameIntroText="";
		public static string shootFirstTime="";
		public static string findLiftObjectiveString="";
		public static string useLiftObjectiveString="";
		public static string findWayOutObjectiveString="";
		public static string getPassedBridgeObjectiveString="";
		public static string getOutOfThisRoomObjectiveString="";
		public static string activateBothSwitchesObjectiveString="";
		public static string getGunObjectiveString="";
		public static string shootFirstSwitchObjectiveString="";
		public static string findAmmoObjectiveString="";
		public static string OpenMuseumDoorObjectiveString="";
		public static string AccessMaintenanceObjectiveString="";
		public static string ActivateButtonLightLaserObjectiveString="";
		public static string AccessCosmosRoomObjectiveString="";
		public static string AccessGeneratorObjectiveString="";
		public static string RepairGeneratorObjectiveString="";
		public static string AccessSoulRoomObjectiveString="";
		public static string blowTorchAcquiredString="";
		public static string jetpackIsBrokenString="";
		public static string GetJetPack ="";
		public static string ReachOtherSide="";
		public static string EnterBigRoom="";
		public static string ReachTop="";
		public static string ActivateRoof="";
		public static string BridgeMinigame="";


		// Flags
		public static bool gameLaunchedOnce=false;
		/// <summary>
		/// Holds "Yes" or "No" and mirrors the Current_Sound pref. Start, ChangeSound and
		/// InitializeStrings keep it in step, and NewGamePressed writes it back to PlayerPrefs.
		/// </summary>
		public static string sound;
		public GUISkin InGameMenuSkin;
		public Texture popupTexture;
		public Texture popupLargeTexture;

		/// <summary>
		/// Set by OptionsPressed. BackPressed, BackButtonPressed, BackDonationsPressed and the
		/// Escape path clear it. Escape checks this flag before any other page flag.
		/// </summary>
		public static bool onOptionsMenu=false;
		public Texture2D button_yellow_normal;
		public Texture2D button_yellow_hover;
		public Texture2D button_green_normal;
		public Texture2D button_green_hover;
		public Texture2D button_red_normal;
		public Texture2D button_red_hover;
		public Texture2D button_blue_normal;
		public Texture2D button_blue_hover;
		public Texture2D backButton_normal;
		public Texture2D backButton_hover;
		public Texture2D exitButton_normal;
		public Texture2D exitButton_hover;

		public static bool hasDonated = false;
		
		

		public Texture menuLogo;
		public Texture menuBackground;
		public AudioClip OkGuiSound;
		public AudioClip CancelGuiSound;
		public AudioClip ModificationGuiSound;
		/// <summary>
		/// Written only by the Social.localUser.Authenticate callback in LogIn and reset on cancel.
		/// The achievements and leaderboards buttons need it together with playGamesInitialized.
		/// </summary>
		public static bool authenticated = false;
		/// <summary>
		/// Copied from SensitivitySlider when the options page is left and saved under the
		/// "Sensitivity" key.
		/// </summary>
		public static float sensitivityMultiplier=1f;
		public static float sensitivitySliderValue=0.5f;
		/// <summary>
		/// Set to 0 or 1 by Start, or taken from the stored Volume. NewGamePressed saves it back.
		/// </summary>
		public static float currentVolume;
		
		UILabel languageLabel;
		UILabel soundLabel;
		
		
		
		/// <summary>
		/// Receives a "Disable" message from Start when no usable save exists. The message uses
		/// DontRequireReceiver, so a button without that method simply ignores it.
		/// </summary>
		public GameObject continueButton;
		/// <summary>
		/// Found by hierarchy path in non-menu scenes only. BackPressed uses it to push the new
		/// sensitivity into the running game.
		/// </summary>
		public Controls controlScript;
		/// <summary>
		/// Root of the NGUI menu hierarchy. Update looks up the back, exit and ok buttons beneath
		/// it by child path.
		/// </summary>
		private GameObject GUICamera2D;
		
		/// <summary>
		/// Static because InitializeStrings is static and needs it to choose touch wording. Start
		/// sets it before it calls InitializeStrings.
		/// </summary>
		public static bool onAndroid=false;




		

		/// <summary>
		/// Other scripts set these before the menu loads. Start shows the first one that is set, in
		/// the order game, demo, beta, and each Show... method clears its own flag so the page
		/// appears only once.
		/// </summary>
		public static bool showThankYouEndGame = false;
		public static bool showThankYouEndbeta = false;
		/// <summary>
		/// Set by DonationsPressed on mobile and cleared by BackDonationsPressed. The Escape path
		/// reads it to choose the donations back button.
		/// </summary>
		public bool onDonationsMenu = false;
		private GameObject thankYouEndGamePanel;
		private GameObject mainMenu;
		private GameObject backButtonMain;
		private GameObject exitButton;
		public bool onEndGameThankYouPage = false;
		/// <summary>
		/// Tells ShowEndGameThankYou to use the donation wording and to hide the donations panel
		/// instead of the main menu. ShowEndGameThankYou clears it again.
		/// </summary>
		public bool showDonationThankYou = false;
		private GameObject donationsPanel;
		private GameObject backbuttonDonations;




		private GameObject rateButton;
		private GameObject donateButton;


		public GameObject wallpaper;
		private bool wallpapersUnloacked=false;
		public GameObject wallpaperOk;

		private bool veryFirstLaunch=false;

		public GameObject adExplanation;
		private bool onAdExplanationPage=false;

		
		public static string generator2String="";


		/// <summary>
		/// Birth-year form. Its OK button starts disabled, and DateOfBirthOKPressed only accepts a
		/// four-character year.
		/// </summary>
		public GameObject _dateOfBirthPopup;
		public static string thankYouDemoString;
		public static bool showThankYouEndDemo;
		private bool onEndDemoThankYouPage;
		private bool onEndBetaThankYouPage;


		public GameObject thankYouEndDemoPanel;
		/// <summary>
		/// Inspector flags. When demo or beta is set, New Game skips the birth-year popup, and when
		/// demo is set, Continue skips it too.
		/// </summary>
		public bool demo;
		public bool tablet;
		public bool beta;
	

		public static string bigDoorString="";


		/// <summary>
		/// Gates LogIn and the achievements and leaderboards buttons. Start sets it in the menu and
		/// CancelAdExplanationPressed clears it.
		/// </summary>
		private bool playGamesInitialized;
		/// <summary>
		/// The "buying" indicator. Start hides it, and the purchase and sign-in callbacks hide it
		/// again when they finish.
		/// </summary>
		public GameObject processingMessage;
		
		private bool onIOS=false;


		private bool savedScreenshot;

		/// <summary>
		/// The texture that TakeScreenShotNow encodes. It must be readable for EncodeToPNG to work.
		/// </summary>
		public Texture2D wallpaperVertical;

			void OnEnable()
			{
				// Resets the saved-wallpaper flag each time this component is enabled in the menu
				// scene.
				if(Application.loadedLevelName == "Menu")
				{
					savedScreenshot = false;
				}
			}

			public bool AdsAreSupported()
			{
				return adsAreSupported;
			}

			/// <summary>
			/// Called by message name from a billing component, so the method name must stay as it
			/// is. It only logs.
			/// </summary>
			void OnBillingSupported()
			{
				Debug.Log("Billing is supported");
			}

			void OnBillingNotSupported()
			{
				Debug.Log("Billing is NOT supported");
			}

			
			/// <summary>
			/// Only logs when adsAreSupported is true and does nothing otherwise.
			/// </summary>
			public void ShowAddNow(string zoneToShow)
			{
				if(adsAreSupported)
				{
					Debug.Log("AdsAreSupported!");
				}
			}

			


			
			/**************
			 * FUNCTIONS  *
			 **************/
			
			
		void Start()
		{

			// Update sets this again on the first frame if a joystick is present.
			controllerConnected = false;

				// Frees assets that the previous scene left unreferenced before the menu builds
				// its panels.
				Resources.UnloadUnusedAssets();
				// Looked up directly under Anchor. If this fails, the purchase callbacks retry
				// under DonationsPanel.
				processingMessage = GameObject.Find("2DGUI/Camera/Anchor/Buying");
				if(processingMessage != null)
				{
					processingMessage.SetActive(false);
				}
				// Keeps mobile screens from dimming while the menu or game is running.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				wallpapersUnloacked=false;
				// onAndroid and onIOS select touch wording, store-specific thank-you keys and the
				// social features.
				if(Application.platform == RuntimePlatform.Android)
				{
						onAndroid = true;
				}
				else
				{
						onAndroid = false;
				}

				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					onIOS = true;
				}
				else
				{
					onIOS = false;
				}
				


				// Only the menu scene has the wallpaper, donations panel and sign-in flow.
				if(Application.loadedLevelName == "Menu")
				{
					wallpaperOk.SetActive(false);
					showDonationThankYou = false;
					// The social platform is ready for sign-in from the menu on. Declining the
					// explanation turns this off again.
					playGamesInitialized = true;

					// Only found in the menu. The donation branch of ShowEndGameThankYou needs it
					// to be non-null.
					donationsPanel = GameObject.Find("2DGUI/Camera/Anchor/DonationsPanel");

					if(onAndroid || onIOS)
					{
						// Signs in automatically on mobile only when all four hold: not yet
						// authenticated, not the very first launch, not returning from a level,
						// and the player has accepted sign-in before. The short Invoke delay lets
						// LogIn run after Start, when playGamesInitialized is already true.
						if(!authenticated && !veryFirstLaunch && !MenuController.GetInstance().IsComingFromGame() && PlayerPrefs.GetInt("Has_Accepted_GPG") == 1)
						{
							Invoke("LogIn", 0.1f);
						}
					}
				
					
				}
			// Any stored language other than the three supported ones, including a missing key,
			// falls back to English. SetLanguage later overwrites this entry with
			// Localization.language.
			if(PlayerPrefs.GetString("Current_Language") != "French" && PlayerPrefs.GetString("Current_Language") != "English" && PlayerPrefs.GetString("Current_Language") != "Italian")
			{
				PlayerPrefs.SetString("Current_Language", "English");
			}
			

			// SOUND STUFF //
			if(!PlayerPrefs.HasKey("Current_Sound") || !PlayerPrefs.HasKey("Volume"))
			{
				PlayerPrefs.SetFloat("Volume", 1);
				PlayerPrefs.SetString("Current_Sound", "Yes");
				currentVolume=1;
				sound = "Yes";
				ChangeSound();
				ChangeSound();
			}
			// With "Yes" the stored volume is kept in currentVolume but AudioListener.volume is
			// left as it is. With "No" everything is forced to 0. Any other value is repaired to
			// "Yes" at volume 1.
			if(PlayerPrefs.GetString("Current_Sound") == "Yes")
			{
				sound = "Yes";
				currentVolume=PlayerPrefs.GetFloat("Volume");
			}
			else if(PlayerPrefs.GetString("Current_Sound") == "No")
			{
				
				PlayerPrefs.SetFloat("Volume", 0);
				currentVolume=0;
				AudioListener.volume=currentVolume;
				sound = "No";
			}
			else
			{
				AudioListener.volume=1;
				currentVolume=1;
				PlayerPrefs.SetFloat("Volume", 1);
				PlayerPrefs.SetString("Current_Sound", "Yes");
				sound = "Yes";
			}
				
						// InitializeStrings fills the static texts first. SetLanguage then stores
						// the language and toggles the level labels so they refresh with the new
						// texts.
						InitializeStrings(Localization.language);
						SetLanguage(Localization.language);
				
				// A menu visit with Current_Level at 1 counts as a fresh start, so the
				// session-only state is reset.
				if(Application.loadedLevelName=="Menu" && PlayerPrefs.GetInt("Current_Level") == 1)
				{
					gameLaunchedOnce=false;
					lastCheckPoint="Start";
					sensitivitySliderValue = 0.5f;
				}
				

			// GameObject.Find returns null for a missing path. The code below and the button
			// handlers use these objects without checks, so the scene must contain each path that
			// those handlers reach.
			onOptionsMenu=false;
			GUICamera2D = GameObject.Find("2DGUI/Camera");
			thankYouEndGamePanel = GameObject.Find("2DGUI/Camera/Anchor/ThankYouPanel");
			mainMenu = GameObject.Find("2DGUI/Camera/Anchor/MainMenu");
			backButtonMain = GameObject.Find("2DGUI/Camera/Anchor/BackButton");
			exitButton = GameObject.Find("2DGUI/Camera/Anchor/Exit");
			backbuttonDonations = GameObject.Find("2DGUI/Camera/Anchor/BackButtonDonations");
			rateButton =  GameObject.Find("2DGUI/Camera/Anchor/Rate");
			donateButton = GameObject.Find("2DGUI/Camera/Anchor/Donate");

				
				if(Application.loadedLevelName=="Menu")
				{
						// && binds tighter than ||, so Continue is disabled when the checkpoint is
						// empty, or when it is "Start" and the level is 1, at most 0, or at least
						// 5. Example: "Start" at level 3 keeps Continue enabled, while "Start" at
						// level 5 disables it.
						if(PlayerPrefs.GetString("Last_Checkpoint")==string.Empty || PlayerPrefs.GetString("Last_Checkpoint") == "Start" && (PlayerPrefs.GetInt("Current_Level") == 1 || PlayerPrefs.GetInt("Current_Level") <= 0 || PlayerPrefs.GetInt("Current_Level") >= 5) ){
								continueButton.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
						}
								
				}
				else
				{
					
			
					// Game scenes must contain Character/PlayerContainer/Player with a Controls
					// component, or this line throws.
					controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
				}
				
				// Stopping, enabling and resetting ActiveAnimation before Play makes HideMainMenu
				// start from its first frame even if a menu animation was still running.
				if(showThankYouEndGame)
				{
					mainMenu.GetComponent<Animation>().Stop();
						mainMenu.GetComponent<Animation>().enabled = true;
					if(mainMenu.GetComponent<ActiveAnimation>() != null)
						{
							mainMenu.GetComponent<ActiveAnimation>().Reset();
						}
					mainMenu.GetComponent<Animation>().Play("HideMainMenu");
					ShowEndGameThankYou();
				}
				else if(showThankYouEndDemo)
				{
					mainMenu.GetComponent<Animation>().Stop();
						mainMenu.GetComponent<Animation>().enabled = true;
					if(mainMenu.GetComponent<ActiveAnimation>() != null)
						{
							mainMenu.GetComponent<ActiveAnimation>().Reset();
						}
					mainMenu.GetComponent<Animation>().Play("HideMainMenu");
					ShowEndDemoThankYou();
				}
				else if(showThankYouEndbeta)
				{
					mainMenu.GetComponent<Animation>().Stop();
						mainMenu.GetComponent<Animation>().enabled = true;
					if(mainMenu.GetComponent<ActiveAnimation>() != null)
						{
							mainMenu.GetComponent<ActiveAnimation>().Reset();
						}
					mainMenu.GetComponent<Animation>().Play("HideMainMenu");
					ShowEndBetaThankYou();
				}


		// The sign-in explanation is only offered on a fresh menu entry, not when returning from a
		// level.
		if(Application.loadedLevelName == "Menu" && !MenuController.GetInstance().IsComingFromGame())
				{
					Invoke("AdCheck",0.1f);
				}
		// Removes the in-game UI singleton left over from a level when this script starts.
		if(InGameUIManager.Instance != null){
			Destroy(InGameUIManager.Instance.gameObject);
		}


	}

	/// <summary>
	/// The beta page reuses the demo panel with beta localization keys. Each label is deactivated
	/// and reactivated so that UILocalize picks up the new key.
	/// </summary>
	void ShowEndBetaThankYou()
	{
		
		// Plays through this object's AudioSource, whereas PlayGUISound uses the main camera's.
		GetComponent<AudioSource>().clip = OkGuiSound;
		GetComponent<AudioSource>().Play();
		onEndBetaThankYouPage=true;
		// Clearing the static flag keeps a later Start from showing the page again.
		showThankYouEndbeta = false;
		Debug.Log("Thank you !");
		backButtonMain.SetActive(false);
		mainMenu.GetComponent<Animation>().Play("HideMainMenu");
		exitButton.GetComponent<Animation>().Play("HideExitButton");
		thankYouEndDemoPanel.SetActive(true);
		
				thankYouEndDemoPanel.transform.FindChild("CenteredText").GetComponent<UILocalize>().key = "ThankYouCenteredText_Beta";
				thankYouEndDemoPanel.transform.FindChild("Text").GetComponent<UILocalize>().key = "ThankYouText_Beta";
		
			
		thankYouEndDemoPanel.transform.FindChild("CenteredText").gameObject.SetActive(false);
		thankYouEndDemoPanel.transform.FindChild("CenteredText").gameObject.SetActive(true);
		thankYouEndDemoPanel.transform.FindChild("Text").gameObject.SetActive(false);
		thankYouEndDemoPanel.transform.FindChild("Text").gameObject.SetActive(true);
	}

		/// <summary>
		/// Android gets the plain keys and every other platform gets the keys with the _iOS suffix.
		/// The labels are then toggled so the new keys take effect.
		/// </summary>
		void ShowEndDemoThankYou()
		{
			GetComponent<AudioSource>().clip = OkGuiSound;
			GetComponent<AudioSource>().Play();
			onEndDemoThankYouPage=true;
			showThankYouEndDemo = false;
			Debug.Log("Thank you !");
			mainMenu.GetComponent<Animation>().Play("HideMainMenu");
			exitButton.GetComponent<Animation>().Play("HideExitButton");
			thankYouEndDemoPanel.SetActive(true);
			
			if(onAndroid)
			{
				thankYouEndDemoPanel.transform.FindChild("CenteredText").GetComponent<UILocalize>().key = "ThankYouEndDemoCenteredText";
				thankYouEndDemoPanel.transform.FindChild("Text").GetComponent<UILocalize>().key = "ThankYouEndDemoText";
			}
			else
			{
				thankYouEndDemoPanel.transform.FindChild("CenteredText").GetComponent<UILocalize>().key = "ThankYouEndDemoCenteredText_iOS";
				thankYouEndDemoPanel.transform.FindChild("Text").GetComponent<UILocalize>().key = "ThankYouEndDemoText_iOS";
			}
			
			thankYouEndDemoPanel.transform.FindChild("CenteredText").gameObject.SetActive(false);
			thankYouEndDemoPanel.transform.FindChild("CenteredText").gameObject.SetActive(true);
			thankYouEndDemoPanel.transform.FindChild("Text").gameObject.SetActive(false);
			thankYouEndDemoPanel.transform.FindChild("Text").gameObject.SetActive(true);
		}
		void Awake()
		{
			
		}

		/// <summary>
		/// Its body is empty. NewGamePressed and ContinuePressed call it before leaving the menu.
		/// </summary>
		void RemoveEventDelegates()
		{
		}

			/// <summary>
			/// Hides the buying indicator after a failed purchase. If Start found none, it looks
			/// under DonationsPanel first.
			/// </summary>
			void OnPurchaseFailedEvent(int arg1, string arg2)
			{
				if(processingMessage == null)
				{
					processingMessage = GameObject.Find("2DGUI/Camera/Anchor/DonationsPanel/Buying");
				}
				if(processingMessage != null)
				{
					processingMessage.SetActive(false);
				}
			}

			/// <summary>
			/// A restored purchase stores Has_Donated and then runs the same wallpaper unlock as a
			/// new donation.
			/// </summary>
			void OnTransactionRestoredEvent(string restored)
			{
				if(processingMessage == null)
				{
					processingMessage = GameObject.Find("2DGUI/Camera/Anchor/DonationsPanel/Buying");
				}
				if(processingMessage != null)
				{
					processingMessage.SetActive(false);
				}
				PlayerPrefs.SetInt("Has_Donated", 1);

				UnlockWallpaper();
			}

			/// <summary>
			/// Invoked shortly after Start. It shows the explanation when acceptance was never
			/// stored or was declined (value 0), but not on the Windows player or in the Windows
			/// editor.
			/// </summary>
			public void AdCheck()
			{
				if(!PlayerPrefs.HasKey("Has_Accepted_GPG") || PlayerPrefs.GetInt("Has_Accepted_GPG") == 0)
				{
					if(Application.platform != RuntimePlatform.WindowsPlayer)
					{
						if(Application.platform != RuntimePlatform.WindowsEditor )
						{
							ShowAdExplanation();
						}
					}
				}
			}

			/// <summary>
			/// Hides the main menu and its side buttons while the explanation is shown.
			/// OkAdExplanationPressed and CancelAdExplanationPressed restore them.
			/// </summary>
			void ShowAdExplanation()
			{
				mainMenu.gameObject.SetActive(false);
				donateButton.SetActive(false);
				rateButton.SetActive(false);
				exitButton.SetActive(false);
				onAdExplanationPage = true;
				adExplanation.SetActive(true);
				GetComponent<AudioSource>().clip = OkGuiSound;
				GetComponent<AudioSource>().Play();
			}
			void ShowGameLaunchAdd()
			{
			}
		
		
			
			/// <summary>
			/// Persists the choice and refreshes the level labels. It does not fill the static
			/// texts, so InitializeStrings must also run for the new language.
			/// </summary>
			public static void SetLanguage(string newLanguage)
			{
				PlayerPrefs.SetString("Current_Language", newLanguage);
				ReactivateNGUILabels();
			}

			/// <summary>
			/// Toggling each label off and on makes NGUI redraw it with current text. Labels
			/// outside a LevelDesign object are not touched, and the method does nothing when no
			/// LevelDesign exists.
			/// </summary>
			public static void ReactivateNGUILabels()
			{
				if(GameObject.Find("LevelDesign") != null)
				{
					UILabel [] t_labels = GameObject.Find("LevelDesign").GetComponentsInChildren<UILabel>();

					foreach(UILabel t_label in t_labels)
					{
						t_label.gameObject.SetActive(false);
						t_label.gameObject.SetActive(true);
					}
				}
			}

			/// <summary>
			/// Reads the sound pref first so that currentSoundString matches it. A language other
			/// than English, French or Italian matches no branch and leaves every string and
			/// Localization.language unchanged.
			/// </summary>
			public static void InitializeStrings(string newLanguage)
			{
				sound = PlayerPrefs.GetString("Current_Sound");
				if(newLanguage=="English")
				{
					
					newGameString="New Game";
					optionsString="Options";
					continueString="Continue";
					exitString="Exit";
					lastCheckPointString="Checkpoint";
					restartLevelString="Restart";
					grabString="Grab";
					dropString ="Drop";


						objectivesTitleString="Objective";
					// onAndroid must already be set, which Start does before calling here. Any
					// other platform falls through to the keyboard or hand wording chosen by
					// usingLeap.
					if(onAndroid)
					{
						movingTutorialString="Use your left thumb to move";
						cameraTutorialString="Use your right thumb to look around";
						blocTutorialString="Get next to a cube and touch it to grab it";
					
						bloc2TutorialString="Touch it again to drop it";
						gunTutorialString="Touch your Tazer\nto use it";
						jetPackTutorialString="Jump in the air, then hold your finger to use the Jet Pack";
						movingLayerTextString="Touch and hold\n\nWithin this area";
						movingLayerTextString2="Slide your finger\n\nIn a direction";
						cameraLayerTextString="Touch and hold\n\nWithin this area";
						cameraLayerTextString2="Move your finger\n\nIn a direction";
						touchString="Touch";
						blowTorchTouchString="Cut";
						pickupString = "Pick up";
						jumpLayerTextString="Touch here\nto Jump";

						generatorString="Repair";
						generator2String="Restart";
						lightLaserString="Turn On";
						lightLaserRotate="Rotate";
						bigDoorString="Open";
						
						
					}
					else
					{
						// False gives keyboard and mouse instructions, and true gives hand-gesture
						// instructions.
						if(!usingLeap)
					{
						movingTutorialString="Use W, S, A and D to move";
						cameraTutorialString="Move your mouse to look around";
						blocTutorialString="Get next to a cube and press E to grab it";
						
						bloc2TutorialString="Press E again to drop it";
						gunTutorialString="Left click\nto shoot";
						jetPackTutorialString="Jump in the air, then hold your finger to use the Jet Pack";
						movingLayerTextString="Use W, S, A and D to move";
						movingLayerTextString2="Use W, S, A and D to move";
						cameraLayerTextString="Move your mouse to look around";
						cameraLayerTextString2="Move your mouse to look around";
						touchString="E\nActivate";
						blowTorchTouchString="E\nCut";
						pickupString = "E\nPick up";
						jumpLayerTextString="Space\nto Jump";

						generatorString="Repair";
						generator2String="Restart";
						lightLaserString="Turn On";
						lightLaserRotate="Rotate";
						bigDoorString="Open";

					}
					else
					{
						movingTutorialString="Move your hand forward or backwards to move";
						cameraTutorialString="Move your hand left or right to look around";
						blocTutorialString="Get next to a cube and use a one-finger hit to grab it";
						
						bloc2TutorialString="Use a one-finger hit again to drop it";
						gunTutorialString="Left click\nto shoot";
						jetPackTutorialString="Jump in air, then hold Space to use the Jet Pack";
						movingLayerTextString="Move your hand forward or backwards to move";
						movingLayerTextString2="Move your hand forward or backwards to move";
						cameraLayerTextString="Move your hand left or right to look around";
						cameraLayerTextString2="Move your hand left or right to look around";
						touchString="Touch\nActivate";
						blowTorchTouchString="Touch\nCut";
						pickupString = "Touch\nPick up";
						jumpLayerTextString="Space\nto Jump";

						generatorString="Repair";
						generator2String="Restart";
						lightLaserString="Turn On";
						lightLaserRotate="Rotate";
						bigDoorString="Open";
					}
					
					}
					// Shared by all three input modes, as are the remaining English texts below.
					jumpTutorialString="Jump over this laser";


					
					newGameIntroText="The shortest distance between now and then\nis a straight line between two points.";
					blocSwitchTutorialString="Use cubes to activate ground switches";
					languageButtonString="Language";
					currentLanguageString="English";
					thankYouString="Thank you for playing the Beta! Now returning to menu...";
					thankYouDemoString="Thank you for playing the Demo! Now returning to menu...";
					firstGunSwitchTutorialString="Taze switches from a distance to activate them";
					LowFuelNotificationString="Low Fuel";
					JetPackPickupNotificationString="Jet Pack Acquired";
					GunPickupNotificationString="Tazer Acquired";
					CheckpointNotificationString="Checkpoint";
					HealthCollectedNotificationString="Healed";
					HealthFullNotificationString="Health Full";
					AmmoCollectedNotificationString="Tazer Energy Collected";
					AmmoFullNotificationString="Tazer Energy Full";
					noAmmoNotificationString="Tazer Energy depleted";
					healthBarTutorialString="This is your Health Bar\nIf it's empty, you're dead";
					movingLayerTitleString="Movement";
					cameraLayerTitleString="Camera Movement";
					jumpLayerTitleString="Jump";


					openDoorObjectiveString="Open the door";
					goThroughObjectiveString ="Reach the exit of the room";
					shootFirstTime ="Shoot!";
					
					healthString ="  Health";
					fuelString ="  Fuel";
					
					moveForwardObjectiveString = "Move forward";
					moveCameraObjectiveString = "Rotate the camera";
					moveOnObjectiveString = "Move on...";
					findLiftObjectiveString="Find the lift";
					useLiftObjectiveString="Use the lift";
					findWayOutObjectiveString="Find a way out";
					getPassedBridgeObjectiveString="Get passed the bridge";
					getOutOfThisRoomObjectiveString="Get out of this room!";
					activateBothSwitchesObjectiveString="Activate both ground switches";
					getGunObjectiveString="Get the Tazer!";
					shootFirstSwitchObjectiveString="Taze the switch";
					findAmmoObjectiveString="Find Energy for the Tazer!";
					OpenMuseumDoorObjectiveString="Open the Door";
					AccessMaintenanceObjectiveString="Access Mirrors Maintenance";
					ActivateButtonLightLaserObjectiveString="Activate Button With Laser";
					AccessCosmosRoomObjectiveString="Access Cosmos Room";
					AccessGeneratorObjectiveString="Open Generator Bay";
					RepairGeneratorObjectiveString="Repair Generator";
					AccessSoulRoomObjectiveString="Access Soul Room";
					blowTorchAcquiredString="Blowtorch Acquired";
					jetpackIsBrokenString="Jetpack Broken";
					GetJetPack = "Get the JetPack!";
					ReachOtherSide = "Reach other side";
					EnterBigRoom = "Enter the Big Room";
					ReachTop = "Reach the top";
					ActivateRoof = "Activate the Roof";
					BridgeMinigame = "Align the Bridge";

						// Follows the sound value read at the top of this method, so any value
						// other than "Yes" shows "No".
						if(sound =="Yes")
						{
							currentSoundString="Yes";
						}
						else
						{
							currentSoundString="No";
						}
						
						
						musicButtonString="Music";
					soundButtonString="Sound";
					// Keeps NGUI's Localization in step with the static texts just written.
					Localization.language="English";
					
					}
					else if(newLanguage=="French")
				{

					newGameString="Commencer";
					optionsString="Options";
					continueString="Continuer";
					exitString="Quitter";
					lastCheckPointString="Checkpoint";
					restartLevelString="Recommencer";
					grabString="Porter";
					dropString ="Lâcher";
					objectivesTitleString="Objectif";
					// As in English: touch wording on Android, keyboard or Leap wording elsewhere
					// depending on usingLeap.
					if(onAndroid)
					{
						movingTutorialString="Utilisez votre pouce gauche pour vous déplacer";
						cameraTutorialString="Utilisez votre pouce droit pour regarder autour de vous";
						blocTutorialString="Approchez-vous d'un cube et touchez-le pour le porter";
					
						bloc2TutorialString="Touchez-le encore une fois pour le lâcher";
						gunTutorialString="Touchez votre Tazer\npour l'utiliser";
						touchString="Touchez";

						blowTorchTouchString="Couper";
						pickupString = "Prendre";

						generatorString="Réparer";
						generator2String="Redémarrer";
						lightLaserString="Allumer";
						lightLaserRotate="Tourner";
						bigDoorString="Ouvrir";
	

						jetPackTutorialString="En l'air, sautez une seconde fois et maintenez votre doigt pour utliliser le Jet Pack";
						movingLayerTextString="Touchez et maintenez\n\nDans cette zone";
						movingLayerTextString2="Glissez votre doigt\n\nDans une direction";
						cameraLayerTextString="Touchez et maintenez\n\nDans cette zone";
						cameraLayerTextString2="Glissez votre doigt\n\nDans une direction";
						jumpLayerTextString="Touchez-ici\npour Sauter";
					}
					else
					{
						// The movement keys are given as Z, Q, S and D, matching the AZERTY
						// layout.
						if(!usingLeap){
						movingTutorialString="Utilisez Z,Q,S et D pour vous déplacer";
						cameraTutorialString="Déplacez votre souris pour regarder autour de vous";
						blocTutorialString="Approchez-vous d'un cube et appuyez sur E pour le porter";

						bloc2TutorialString="Appuyez sur E encore une fois pour le lâcher";
						gunTutorialString="Clic gauche\npour tirer";
						touchString="E\nActiver";
						blowTorchTouchString="E\nCouper";
						pickupString="E\nPrendre";

						generatorString="Réparer";
						generator2String="Redémarrer";
						lightLaserString="Allumer";
						lightLaserRotate="Tourner";
						bigDoorString="Ouvrir";

						jetPackTutorialString="En l'air, sautez une seconde fois et maintenez Espace pour utliliser le Jet Pack";
						movingLayerTextString="Utilisez Z,Q,S et D\npour vous déplacer";
						movingLayerTextString2="Utilisez Z,Q,S et D\npour vous déplacer";
						cameraLayerTextString="Déplacez votre souris pour regarder autour de vous";
						cameraLayerTextString2="Déplacez votre souris pour regarder autour de vous";
						jumpLayerTextString="Espace\npour Sauter";

						
						}
						else
						{
							movingTutorialString="Avancez ou reculez votre main pour vous déplacer";
							cameraTutorialString="Déplacez votre main à gauche ou à droite pour regarder autour de vous";
							blocTutorialString="Approchez-vous d'un cube et touchez-le d'un doigt pour le porter";

							bloc2TutorialString="Touchez-le encore d'un doigt pour le lâcher";
							gunTutorialString="Clic gauche\npour tirer";
							touchString="Touchez\nActiver";
							blowTorchTouchString="Touchez\nCouper";
							pickupString="Touchez\nPrendre";

							generatorString="Réparer";
							generator2String="Redémarrer";
							lightLaserString="Allumer";
							lightLaserRotate="Tourner";
							bigDoorString="Ouvrir";

							jetPackTutorialString="En l'air, sautez une seconde fois et maintenez Espace pour utiliser le Jet Pack";
							movingLayerTextString="Avancez ou reculez votre main pour vous déplacer";
							movingLayerTextString2="Avancez ou reculez votre main pour vous déplacer";
							cameraLayerTextString="Déplacez votre main à gauche ou à droite pour regarder autour de vous";
							cameraLayerTextString2="Déplacez votre main à gauche ou à droite pour regarder autour de vous";
							jumpLayerTextString="Espace\npour Sauter";
						}
					}
					jumpTutorialString="Sautez par-dessus ce laser";

					

					newGameIntroText="La plus courte distance entre maintenant et après\nest une ligne droite entre deux points.";
					blocSwitchTutorialString="Utilisez des cubes pour activer les interrupteurs au sol";
					languageButtonString="Langue";
					currentLanguageString="Français";
					thankYouString="Merci d'avoir testé la Beta! Retour au menu...";
					thankYouDemoString="Merci d'avoir joué la Démo! Retour au menu...";
					firstGunSwitchTutorialString="Tazez des interrupteurs distants pour les activer";
					LowFuelNotificationString="Energie Faible";
					JetPackPickupNotificationString="Jet Pack Acquis";
					GunPickupNotificationString="Tazer Acquis";
					CheckpointNotificationString="Checkpoint";
					HealthCollectedNotificationString="Soigné";
					HealthFullNotificationString="Santé Max";
					AmmoCollectedNotificationString="Energie pour Tazer Ramassée";
					AmmoFullNotificationString="Energie pour Tazer Max";
					noAmmoNotificationString="Energie pour Tazer épuisée";
					healthBarTutorialString="Lorsque cette jauge est vide, vous mourrez";
					movingLayerTitleString="Déplacement";
					cameraLayerTitleString="Déplacement Caméra";
					jumpLayerTitleString="Sauter";

					openDoorObjectiveString="Ouvrez la porte";
					goThroughObjectiveString="Atteignez la sortie de la salle";
					shootFirstTime ="Tirez!";
					
					healthString=  "  Santé";
					fuelString=  "  Jetpack";
					
					moveForwardObjectiveString="Avancez droit devant vous";
					moveCameraObjectiveString="Regardez autour de vous";
					moveOnObjectiveString="Continuez...";
					findLiftObjectiveString="Trouvez l'ascenceur";
					useLiftObjectiveString="Utilisez l'ascenceur";
					findWayOutObjectiveString="Trouvez une sortie";
					getPassedBridgeObjectiveString="Traversez le pont";
					getOutOfThisRoomObjectiveString="Sortez de cette salle !";
					activateBothSwitchesObjectiveString="Activez les deux interrupteurs";
					getGunObjectiveString="Prenez le Tazer !";
					shootFirstSwitchObjectiveString="Tazez l)interrupteur";
					findAmmoObjectiveString="Trouvez de l'Energie pour le Tazer !";
					OpenMuseumDoorObjectiveString="Ouvrez la Porte";
					AccessMaintenanceObjectiveString="Accédez au Controle des Mirroirs";
					ActivateButtonLightLaserObjectiveString="Activatez le Bouton avec le Laser";
					AccessCosmosRoomObjectiveString="Accédez à la Salle du Cosmos";
					AccessGeneratorObjectiveString="Ouvrez la Baie du Générateur";
					RepairGeneratorObjectiveString="Réparez le Générateur";
					AccessSoulRoomObjectiveString="Accédez à la Salle de l'Esprit";
					blowTorchAcquiredString="Chalumeau Acquis";
					jetpackIsBrokenString="Jetpack Cassé";
					GetJetPack = "Prenez le JetPack !";
					ReachOtherSide = "Traversez le trou";
					EnterBigRoom = "Accédez à la grande salle";
					ReachTop = "Atteignez le toît";
					ActivateRoof = "Activez le toît";
					BridgeMinigame = "Alignez le Pont";

					if(sound =="Yes")
						{
							currentSoundString="Oui";
						}
						else
						{
							currentSoundString="Non";
						}
					
					
					musicButtonString="Musique";
					soundButtonString="Son";
					Localization.language="French";
			}
			else if(newLanguage=="Italian")
			{
				// The Italian branch has no platform or input-mode check, so the touch wording is
				// used on every platform.
				newGameString="Nuova Partita";
				optionsString="Opzioni";
				continueString="Continua";
				exitString="Exit";
				lastCheckPointString="Ultimo Punto di controllo";
				restartLevelString="Ricomincia Livello";
				grabString="Prendi";
				dropString = "Lascia";
			
				objectivesTitleString="Obiettivo";

					movingTutorialString="Usa il pollice sinistro per muoverti";
					cameraTutorialString="Usa il pollice destro per guardarti intorno";
					jumpTutorialString="Salta sopra questo laser";
					blocTutorialString="Avvicinati a un cubo e toccalo per prenderlo";
				
					bloc2TutorialString="Toccalo ancora per lasciarlo cadere";
					gunTutorialString="Tocca la pistola\nper sparare";
					blocSwitchTutorialString="Usa i cubi per attivare gli interruttori sul pavimento";
					languageButtonString="Lingua";
					currentLanguageString="Italiano";
					thankYouString="Ti ringrazio per avere giocato con la versione Alfa! Ora si torna al menu...";
					thankYouDemoString="Thank you for playing the Demo! Returning to menu...";
					jetPackTutorialString="Salta e tieni premuto per usare il Jet Pack";
					firstGunSwitchTutorialString="Spara gli interruttori da lontano per attivarli";
					LowFuelNotificationString="Liv. carburante basso";
					JetPackPickupNotificationString="Jet Pack acquisito";
					GunPickupNotificationString="Tazer acquisita";
					CheckpointNotificationString="Punto di controllo";
					HealthCollectedNotificationString="Ricaricato la salute";
					HealthFullNotificationString="Salute al massimo";
					AmmoCollectedNotificationString="Munizioni ottenute";
					AmmoFullNotificationString="Munizioni al completo";
					noAmmoNotificationString="Nessuna munuzione!";
					movingLayerTextString="Tocca e tieni premuto\n\nin questa area";
						movingLayerTextString2="Scorri il dito\n\nin una direzione";
					healthBarTutorialString="Questa è la Barra della Salute\nSe è vuota, sei morto";
					cameraLayerTextString="Tocca e tieni premuto\n\nin questa area";
						cameraLayerTextString2="Scorri il dito\n\nin una direzione";
					movingLayerTitleString="Movimento";
					cameraLayerTitleString="Spostamento della Visuale";
					jumpLayerTextString="Tocca qui\nper saltare";
					jumpLayerTitleString="Salta";

					openDoorObjectiveString="Apri la porta";
					goThroughObjectiveString="Raggiungi l'uscita della stanza";
					shootFirstTime ="Shoot!";
					
					healthString =  "  Salute";
					fuelString =  "  Carburante";
					
					moveForwardObjectiveString = "Muoviti in avanti";
					moveCameraObjectiveString = "Sposta la visuale";
					moveOnObjectiveString = "Move on...";
					findLiftObjectiveString="Trova l'ascensore";
					useLiftObjectiveString="Usa l'ascensore";
					findWayOutObjectiveString="Trova un modo per uscire";
					getPassedBridgeObjectiveString="Supera il ponte";
					getOutOfThisRoomObjectiveString="Esci da questa stanza!";
					activateBothSwitchesObjectiveString="Attiva entrambi gli interruttori sul pavimento";
					getGunObjectiveString="Prendi la Tazer!";
					shootFirstSwitchObjectiveString="Spara all'interruttore";
					findAmmoObjectiveString="Trova le munizioni!";
					OpenMuseumDoorObjectiveString="Open the Door";
					AccessMaintenanceObjectiveString="Access Mirror Maintenance";
					ActivateButtonLightLaserObjectiveString="Activate Button With Laser";
					AccessCosmosRoomObjectiveString="Access Cosmos Room";
					AccessGeneratorObjectiveString="Open Generator Bay";
					RepairGeneratorObjectiveString="Repair Generator";
					AccessSoulRoomObjectiveString="Access Soul Room";
					blowTorchAcquiredString="Blowtorch Acquired";
					jetpackIsBrokenString="Jetpack Broken";
					GetJetPack = "Prendi il Jet Pack!";
					ReachOtherSide = "Raggiungi l'altro lato";
					EnterBigRoom = "Entra nella Grande Stanza";
					ReachTop = "Raggiungi la cima";
					ActivateRoof = "Attivare il tetto";
					BridgeMinigame = "Align the Bridge";

					
							// These prompts are set here for the Italian branch only. The
							// generator, laser and door prompts are left at their previous values.
							touchString="Tocca";
						blowTorchTouchString="Cut";
						pickupString = "Pick up";
					if(sound =="Yes")
						{
							currentSoundString="Yes";
						}
						else
						{
							currentSoundString="No";
						}
					
					
					musicButtonString="Musica";
					soundButtonString="Effetti sonori";
					
				
					
					Localization.language="Italian";
				}		 
				
			}
			
			


			/// <summary>
			/// Polls the joystick list every frame and flips controllerConnected only when the
			/// state changes. It then handles Escape in the menu.
			/// </summary>
			void Update ()
			{

				if (!controllerConnected)
				{
					// Unity can keep an empty name for a disconnected controller, so an empty
					// first entry counts as no controller.
					if (Input.GetJoystickNames ().Length > 0 && Input.GetJoystickNames ()[0] != string.Empty)
					{
						controllerConnected = true;


					}
				}
				else
				{
					if (Input.GetJoystickNames ().Length <= 0 || Input.GetJoystickNames ()[0] == string.Empty)
					{
 						controllerConnected = false;


					}

				}


				// Escape plays the cancel sound and then sends OnClick to the NGUI button for the
				// current page, so the same handlers run as for a click. The order is options,
				// donations (unless the end-game page is open), end-game thank-you, demo or beta
				// thank-you, and otherwise the exit button.
				if(Input.GetKeyDown(KeyCode.Escape) && Application.loadedLevelName == "Menu"){

						PlayGUISound("Cancel");

						if(onOptionsMenu)
						{
							// The flag is cleared before the back button's handlers run, so they
							// see the options page as already closed.
							onOptionsMenu = !onOptionsMenu;
							
							
							
							GUICamera2D.transform.FindChild("Anchor").FindChild("BackButton").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
						}
						else if (onDonationsMenu && !onEndGameThankYouPage)
						{
							GUICamera2D.transform.FindChild("Anchor").FindChild("BackButtonDonations").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
						}
						else if(onEndGameThankYouPage)
						{
							OkEndGamePressed();
						}else if(onEndDemoThankYouPage || onEndBetaThankYouPage)
				{
					// The demo and beta pages both use the Ok button found under this path.
					GUICamera2D.transform.FindChild("Anchor/ThankYouDemoPanel/Buttons/Ok").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				}
						else
						{
							GUICamera2D.transform.FindChild("Anchor").FindChild("Exit").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
						}
						
					
				}
				
			}
		
		
		void OnGUI()
		{
		}
		
		

			/// <summary>
			/// Toggles based on the stored pref, not the sound field. Anything other than "Yes"
			/// counts as off and switches to "Yes" at volume 1. The Volume pref and currentVolume
			/// are left untouched.
			/// </summary>
			public static void ChangeSound()
			{
				if(PlayerPrefs.GetString("Current_Sound") == "Yes")
				{
					AudioListener.volume=0;
					PlayerPrefs.SetString("Current_Sound", "No");
					sound="No";
				}
				else
				{
					AudioListener.volume=1;
					PlayerPrefs.SetString("Current_Sound", "Yes");
					sound="Yes";
				}
			}
			
			
			/// <summary>
			/// Requires a main camera with an AudioSource. An unrecognised type replays whatever
			/// clip that source already holds.
			/// </summary>
			private void PlayGUISound(string type)
			{
				if(type == "Ok")
				Camera.main.GetComponent<AudioSource>().clip=OkGuiSound;
				else if(type == "Cancel")
				Camera.main.GetComponent<AudioSource>().clip=CancelGuiSound;
				if(type == "Modification")
				Camera.main.GetComponent<AudioSource>().clip=ModificationGuiSound;
				
				Camera.main.GetComponent<AudioSource>().Play();
			}
			
			public static void ShowAd()
			{
			}

			public void HideAds()
			{
			}
			
		
			/// <summary>
			/// Only acts while options are open. It takes the slider's current value as the
			/// multiplier, saves it, and reloads the stored volume.
			/// </summary>
			public void BackButtonPressed()
			{
				
				if(onOptionsMenu){
					
					onOptionsMenu=false;
					sensitivityMultiplier=SensitivitySlider.sensitivitySliderCurrentValue;
					PlayerPrefs.SetFloat("Sensitivity", sensitivityMultiplier);
					currentVolume=PlayerPrefs.GetFloat("Volume");
				}
					
	
			}
			
			/// <summary>
			/// Overwrites all progress keys for a fresh run. The recording keys are set and then
			/// deleted, so they end up absent.
			/// </summary>
			public void NewGamePressed()
			{
				RemoveEventDelegates();
				HideAds();
				PlayerPrefs.SetString("SoulEffectsActive", "No");
				PlayerPrefs.SetString("Last_Checkpoint", "Start");
				PlayerPrefs.SetInt("Current_Level", 1);
				PlayerPrefs.SetString("Has_Gun", "No");
				PlayerPrefs.SetString("Has_JetPack", "No");
				// Sound and volume are saved again so that they survive the progress reset.
				PlayerPrefs.SetString("Current_Sound", sound);
				PlayerPrefs.SetFloat("Volume", currentVolume);
				PlayerPrefs.SetString("NewGame", "Yes");
				PlayerPrefs.SetInt("TotalSecsPlayed", 0);
				PlayerPrefs.DeleteKey("JumpHelpActive");
				PlayerPrefs.SetInt("Recording1PickedUp", 0);
				PlayerPrefs.DeleteKey("Recording1PickedUp");
				PlayerPrefs.SetInt("Recording2PickedUp", 0);
				PlayerPrefs.DeleteKey("Recording2PickedUp");

				// The MenuController flags tell DateOfBirthOKPressed to load the level and keep
				// the next menu Start from offering sign-in.
				MenuController.GetInstance().SetIsLaunchingNewGame(true);
				MenuController.GetInstance().SetIsComingFromGame(true);
				// Full builds ask for a birth year first and load the level from
				// DateOfBirthOKPressed. Demo and beta builds load after the same 0.9 s delay.
				if(!demo && !beta)
				{
					ShowDateOfBirthPopup();
				}
				else
				{
					LoadFirstLevelDemo();
				}



			}

		private void LoadFirstLevelDemo()
		{
			Invoke("LoadNewGame", 0.9f);
		}

		/// <summary>
		/// The OK button starts disabled. Enabling it is left to the form.
		/// </summary>
		private void ShowDateOfBirthPopup()
		{
			_dateOfBirthPopup.SetActive(true);
		
			_dateOfBirthPopup.transform.FindChild("Buttons/OK").GetComponent<UIButton>().isEnabled = false;
		}



		/// <summary>
		/// Accepts only when the label is not the "AAAA" placeholder and has exactly four
		/// characters, so "1990" passes while "199" and "AAAA" do not. The value stored is the
		/// UIInput text, not the label text.
		/// </summary>
		public void DateOfBirthOKPressed()
		{
			string yearString = _dateOfBirthPopup.transform.FindChild("Form/Year/Label").GetComponent<UILabel>().text;
			if(yearString != "AAAA" && yearString.Length == 4)
			{
				PlayerPrefs.SetString("Player_Birth_Year", _dateOfBirthPopup.transform.FindChild("Form/Year").GetComponent<UIInput>().text);
				// The level is only loaded when New Game opened the popup. After Continue, the
				// popup just closes.
				if(MenuController.GetInstance().IsLaunchingNewGame())
				{
					Invoke("LoadNewGame", 0.9f);
				}
				_dateOfBirthPopup.GetComponent<Animation>().Play("HideDonationsPanel");
			}
		}
		
		/// <summary>
		/// Build index 1 is the first level, as Current_Level 1 also implies elsewhere.
		/// </summary>
		private void LoadNewGame()
		{
			Application.LoadLevel(1);
		}

		/// <summary>
		/// Clears every page flag that the donations page can be stacked on.
		/// </summary>
		public void BackDonationsPressed()
			{
				onDonationsMenu = false;
				onOptionsMenu = false;
				showThankYouEndGame = false;
				onEndGameThankYouPage = false;
			}
			
			/// <summary>
			/// In a level, this applies the new sensitivity straight away through the player's
			/// Controls. In the menu controlScript is null and nothing else happens.
			/// </summary>
			public void BackPressed()
			{
				onOptionsMenu=false;
				if(controlScript != null)
					controlScript.UpdateSensitivity();
			}
			
			public void OptionsPressed()
			{
				onOptionsMenu=true;
			}
			
			/// <summary>
			/// A save counts as resumable when Current_Level is above 1, or it is 1 with a
			/// checkpoint other than empty or "Start". Example: level 1 at "Start" does nothing,
			/// and level 2 at any checkpoint loads build index 2.
			/// </summary>
			public void ContinuePressed()
			{
				
				RemoveEventDelegates();

					Debug.Log("Continue!");
				
				if(PlayerPrefs.GetInt("Current_Level") > 1 || (PlayerPrefs.GetString("Last_Checkpoint")!=String.Empty && PlayerPrefs.GetString("Last_Checkpoint") != "Start" && PlayerPrefs.GetInt("Current_Level") == 1) ){
					
					MenuController.GetInstance().SetIsLaunchingNewGame(false);
					
					PlayerPrefs.SetString("NewGame", "No");

					if(PlayerPrefs.GetInt("Current_Level") == 1)
					{
						
						// Resuming in level 1 always removes the jetpack.
						PlayerPrefs.SetString("Has_JetPack", "No");
					}

	
					MenuController.GetInstance().SetIsComingFromGame(true);
					Application.LoadLevel(PlayerPrefs.GetInt("Current_Level"));
					if(!PlayerPrefs.HasKey("Player_Birth_Year") && !demo)
					{
						ShowDateOfBirthPopup();
					}

				}
				
			}
			
			/// <summary>
			/// Quitting is only allowed from the menu scene.
			/// </summary>
			public void ExitPressed()
			{
					if(Application.loadedLevelName == "Menu")
					{
						Application.Quit();
					}
			}
			
		/// <summary>
		/// Does nothing on non-mobile platforms. Otherwise it hides the main menu, or, when a
		/// thank-you page is open, hides that page instead and clears its flag.
		/// </summary>
		public void DonationsPressed()
		{
			if(Application.isMobilePlatform){

				onDonationsMenu = true;

				if((!onEndGameThankYouPage) && (!onEndDemoThankYouPage) && (!onEndBetaThankYouPage))
				{
					Debug.Log("Hide Menu");
					mainMenu.GetComponent<Animation>().enabled=true;
					mainMenu.GetComponent<Animation>().Stop();
					if(mainMenu.GetComponent<ActiveAnimation>() != null)
					{
						mainMenu.GetComponent<ActiveAnimation>().Reset();
					}
					mainMenu.GetComponent<Animation>().Play("HideMainMenu");
					
				}
				

				 if(onEndGameThankYouPage)
				{
					thankYouEndGamePanel.GetComponent<Animation>().Play("HideDonationsPanel");
					onEndGameThankYouPage=false;

				}

				 if(onEndDemoThankYouPage)
				{
					thankYouEndDemoPanel.GetComponent<Animation>().Play("HideDonationsPanel");
					onEndDemoThankYouPage=false;

				}

				 // The beta page uses the demo panel, so both flags are cleared when it is hidden.
				 if(onEndBetaThankYouPage)
				{
					thankYouEndDemoPanel.GetComponent<Animation>().Play("HideDonationsPanel");
					onEndDemoThankYouPage = false;
					onEndBetaThankYouPage=false;
				}

			}else{

			}
				
		}
		public void GreenlightPressed()
		{
			Application.OpenURL("https://greenlight.example/spacerun");
		}
		/// <summary>
		/// Opens the store page and unlocks the rate achievement with no completion callback.
		/// </summary>
		public void RateButtonPressed()
		{
			Application.OpenURL("market://details?id=com.example.spacerun");
			Trollpants.CloudOnce.Achievements.rate.Unlock(null);
		}
		public void SmallDonation() {
			
		}
		public void LessSmallDonation() {
			
		}
		public void RegularDonation() {
			
		}
		public void QuiteLargeDonation() {
			Debug.Log("Donate 10$");
		}
		public void LargeDonation() {
			Debug.Log("Donate 20$");
		}
		public void VeryLageDonation() {
			Debug.Log("Donate 30$");
		}
		public void HugeDonation() {
			Debug.Log("Donate 50$");
		}
		public void MassiveDonation() {
			Debug.Log("Donate 75$");
		}
		public void ImpossibleDonation() {
			Debug.Log("Donate 100$");
		}


		/// <summary>
		/// The flag switches ShowEndGameThankYou to its donation layout.
		/// </summary>
		public void ShowDonationThankYou()
		{
			showDonationThankYou = true;
			ShowEndGameThankYou();

		}

		/// <summary>
		/// Fades the wallpaper in over 0.3 s and shows the thank-you panel. TakeScreenShotNow is
		/// scheduled 1.3 s later. The panel is looked up again because a store callback can reach
		/// this method outside the normal menu flow.
		/// </summary>
		public void UnlockWallpaper()
		{
			if(wallpaper != null)
			{
				wallpaper.SetActive(true);
				TweenAlpha t_alpha = TweenAlpha.Begin(wallpaper, 0.3f, 1);
			}

			thankYouEndGamePanel = GameObject.Find("2DGUI/Camera/Anchor/ThankYouPanel");
			
			if(thankYouEndGamePanel != null && thankYouEndGamePanel.GetComponent<Animation>() != null)
			{
				thankYouEndGamePanel.GetComponent<Animation>().enabled = true;
			}
			
			if(thankYouEndGamePanel.GetComponent<ActiveAnimation>() != null)
			{
				thankYouEndGamePanel.GetComponent<ActiveAnimation>().Reset();
			}
			thankYouEndGamePanel.GetComponent<Animation>().Play("ShowDonationsPanel");

				Invoke("TakeScreenShotNow", 1.3f);
				wallpapersUnloacked=true;
		}

		/// <summary>
		/// Starts the closing chain: set the flag, then ShowWallpaperOkNotification, then
		/// RemoveWallPaper, which fades the wallpaper out and opens the donation thank-you 0.3 s
		/// later.
		/// </summary>
		private void ImageAssetSaved(string path)
		{
			savedScreenshot = true;
			Debug.Log("SAVED");
			ShowWallpaperOkNotification();
		}

		private void TakeScreenShotNow()
		{
			// EncodeToPNG needs wallpaperVertical to be imported as readable.
			byte[] bytes = wallpaperVertical.EncodeToPNG();
		}

		private void ShowWallpaperOkNotification()
		{
			RemoveWallPaper();
		}

		/// <summary>
		/// The 0.3 s delay matches the fade, so the thank-you panel appears once the wallpaper is
		/// gone.
		/// </summary>
		private void RemoveWallPaper()
		{
			TweenAlpha t_alpha = TweenAlpha.Begin(wallpaper, 0.3f, 0);
			Invoke("ShowDonationThankYou", 0.3f);
		}


		/// <summary>
		/// Coroutine that saves the current screen as a PNG.
		/// </summary>
		IEnumerator UploadPNG() {
			// We should only read the screen after all rendering is complete
			yield return new WaitForEndOfFrame();
			
			// Create a texture the size of the screen, RGB24 format
			int width = Screen.width;
			// The texture is RGB24 without mipmaps and exactly the screen size, so ReadPixels
			// fills it from the origin.
			int height = Screen.height;
			Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );
			// Read screen contents into the texture
			tex.ReadPixels( new Rect(0, 0, width, height), 0, 0 );
			tex.Apply();
			
			// Encode texture into PNG
			byte[] bytes = tex.EncodeToPNG();
			// The texture is destroyed right after encoding because the byte array is all that is
			// needed.
			Destroy( tex );
			
			string path = Application.persistentDataPath + "/Fractal_Space_Wallpaper1.png";
			// On Android this replaces the app's files folder in the path with Pictures. On other
			// platforms the text is not found, so the file stays under persistentDataPath.
			path = path.Replace("Android/data/com.example.spacerun/files", "Pictures");
				System.IO.File.WriteAllBytes(path, bytes);


		}

		/// <summary>
		/// Two layouts share this panel. The normal end-game layout hides the main menu. The
		/// donation layout, chosen by showDonationThankYou, hides the donations back button and the
		/// donations panel instead. The keys and label toggling then match the chosen layout.
		/// </summary>
		public void ShowEndGameThankYou()
		{
			GetComponent<AudioSource>().clip = OkGuiSound;
			GetComponent<AudioSource>().Play();
			onEndGameThankYouPage = true;
			showThankYouEndGame = false;
			Debug.Log("Thank you !");
			if(!showDonationThankYou)
			{
				mainMenu.GetComponent<Animation>().Play("HideMainMenu");
			}
			else
			{
				backbuttonDonations.GetComponent<Animation>().enabled = true;
				if(backbuttonDonations.GetComponent<ActiveAnimation>() != null)
				{
					backbuttonDonations.GetComponent<ActiveAnimation>().Reset();
				}
				backbuttonDonations.GetComponent<Animation>().Play("HideBackButton");
				donationsPanel.GetComponent<Animation>().enabled = true;
				if(donationsPanel.GetComponent<ActiveAnimation>() != null)
				{
					donationsPanel.GetComponent<ActiveAnimation>().Reset();
				}
				donationsPanel.GetComponent<Animation>().Play("HideDonationsPanel");

			}
			exitButton.GetComponent<Animation>().Play("HideExitButton");
			thankYouEndGamePanel.GetComponent<Animation>().Play("ShowDonationsPanel");

			// The donation flag is consumed here, so the next call uses the normal end-game
			// wording unless ShowDonationThankYou sets it again.
			if(showDonationThankYou)
			{
				showDonationThankYou = false;
				if(onAndroid)
				{
					thankYouEndGamePanel.transform.FindChild("CenteredText").GetComponent<UILocalize>().key = "DonationCenteredText";
					thankYouEndGamePanel.transform.FindChild("Text").GetComponent<UILocalize>().key = "DonationThankYouText";
				}
				else
				{
					thankYouEndGamePanel.transform.FindChild("CenteredText").GetComponent<UILocalize>().key = "DonationCenteredText_iOS";
					thankYouEndGamePanel.transform.FindChild("Text").GetComponent<UILocalize>().key = "DonationThankYouText_iOS";
				}
			}
			else
			{
				thankYouEndGamePanel.transform.FindChild("CenteredText").GetComponent<UILocalize>().key = "ThankYouCenteredText";
				thankYouEndGamePanel.transform.FindChild("Text").GetComponent<UILocalize>().key = "ThankYouText";
			}
			
			thankYouEndGamePanel.transform.FindChild("CenteredText").gameObject.SetActive(false);
			thankYouEndGamePanel.transform.FindChild("CenteredText").gameObject.SetActive(true);
			thankYouEndGamePanel.transform.FindChild("Text").gameObject.SetActive(false);
			thankYouEndGamePanel.transform.FindChild("Text").gameObject.SetActive(true);
		}

		/// <summary>
		/// Stores 0 so that AdCheck offers the explanation again on the next fresh menu entry. It
		/// also clears playGamesInitialized, which makes LogIn, achievements and leaderboards do
		/// nothing until the menu starts again.
		/// </summary>
		public void CancelAdExplanationPressed()
		{
			PlayerPrefs.SetInt("Has_Accepted_GPG", 0);
			authenticated=false;
			playGamesInitialized = false;
			adExplanation.SetActive(false);
			donateButton.SetActive(true);
			rateButton.SetActive(true);
			exitButton.SetActive(true);
			mainMenu.gameObject.SetActive(true);
			mainMenu.GetComponent<Animation>().Play("ShowMainMenu");
			onAdExplanationPage = false;
		}

		public void LogIn()
		{
			// Nothing happens unless Play Games has been initialized. That flag is set when the
			// menu starts and reset on cancel.
			if(playGamesInitialized){
				// The callback can come after this method returns. Storing acceptance only on
				// success means Start will sign in automatically next time. The indicator is
				// hidden whatever the outcome.
				Social.localUser.Authenticate((bool success) =>
				                              {
					// handle success or failure
					authenticated=success;
					Debug.Log("SUCCESSFULLY AUTHENTICATED IN GOOGLE PLAY GAMES: "+success);
					if(authenticated){
						PlayerPrefs.SetInt("Has_Accepted_GPG", 1);
						}
					if(processingMessage != null)
					{
						processingMessage.SetActive(false);
					}

					
				});
			}

		}


		/// <summary>
		/// LogIn runs before the menu is restored. Acceptance is only stored if sign-in succeeds,
		/// so after a failure the explanation is shown again on the next fresh menu entry.
		/// </summary>
		public void OkAdExplanationPressed()
		{
			LogIn();
			adExplanation.SetActive(false);
			donateButton.SetActive(true);
			rateButton.SetActive(true);
			exitButton.SetActive(true);
			mainMenu.gameObject.SetActive(true);
			mainMenu.GetComponent<Animation>().Play("ShowMainMenu");
			onAdExplanationPage = false;
		}

		/// <summary>
		/// Clears all three page flags and brings back the main menu and exit button. It then hides
		/// the demo panel, which the beta page also uses.
		/// </summary>
		public void OkEndBetaGamePressed()
		{
			onEndGameThankYouPage=false;
			onEndDemoThankYouPage=false;
			onEndBetaThankYouPage=false;
			mainMenu.GetComponent<Animation>().Play("ShowMainMenu");
			exitButton.GetComponent<Animation>().enabled = true;
			if(exitButton.GetComponent<ActiveAnimation>() != null)
			{
				exitButton.GetComponent<ActiveAnimation>().Reset();
		}
			exitButton.GetComponent<Animation>().Play("ShowExitButton");
			thankYouEndDemoPanel.GetComponent<Animation>().enabled = true;
			if(thankYouEndDemoPanel.GetComponent<ActiveAnimation>() != null)
			{
				thankYouEndDemoPanel.GetComponent<ActiveAnimation>().Reset();
			}
			thankYouEndDemoPanel.GetComponent<Animation>().Play("HideDonationsPanel");
			thankYouEndDemoPanel.GetComponent<Animation>().Play("HideDonationsPanel");
		}
		
		/// <summary>
		/// Also reached from Escape on the end-game page. It clears all three page flags and hides
		/// the end-game panel.
		/// </summary>
		public void OkEndGamePressed()
		{
			onEndGameThankYouPage=false;
			onEndDemoThankYouPage=false;
			onEndBetaThankYouPage=false;
			mainMenu.GetComponent<Animation>().Play("ShowMainMenu");
			exitButton.GetComponent<Animation>().enabled = true;
			if(exitButton.GetComponent<ActiveAnimation>() != null)
			{
				exitButton.GetComponent<ActiveAnimation>().Reset();
			}
			exitButton.GetComponent<Animation>().Play("ShowExitButton");
			thankYouEndGamePanel.GetComponent<Animation>().enabled = true;
			if(thankYouEndGamePanel.GetComponent<ActiveAnimation>() != null)
			{
				thankYouEndGamePanel.GetComponent<ActiveAnimation>().Reset();
			}
			thankYouEndGamePanel.GetComponent<Animation>().Play("HideDonationsPanel");
			thankYouEndGamePanel.GetComponent<Animation>().Play("HideDonationsPanel");
		}

		/// <summary>
		/// Clears the end-game and demo page flags before restoring the main menu and exit button.
		/// </summary>
		public void OkEndDemoPressed()
		{
			onEndGameThankYouPage=false;
			onEndDemoThankYouPage=false;
			mainMenu.GetComponent<Animation>().Play("ShowMainMenu");
			exitButton.GetComponent<Animation>().enabled = true;
			if(exitButton.GetComponent<ActiveAnimation>() != null)
			{
				exitButton.GetComponent<ActiveAnimation>().Reset();
			}
			exitButton.GetComponent<Animation>().Play("ShowExitButton");
			thankYouEndDemoPanel.GetComponent<Animation>().enabled = true;
			if(thankYouEndDemoPanel.GetComponent<ActiveAnimation>() != null)
			{
				thankYouEndDemoPanel.GetComponent<ActiveAnimation>().Reset();
			}
			thankYouEndDemoPanel.GetComponent<Animation>().Play("HideDonationsPanel");
			thankYouEndDemoPanel.GetComponent<Animation>().Play("HideDonationsPanel");
		}

		public void BetaFormPressed()
		{
			Application.OpenURL("https://forms.example/spacerun-beta");
		}
		
		public void GPlusPagePressed()
		{
			Application.OpenURL("https://community.example/spacerun-page");
		}

		public void GPlusComPressed()
		{
			Application.OpenURL("https://community.example/spacerun-community");
		}

		public void FacebookPressed()
		{
			Application.OpenURL("https://social.example/spacerun3dfree");
		}

		/// <summary>
		/// Only opens on mobile, and only when sign-in is both initialized and authenticated. In
		/// every other case the press does nothing.
		/// </summary>
		public void AchievementsPressed()
		{
			if(onAndroid || onIOS)
			{
				if(playGamesInitialized && authenticated)
				{
					Social.ShowAchievementsUI();
				}
			}
		}

		public void LeaderboardsPressed()
		{
			if(onAndroid || onIOS)
			{
				if(playGamesInitialized && authenticated)
				{
					Social.ShowLeaderboardUI();
				}
			}
		}
}
