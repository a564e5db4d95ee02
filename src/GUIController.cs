using UnityEngine;
/*   
 * GUIController Class.
 * in this class the Script handles all of the HUD
 * and lets all other classes to control the HUD
 * At the very end of the class you should find all 
 * the functions that the HUD offers you to use 
 */

public class GUIController : MonoBehaviour
{
    public static GUIController Instance;

    public GUISkin chapterTextSkin; //The skin of the chapter text GUI
    public GUISkin healthBarSkin; //The skin of the health bar
    public GUISkin InGameMenuSkin; //The skin of the Menu when the game is not running
    public GUISkin jetPackFuelBarSkin;
    public GUISkin notificationSkin;
    public GUISkin screenLayerSkin; //Skin for the texts used on screen layers.
    public GUISkin objectivesSkin;
    public GUISkin newGameIntroTextSkin;
    public Texture black; //Texture for the black image used in the fading effect
    private float fadeAlpha; //the alpha variable of the black texture
    private bool fadeOut; //If the screen is scheduled to fade out, we set this to true
    private bool fadeIn; //If the screen is scheduled to fade in, we set this to true

    private float chapterTextFadeAlpha; //Alpha variable of the chapter text
    private bool showChapterText; //If the chapter text is being shown on screen, this is set to true
    private Controls controlScript;
    private string chapterText; //the actual text that will appear on the screen
    private bool fadeInChapterText; //If the chapter text is scheduled to fade in this is set to true

    /*Health Bar and Fuel bar */
    public Texture2D healthBar;
    public Texture2D healthForeground;
    public Texture2D fuelBar;
    public Texture2D fuelForeground;
    /* Hurt Screen effect variables */
    public Texture hurtImage;
    public Texture healImage;
    private float hurtImageAlpha; //the alpha variable of the hurt screen balde image
    private bool showHurtImage; //this variable is used to control when to start showing the hurt screen blade image
    private bool fadeInHurtImage; //This variable controls when to start fading out the hurt screen blade image
    private Texture hurtImageToShow; //The actual texture to use on screen

    /* Health and fuel bars position on confident (out-side of the screen) Y position */
    private float yHealthBar;
    private float yFuelBar;

    /* Buttons Textures */
    public Texture2D button_yellow_normal;
    public Texture2D button_yellow_hover;
    public Texture2D button_green_normal;
    public Texture2D button_green_hover;
    public Texture2D button_red_normal;
    public Texture2D button_red_hover;
    public Texture2D button_blue_normal;
    public Texture2D button_blue_hover;
    public Texture2D exitButton_normal;
    public Texture2D exitButton_hover;
    public Texture2D backButton_normal;
    public Texture2D backButton_hover;
    public Texture2D playButton_normal;
    public Texture2D playButton_hover;

    public Texture popupTexture;
    public Texture popupLargeTexture;

    // Tutorial variables

    public GUISkin tutorialSkin; //Skin used for the tutorial/help
    private string tutorialStringToShow; //String to show for the tutorial/help
    private bool showTutorial;
    private float yTutorial;
    private int yTutorialFrame; //the frame in which the tutorial last slid
    private string activeTutorial;
    public static bool onOptionsMenu = false;

    private bool showNotification;
    private string notificationText;
    private float notificationAlpha;
    private bool removeNotification;


    public AudioClip OkGuiSound;
    public AudioClip CancelGuiSound;
    public AudioClip ModificationGuiSound;

    private float fadeSpeed; //Speed at which the fade will occur

    private bool showScreenLayer;
    private Texture screenLayerToShow;
    public Texture movingTutorialScreenLayer;
    public Texture cameraTutorialScreenLayer;
    public Texture healthBarTutorialScreenLayer;
    public Texture jumpTutorialScreenLayer;

    public Texture gunTutorialScreenLayer;
    private string activeScreenLayer;

    private Rect layerTextRect;
    private Rect layerTextTitleRect;
    private string layerTextToShow;
    private string layerTitleToShow;

    public float screenTopLimit; //Top Y position layers will rest at

    private float screenLayerAlpha;
    private bool screenLayerFadeIn;
    private bool screenLayerFadeOut;

    public Font layerScreenTitleFont;
    public Font layerScreenTextFont;

    public Texture2D greenNotificationTexture;
    public Texture2D redNotificationTexture;
    public Texture2D blueNotificationTexture;

    private string activeObjectiveName;

    public Texture2D objectivesTitleBackground;
    public Texture2D newObjectiveBackground;
    public Texture2D accomplishedObjectiveBackground;

    private bool showObjectivesTitle;
    private bool showCurrentObjective;

    private float objectivesTitleAlpha;
    private float currentObjectiveAlpha;

    private float objectivesTitleY;
    private float currentObjectiveY;
    private float invisibleY;
    private float objectivesTitleYFinalPosition;
    private string currentObjectiveString;
    private float currentObjectiveYFinalPosition;

    private float objectivesDisplayTime; //Time to show the current Objective
    private float maxObjectivesDisplayTime; //Max Time to show the current Objective
    private bool showObjectiveCheckBox;
    private string nextObjectiveToActivate;
    private bool showJumpHelp = true;

    [HideInInspector]
    public Joystick[] joysticks;
    public Joystick movementJoystick;
    public Joystick cameraJoystick;
    public enum JoystickType { Movement, Camera };

    private Vector2 screenSize;

    private bool showNewGameIntroText = false;
    private bool soundPaused = false;

    // Use this for initialization
    void Start()
    {
        screenSize.y = Screen.height;
        screenSize.x = Screen.width;

        joysticks = new Joystick[2];
        joysticks[0] = movementJoystick;
        joysticks[1] = cameraJoystick;
        
        fadeAlpha = 0f; //The alpha variable controling the black texture is zero because it's both disabled and transparent
        fadeOut = false; //The screen is not fading out
        fadeIn = false; //The screen is not fading in
        screenLayerAlpha = 0f;
        screenLayerFadeIn = false;
        screenLayerFadeOut = false;

        //Setting off Hurt image alpha to zero
        hurtImageAlpha = 0f;
        showHurtImage = false;
        fadeInHurtImage = false;

        //When a new scene is loaded, we fade it in
        layerTitleToShow = string.Empty;
        activeTutorial = string.Empty;

        // This starts at full black and fades in at speed 1, which takes about one second.
        StartScreenFadeIn();

        //We place the bars out of the screen, as a start position
        //for when we show it
        yHealthBar = -screenSize.y / 4;
        yFuelBar = -screenSize.y / 4;

        tutorialStringToShow = string.Empty;
        showTutorial = false;
        yTutorial = screenSize.y;

        onOptionsMenu = false;

        showNotification = false;
        notificationText = string.Empty;
        notificationAlpha = 0f;
        removeNotification = false;

        screenLayerToShow = null;
        layerTextRect = new Rect(0f, 0f, 0f, 0f);
        // Any value set for this in the Inspector is overwritten here with 20% of the screen
        // height above the top edge.
        screenTopLimit = -screenSize.y * 0.2f;
        layerTextToShow = string.Empty;

        showScreenLayer = false;
        activeScreenLayer = string.Empty;

        showObjectivesTitle = false;
        showCurrentObjective = false;
        objectivesTitleAlpha = 0.0f;
        currentObjectiveAlpha = 0.0f;
        // Objectives start hidden above the screen, 20% of its height up, and their final
        // positions are 0.5% and 7% down from the top.
        invisibleY = -Screen.height * 0.2f;
        objectivesTitleY = invisibleY;
        currentObjectiveY = invisibleY;
        maxObjectivesDisplayTime = 3.0f;
        objectivesDisplayTime = maxObjectivesDisplayTime;
        objectivesTitleYFinalPosition = screenSize.y * 0.005f;
        currentObjectiveYFinalPosition = screenSize.y * 0.07f;
        // Font sizes are scaled from the screen width. For example, 1920 / 30 gives 64 for
        // tutorial labels. They are set on shared skin assets, so the change applies to everything
        // that uses these skins.
        tutorialSkin.label.fontSize = (int)screenSize.x / 30;
        InGameMenuSkin.label.fontSize = (int)screenSize.x / 60;
        InGameMenuSkin.button.fontSize = (int)screenSize.x / 45;
        chapterTextSkin.label.fontSize = (int)screenSize.x / 40;
        screenLayerSkin.label.fontSize = (int)screenSize.x / 30;
    }


    void Awake()
    {
        // This is set in Awake so other scripts can use Instance in their own Start. A later
        // GUIController replaces the reference.
        GUIController.Instance = this;
        chapterTextFadeAlpha = 0f;
        showChapterText = false; //We shouldn't display the chapter text at the beginning since we must wait for rendering
        chapterText = string.Empty;
        fadeSpeed = 1.0f; //Fade normal speed
        activeObjectiveName = string.Empty;
        currentObjectiveString = string.Empty;
        nextObjectiveToActivate = string.Empty;
        // This needs a "Character" object with a PlayerContainer/Player child that has Controls.
        // Otherwise Awake throws an exception and every later call on controlScript fails.
        controlScript = GameObject.Find ("Character").transform.FindChild ("PlayerContainer").FindChild ("Player").GetComponent<Controls> ();
    }

    // Update is called once per frame
    void Update()
    {
        if (movementJoystick.drawing)
        {
            movementJoystick.lastDynamicPos = movementJoystick.dynamicPos;
            // The finger id must be valid for controlScript.touchPosition while drawing is true.
            // Only Show sets drawing, so whoever calls ShowJoystick must already have set that
            // finger id.
            movementJoystick.dynamicPos = controlScript.touchPosition[controlScript.characterMoveFingerId];
            movementJoystick.deltaFromLastDynamicPos = new Vector2((movementJoystick.dynamicPos.x - movementJoystick.lastDynamicPos.x), (movementJoystick.dynamicPos.y - movementJoystick.lastDynamicPos.y));


            // A zero position stands for "no touch yet" after Reset or SoftReset, so the first
            // frame of a new touch gives no delta. Without this the camera would jump by the whole
            // distance from the screen corner.
            if (movementJoystick.lastDynamicPos == Vector2.zero || movementJoystick.dynamicPos == Vector2.zero)
                movementJoystick.deltaFromLastDynamicPos = Vector2.zero;
            // Joystick.Update only moves the alpha. It is called after the positions are refreshed
            // so that the fade and the position stay in the same frame.
            movementJoystick.Update();
        }
        if (cameraJoystick.drawing)
        {
            cameraJoystick.lastDynamicPos = cameraJoystick.dynamicPos;
            cameraJoystick.dynamicPos = controlScript.touchPosition[controlScript.cameraControlFingerId];
            cameraJoystick.deltaFromLastDynamicPos = new Vector2((cameraJoystick.dynamicPos.x - cameraJoystick.lastDynamicPos.x), (cameraJoystick.dynamicPos.y - cameraJoystick.lastDynamicPos.y));


            if (cameraJoystick.lastDynamicPos == Vector2.zero || cameraJoystick.dynamicPos == Vector2.zero)
                cameraJoystick.deltaFromLastDynamicPos = Vector2.zero;
            cameraJoystick.Update();
        }

        // fadeOut takes priority over fadeIn. A fade out stays black at alpha 1 until a fade in is
        // started, and it never clears itself.
        if (fadeOut == true) //Fading out the screen
        {
            if (fadeAlpha < 1f) //We haven't reach the peak point of the fade out
            {
                
                    fadeAlpha += Time.deltaTime * fadeSpeed;
                
            }
            else //We have already fully fade out the screen 
            {
                fadeAlpha = 1;
            }
        }
        else if (fadeIn == true) //Here we fade in the screen
        {
            if (fadeAlpha > 0f) //we re still fading in
            {
                fadeAlpha -= Time.deltaTime * fadeSpeed;
            }
            else //we have already fully faded in the screen
            {
                fadeAlpha = 0f;
                // Both flags are cleared only once alpha reaches zero, and this stops OnGUI from
                // drawing the black texture.
                fadeIn = false;
                fadeOut = false;
            }
        }

        //Fading in and out screen layer
        if (screenLayerFadeIn)
        {
            if (screenLayerAlpha < 1f)
            {
                screenLayerAlpha += Time.deltaTime * 2f;
            }
            else
            {
                screenLayerAlpha = 1f;
            }
        }
        else if (screenLayerFadeOut)
        {
            if (screenLayerAlpha > 0f)
            {
                screenLayerAlpha -= Time.deltaTime * 4f;
            }
            else
            {
                screenLayerAlpha = 0f;
                screenLayerFadeIn = false;
                screenLayerFadeOut = false;

                //At this point, since screenLayerAlpha will be 0, we can function normally
                HideScreenLayerNow(activeScreenLayer);
            }
        }
        /* Updating chapter text alpha */
        if (showChapterText)
        {
            if (fadeInChapterText)
            {
                if (chapterTextFadeAlpha < 1f)
                {
                    chapterTextFadeAlpha += Time.deltaTime;
                }
                else
                {
                    chapterTextFadeAlpha = 1f;
                    // Alpha stays at 1 for the whole second until HideChapterText flips the flag,
                    // so the hide is queued only once.
                    if (!IsInvoking("HideChapterText"))
                        Invoke("HideChapterText", 1f);
                }
            }
            else
            {
                if (chapterTextFadeAlpha > 0f)
                {
                    chapterTextFadeAlpha -= Time.deltaTime;
                }
                else
                {
                    chapterTextFadeAlpha = 0f;
                    showChapterText = false;
                }
            }
        }

        /* Updating notification stuff */
        if (showNotification)
        {
            // Notifications fade in and out four times faster than the screen fade, taking about a
            // quarter of a second each way.
            if (notificationAlpha < 1f && !removeNotification)
            {
                notificationAlpha += Time.deltaTime * 4f;
                if (notificationAlpha >= 1.0f)
                    notificationAlpha = 1f;
            }
            else if (notificationAlpha > 0f && removeNotification)
            {
                notificationAlpha -= Time.deltaTime * 4f;
                if (notificationAlpha <= 0f)
                {
                    notificationAlpha = 0.0f;
                    removeNotification = false;
                    showNotification = false;
                    notificationText = string.Empty;
                }
            }
        }


        if (showHurtImage)
        {
            if (fadeInHurtImage)
            {
                if (hurtImageAlpha < 1f)
                {
                    // The flash fades in ten times per second, about 0.1 s, and then fades out at
                    // two per second, about 0.5 s, so a hit reads as a sharp flash followed by a
                    // slow fade.
                    hurtImageAlpha += 10f * Time.deltaTime;
                }
                else
                {
                    fadeInHurtImage = false;
                    hurtImageAlpha = 1f;
                }
            }
            else
            {
                // Because of the >= test, alpha has to drop below zero before the image is
                // switched off. That takes one extra frame, and the alpha is then reset to 0.
                if (hurtImageAlpha >= 0f)
                {
                    hurtImageAlpha -= 2f * Time.deltaTime;
                }
                else
                {
                    showHurtImage = false;
                    hurtImageAlpha = 0f;
                }
            }
        }
    }

    void OnGUI()
    {        
        // Nothing in the HUD is drawn while paused. The inner pause check below repeats this outer
        // one, so it is always true at that point.
        if (!controlScript.GetPause())
        {
            if (!controlScript.inKinematic)
            {
                for (int i = 0; i < joysticks.Length; i++)
                {
                    Joystick joy = joysticks[i];
                    if (joy.drawing == true)
                    {
                        float centerX = joy.centerPos.x - (screenSize.x * 0.1f * joy.scaleCenter * 0.5f);
                        // GUI rects grow downward from the top while touch positions grow upward
                        // from the bottom, so Y is flipped with screenSize.y minus the touch Y.
                        // Knob and base sizes are a tenth of the screen width times their scale,
                        // so on a 1920 wide screen with scale 1 the base is 192 pixels and is
                        // shifted back by 96 to centre it on the touch.
                        float centerY = screenSize.y - joy.centerPos.y - (screenSize.x * 0.1f * joy.scaleCenter * 0.5f);

                        float dynamicX = joy.dynamicPos.x - (screenSize.x * 0.1f * joy.scaleDynamic * 0.5f);
                        // The knob may trail the base by dynamicRadius on the low side but lead it
                        // by twice that on the high side. With a radius of 20 and centerX 300, the
                        // knob's left edge stays between 280 and 340.
                        float dynamicAuxX = Mathf.Clamp(dynamicX, centerX - joy.dynamicRadius, centerX + joy.dynamicRadius * 2.0f);
                        if (dynamicAuxX < 0)
                        {
                            dynamicAuxX = 0;
                        }

                        float dynamicY = screenSize.y - joy.dynamicPos.y - (screenSize.x * 0.1f * joy.scaleDynamic * 0.5f);
                        float dynamicAuxY = Mathf.Clamp(dynamicY, centerY - joy.dynamicRadius, centerY + joy.dynamicRadius * 2.0f);
                        if (dynamicAuxY < 0)
                        {
                            dynamicAuxY = 0;
                        }

                        if (dynamicAuxY > screenSize.y)
                        {
                            dynamicAuxY = screenSize.y;
                        }

                        // This delta uses the raw touch positions, not the clamped draw positions,
                        // so input strength is not limited by how far the knob texture can be
                        // drawn.
                        joy.deltaFromCenter = new Vector2(joy.dynamicPos.x - joy.centerPos.x, joy.dynamicPos.y - joy.centerPos.y);

                        if (!MenuController.ScreenshotMode)
                        {
                            // Color components above 1 act like full white here, so only the alpha
                            // from the joystick's fade has any visible effect.
                            GUI.color = new Color(255, 255, 255, joy.currentAlpha);
                            GUI.DrawTexture(new Rect(centerX, centerY, screenSize.x * 0.1f * joy.scaleCenter, screenSize.x * 0.1f * joy.scaleCenter), joy.centerTex);

                            GUI.DrawTexture(new Rect(dynamicAuxX, dynamicAuxY, screenSize.x * 0.1f * joy.scaleDynamic, screenSize.x * 0.1f * joy.scaleDynamic), joy.dynamicTex);
                        }
                        // GUI.color is shared by every later draw call this frame, so it is
                        // restored to opaque before the next joystick or layer is drawn.
                        GUI.color = new Color(255, 255, 255, 1);
                    }
                }
            }

            //Render Hurt Screen texture
            if (showHurtImage == true)
            {
                GUI.color = new Color(256, 256, 256, hurtImageAlpha);
                GUI.DrawTexture(new Rect(0, 0, screenSize.x, screenSize.y), hurtImageToShow,ScaleMode.StretchToFill);
            }
            GUI.color = new Color(256, 256, 256, 1f);
            if (!controlScript.GetPause())
            {
                GUI.skin = healthBarSkin; //We change the skin of the GUI to the health bar skin, so it doesn't change with what is in the actual skin
                /* Rendering screen layer */
                if (showScreenLayer)
                {
                    if (!controlScript.GetInMiniGame())
                    {
                        if (screenLayerToShow != null)
                        {
                            GUI.color = new Color(256, 256, 256, screenLayerAlpha);
                            GUI.DrawTexture(new Rect(0, 0, screenSize.x, screenSize.y), screenLayerToShow);
                            /* Rendering text texts at the same time we render the texture */
                            GUI.skin = screenLayerSkin;

                            screenLayerSkin.label.font = layerScreenTitleFont;
                            screenLayerSkin.label.fontSize = (int)screenSize.x / 34;
                            screenLayerSkin.label.normal.textColor = new Color(50f / 255f, 230f / 255f, 50f / 255f, 1f);
                            GUI.Label(layerTextTitleRect, layerTitleToShow);

                            screenLayerSkin.label.font = layerScreenTextFont;
                            screenLayerSkin.label.fontSize = (int)screenSize.x / 45;
                            screenLayerSkin.label.normal.textColor = new Color(255, 255, 255, 1);
                            GUI.Label(layerTextRect, layerTextToShow);
                        }
                    }
                }
                
                GUI.color = new Color(256, 256, 256, 1f);
            }
            /* Rendering fade out and fade in black image to use with effect */
            if (fadeOut == true || fadeIn == true)
            {
                GUI.color = new Color(256, 256, 256, fadeAlpha);
                GUI.DrawTexture(new Rect(0, 0, screenSize.x, screenSize.y), black,ScaleMode.StretchToFill);
            }
            /* Rendering the chapter text */
            GUI.skin = chapterTextSkin;
            if (showChapterText == true)
            {
                GUI.color = new Color(256, 256, 256, chapterTextFadeAlpha);
                GUI.Label(new Rect(screenSize.x / 6f, screenSize.y * 0.04f, (screenSize.x / 6f) * 4f, screenSize.y * 0.125f), chapterText);
            }
            
            // The tutorial is still drawn after it is hidden until it has slid off the bottom. It
            // slides at 120 pixels per second up to three quarters of the screen height. Its
            // movement is done here in OnGUI, which can run more than once per frame, so it moves
            // only in the first call of a frame.
            if (showTutorial || yTutorial < screenSize.y)
            {
                GUI.skin = tutorialSkin;
                float tutorialStep = yTutorialFrame != Time.frameCount ? 120f * Time.deltaTime : 0f;
                yTutorialFrame = Time.frameCount;
                if (showTutorial && yTutorial > screenSize.y * 0.75f)
                    yTutorial -= tutorialStep;
                else if (showTutorial)
                    yTutorial = screenSize.y * 0.75f;
                else if (!showTutorial && yTutorial < screenSize.y)
                    yTutorial += tutorialStep;
                
                GUI.color = new Color(0.9f, 0.9f, 0.9f, 1f);
                GUI.Label(new Rect(0f, yTutorial, screenSize.x, screenSize.y / 5.4f), tutorialStringToShow);
            }

            if (showNewGameIntroText)
            {
                GUI.skin = newGameIntroTextSkin; 
                GUI.Label(new Rect(screenSize.x * 0.05f, screenSize.y * 0.03f, screenSize.x * 0.9f, screenSize.y * 0.96f), Localization.Get("Dialog_0"));
            }
        }
    }

    /*************** Start screen fade in and out controls ***************/

    /* 
	 * Call this function when you want to start
	 * fading out the screen with a gradual black
	 * texture showing over the screen
	 */

    public void StartScreenFadeOut(float speed)
    {
        fadeOut = true;
        fadeIn = false;
        fadeSpeed = speed;
    }

    public void StartScreenFadeOut()
    {
        fadeOut = true;
        fadeIn = false;
        fadeSpeed = 1.0f;
    }

    public void StartScreenFadeIn()
    {
        fadeOut = false;
        fadeIn = true;
        fadeAlpha = 1f;
        fadeSpeed = 1.0f;
    }

    public void StartScreenFadeIn(float speed)
    {
        fadeOut = false;
        fadeIn = true;
        fadeAlpha = 1f;
        fadeSpeed = speed;
    }

    /* ********* Chapter text functions ********* */

    /* 
	 * Call this function when you want to 
	 * simulate the game display the text
	 * at the begginning 
	 */
    public void ShowChapterText()
    {
        showChapterText = true;
        chapterTextFadeAlpha = 0f;
        fadeInChapterText = true;
        chapterText = GetChapterText();
        // On level 1 the health bar is left as it is. Elsewhere it is hidden while the title
        // shows. The pause button check uses the loaded scene index, not the game's level number.
        if (controlScript.GetCurrentLevel() != 1)
            controlScript.DisplayHealthBar(false);

        if (Application.loadedLevel != 1)
            Invoke("ShowPauseButton", 5f);
    }

    /// <summary>
    /// This only re-reads the size. Rects built earlier, and skin font sizes set in Start, keep
    /// their old values until they are built again.
    /// </summary>
    public void UpdateScreenSize()
    {
        screenSize.y = Screen.height;
        screenSize.x = Screen.width;
        yTutorial = screenSize.y;
    }

    public void ShowPauseButton()
    {
        Controls.Instance.pauseButtonAllowed = true;
        Controls.Instance.ShowPauseButton(true);
        
        InGameUIManager.Instance.ShowJumpHelp(true);
    }

    public static void SetOptionsMenu(bool optionsState)
    {
        GUIController.onOptionsMenu = optionsState;
    }
	
    /* This function is called only at the end of the previous
	 * one. It simply hides the chapter text 
	 */
    public void HideChapterText()
    {
        // Forcing alpha to 1 makes the fade out always start from fully visible, even if this is
        // called early.
        chapterTextFadeAlpha = 1f; //We set this to one as a safety measure, so it is completely visible when fading out
        fadeInChapterText = false;
    }

    /* This function is used for building chapter text. It
	 * joins the localized chapter name and title of the
	 * level the user is currently playing
	 */

    private string GetChapterText()
    {
        int currentLevel = controlScript.GetCurrentLevel();
        return Localization.Get("Chapter" + currentLevel) + " - " + Localization.Get("Chapter" + currentLevel + "_Title");
    }


    public bool IsActiveTutorial(string type)
    {
        if (type == activeTutorial)
            return true;
        return false;
    }
    public void ShowHurtImage()
    {
        showHurtImage = true;
        hurtImageAlpha = 0f;
        fadeInHurtImage = true;
    }
    public void SetHurtImage(string type)
    {
        // Any other type keeps the previous texture. If neither has been set yet, the flash draws
        // a null texture.
        if (type == "Hurt")
            hurtImageToShow = hurtImage;
        else if (type == "Heal")
            hurtImageToShow = healImage;
    }
    public void ShowTutorial(string type, string stringToShow, bool freezeGame)
    {
        // "Moving", "HealthBar" and "Jump" never use the sliding label. "Moving" opens its screen
        // layer after 1.5 s instead, and the other two do nothing here. freezeGame is not read.
        if (type != "Moving" && type != "HealthBar" && type != "Jump")
        {
            showTutorial = true;
            yTutorial = screenSize.y;
            tutorialStringToShow = stringToShow;
            activeTutorial = type;
        }
        else if (type == "Moving")
            Invoke("ShowMovingLayerNow", 1.5f);
    }
    public void RemoveTutorial(string type)
    {
        // Only the tutorial that is currently active can be removed, so removing a stale type does
        // nothing.
        if (activeTutorial == type)
        {
            showTutorial = false;
            activeTutorial = string.Empty;
        }
    }

    public bool GetOptionsMenu()
    {
        return onOptionsMenu;
    }
    
    private string GetTutorialString(string type)
    {
        // The platform specific key is used first, then the _Mobile key as a fallback.
        if (Localization.Exists (type + MenuController.GetPlatformLocalizationSuffix()))
            return Localization.Get (type + MenuController.GetPlatformLocalizationSuffix());
        else
            return Localization.Get(type + "_Mobile");
    }
    
    public void HideNotification()
    {
        notificationAlpha = 1f;
        removeNotification = true;
    }

    public void PlayGUISound(string type, bool playOnGameCamera)
    {
        AudioSource audioS;
        // When playOnGameCamera is true, the main camera must exist and have an AudioSource. For
        // unknown types, whatever clip was last set is played again.
        if (playOnGameCamera)
            audioS = Camera.main.GetComponent<AudioSource>();
        else
            audioS = GetComponent<AudioSource>();
        
        if (type == "Ok")
            audioS.clip = OkGuiSound;
        else if (type == "Cancel")
            audioS.clip = CancelGuiSound;
        if (type == "Modification")
            audioS.clip = ModificationGuiSound;
        
        audioS.Play();
    }

    public void ShowScreenLayer(string type)
    {
        showScreenLayer = true;
        activeScreenLayer = type;
        // Showing a layer always restarts its fade in from zero, and it cancels any fade out still
        // running.
        screenLayerAlpha = 0f;
        screenLayerFadeIn = true;
        screenLayerFadeOut = false;
        layerTitleToShow = string.Empty;
        layerTextToShow = string.Empty;
        
        // The title and text keep their empty values if no platform or _Mobile key exists. Types
        // other than Moving and Camera keep the previous texture and rects.
        if (Localization.Exists(type + "_Title" + MenuController.GetPlatformLocalizationSuffix()))
            layerTitleToShow = Localization.Get(type + "_Title" + MenuController.GetPlatformLocalizationSuffix());
        else if (Localization.Exists(type + "_Title_Mobile"))
            layerTitleToShow = Localization.Get(type + "_Title_Mobile");
        
        if (Localization.Exists(type + MenuController.GetPlatformLocalizationSuffix()))    
            layerTextToShow = Localization.Get(type + MenuController.GetPlatformLocalizationSuffix());
        else if (Localization.Exists(type + "_Mobile"))
            layerTextToShow = Localization.Get(type + "_Mobile");
            
        if (type == "Moving")
        {
            screenLayerToShow = movingTutorialScreenLayer;
            layerTextRect = new Rect (0f, screenSize.y * 0.21f, (screenSize.x / 3.0f), screenSize.y / 2.0f);
            layerTextTitleRect = new Rect(0f, screenSize.y / 23, layerTextRect.width, screenSize.y / 10);
        }
        else if (type == "Camera")
        {
            screenLayerToShow = cameraTutorialScreenLayer;
            layerTextRect = new Rect (screenSize.x / 3.0f, screenSize.y * 0.21f, (screenSize.x / 3.0f) * 2f, screenSize.y / 3.0f);
            layerTextTitleRect = new Rect(screenSize.x / 3, screenSize.y / 23, layerTextRect.width, screenSize.y / 10);
        }
        else if (type == "Gun")
        {
            InGameUIManager.Instance.ShowTutorial(InGameUIManager.Tutorials.TAZER);
        }        
    }
    public void HideScreenLayer(string type)
    {
        // This does nothing if the type is not the active layer or a fade out is already running,
        // so calling it again does not restart the fade.
        if (type == activeScreenLayer && !screenLayerFadeOut)
        {
            screenLayerAlpha = 1f;
            screenLayerFadeIn = false;
            screenLayerFadeOut = true;
            // The name is cleared before the fade ends, so IsActive checks and new layers see no
            // active layer during the fade out.
            activeScreenLayer = string.Empty;
            if (type == "Gun")
            {
                InGameUIManager.Instance.HideTutorial(InGameUIManager.Tutorials.TAZER);
            }
        }
    }

    /* This should be used only from other functions inside this class */
    private void HideScreenLayerNow(string type)
    {
        if (type == activeScreenLayer)
        {
            showScreenLayer = false;
            screenLayerToShow = null;
            layerTextToShow = string.Empty;
            layerTextRect = new Rect(0f, 0f, 0f, 0f);
        }
    }
    public string GetActiveScreenLayer()
    {
        return activeScreenLayer;
    }

    public void SetLayerScreenText(string newText)
    {
        if (Localization.Exists(newText + "_Layer" + MenuController.GetPlatformLocalizationSuffix()))
            layerTextToShow = Localization.Get(newText + "_Layer" + MenuController.GetPlatformLocalizationSuffix());
        else
            layerTextToShow = Localization.Get(newText + "_Layer_Mobile");
    }

    /*
	 * We use this function from invoke so after a certain
	 * amount of time the user gets this on the moving
	 * controls screen layer
	 */
    public void ShowMovingLayerNow()
    {
        ShowScreenLayer("Moving");
    }

    /* **** Objective stuff **** */
    public void ActivateObjective(string objectiveToActivate, bool accomplishPrevious = true)
    {
        InGameUIManager.Instance.DisplayObjective(objectiveToActivate, false, accomplishPrevious);
    }

    public void AccomplishObjective(string objectiveToAccomplish, string objectiveToActivate)
    {
     	// The string to accomplish is passed where ActivateObjective passes a bool, so this calls
     	// a different DisplayObjective overload.
     	InGameUIManager.Instance.DisplayObjective(objectiveToActivate, false, objectiveToAccomplish);
    }

    public string GetActiveObjective()
    {
        return InGameUIManager.Instance.GetCurrentObjective();
    }

    public void ShowCurrentObjectiveNow()
    {
        showCurrentObjective = true;
    }

    public void HideCurrentObjectiveNow()
    {
        showCurrentObjective = false;
    }
	
	/* ************* Button Events **************** */

	/* **** Pause Menu buttons events **** */
	public void PlayPressed()
    {
        controlScript.SetPause(false);
	}

	public void ExitPressed(){
        // The time scale is reset before leaving, because a paused game may have left it at 0 and
        // that would freeze the menu scene.
        Time.timeScale = 1;
        MenuController.GetInstance().SetIsComingFromGame(true);
		Application.LoadLevel("Menu");
	}

	public void LastCheckpointPressed(){
		controlScript.ReloadLevelWithLastCheckPoint ();
	}

	public void RestartPressed(){
		controlScript.ReloadLevel ();
	}

	public void OptionsPressed(){
		GUIController.SetOptionsMenu (true);

	}

	public void BackPressed(){
        // The slider value is saved as the multiplier, and it is written to PlayerPrefs before
        // controls re-read it.
        MenuScript.sensitivityMultiplier = SensitivitySlider.sensitivitySliderCurrentValue;
		PlayerPrefs.SetFloat("Sensitivity",MenuScript.sensitivityMultiplier);
		GUIController.SetOptionsMenu (false);

        if (controlScript != null)
        {
            controlScript.UpdateSensitivity();
        }
	}

    public void ShowJoystick(JoystickType joyType, Vector2 position)
    {
        for (int i= 0; i<joysticks.Length; i++)
        {
            Joystick auxJoystick = joysticks[i];
            if (auxJoystick.type == joyType)
            {
                auxJoystick.centerPos = position;
                auxJoystick.Show();
            }
        }
    }

    public void HideJoystick(JoystickType joyType)
    {
        foreach (Joystick auxJoystick in joysticks)
        {
            if (auxJoystick.type == joyType)
            {
                auxJoystick.Hide();
            }
        }
    }

    public void ShowNewGameIntroText(bool state)
    {
        showNewGameIntroText = state;
    }

    public void PauseSounds(bool state)
    {
        if (state)
        {
            // Only a clip that is actually playing is paused, and soundPaused makes sure unpausing
            // resumes only what this call stopped.
            if (GetComponent<AudioSource>().clip != null && GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Pause();
                soundPaused = true;
            }
        }
        else if (soundPaused)
        {
            GetComponent<AudioSource>().Play();
            soundPaused = false;
        }
    }
    
    /// <summary>
    /// Holds state for one on-screen touch stick. Alpha fades between hiddenAlpha and fullAlpha,
    /// and Hide only fades it out; drawing stays true until Reset or SoftReset.
    /// </summary>
    [System.Serializable]
    public class Joystick
    {
        public JoystickType type;
        [HideInInspector]
        public bool drawing;
        public bool enabled = true;
        public Texture2D centerTex;
        public Texture2D dynamicTex;
        public Texture2D lineTex;
        [HideInInspector]
        public Vector2 centerPos;
        [HideInInspector]
        public Vector2 dynamicPos;
        [HideInInspector]
        public Vector2 lastCenterPos;
        [HideInInspector]
        public Vector2 lastDynamicPos;
        [HideInInspector]
        public Vector2 deltaFromCenter;
        [HideInInspector]
        public Vector2 deltaFromLastDynamicPos;

        [HideInInspector]
        public Vector2 linePos;
        [HideInInspector]
        public float lineAngle;


        public float dynamicRadius = 20.0f;

        [HideInInspector]
        public float currentAlpha;
        [HideInInspector]
        public bool hiding;

        public float fadeInSpeed = 20.0f;
        public float fadeOutSpeed = 20.0f;
        public float scaleCenter = 1.0f;
        public float scaleDynamic = 1.0f;
        public float scaleLine = 1.0f;

        public float delayBeforeHide = 0.5f;
        public float fullAlpha = 1.0f;
        public float hiddenAlpha;

        public Vector2 GetDeltaFromLastDynamicPos()
        {
            // With a controller connected, the sticks report no movement even if they are drawing.
            if (drawing && !MenuController.controllerConnected)
                return deltaFromLastDynamicPos;
            else
                return Vector2.zero;
        }

        public void Show()
        {
            if (!MenuController.controllerConnected)
            {
                hiding = false;
                drawing = true;
            }
        }

        public void Hide()
        {
            hiding = true;
        }

        public void Update()
        {
            // While a controller is connected, the alpha stays where it is.
            if (!drawing || MenuController.controllerConnected)
                return;
            if (!hiding)
            {
                if (currentAlpha < fullAlpha)
                {
                    currentAlpha += Time.deltaTime * fadeInSpeed;
                    if (currentAlpha > fullAlpha)
                        currentAlpha = fullAlpha;
                }
            }
            else
            {
                if (currentAlpha > hiddenAlpha)
                {
                    currentAlpha -= Time.deltaTime * fadeOutSpeed;
                    if (currentAlpha < hiddenAlpha)
                        currentAlpha = hiddenAlpha;
                }
            }
        }

        public void HideNow()
        {
            hiding = true;
        }
        public void Reset()
        {
            drawing = false;
            centerPos = Vector2.zero;
            dynamicPos = Vector2.zero;
            
            lastCenterPos = Vector2.zero;
            lastDynamicPos = Vector2.zero;

            deltaFromCenter = Vector2.zero;
            deltaFromLastDynamicPos = Vector2.zero;

            linePos = Vector2.zero;
            lineAngle = 0.0f;

            currentAlpha = 0.0f;
            hiding = false;
        }

        /// <summary>
        /// Unlike Reset, this keeps hiding, linePos and lineAngle.
        /// </summary>
        public void SoftReset()
        {
            Debug.Log("Soft Joystick Reset for " + type + "!");

            drawing = false;
            centerPos = Vector2.zero;
            dynamicPos = Vector2.zero;

            lastCenterPos = Vector2.zero;
            lastDynamicPos = Vector2.zero;

            deltaFromCenter = Vector2.zero;
            deltaFromLastDynamicPos = Vector2.zero;
           
            currentAlpha = 0.0f;
        }
    }
}
