/*
 * Donation page that exposes a static Instance set in Awake and offers three Android in-app
 * purchase buttons. On other platforms it hides them and shows a platform-specific text. A
 * successful donation is stored in PlayerPrefs, plays thank-you dialogs and shows the bonus button
 * when the Menu scene is loaded.
 */
using UnityEngine;

public class DonationsPageController : MonoBehaviour
{
	
    public static DonationsPageController Instance;

    public ButtonController m_backButton;
	
    public GameObject smallDonationButton;
    public GameObject mediumDonationButton;
    public GameObject largeDonationButton;
    public UILabel supportText;
	
    void Awake()
    {
        Instance = this;
    }

    public void OnEnable()
    {
        // Runs on every enable, so the buttons and text are set again each time the page opens.
        if (Application.platform != RuntimePlatform.Android)
        {
            ConfigureWithoutDonation();
        }
        else
        {
            supportText.text = Localization.Get("DonationInterfaceDescription_Android");
        }
    }
	
    public void ConfigureWithoutDonation()
    {
        smallDonationButton.SetActive(false);
        mediumDonationButton.SetActive(false);
        largeDonationButton.SetActive(false);
		
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            supportText.text = Localization.Get("DonationInterfaceDescription_iOS");
        }
        else
        {
            supportText.text = Localization.Get("DonationInterfaceDescription_PC");
        }
    }

    public void SmallDonation()
    {
        // Each purchase shows a wait prompt first, then requests its product ID.
        MenuController.GetInstance().ShowPleaseWait("PleaseWait", false);
        AndroidInAppPurchaseManager.Instance.Purchase("donation");
    }

    public void RegularDonation()
    {
        MenuController.GetInstance().ShowPleaseWait("PleaseWait", false);
        AndroidInAppPurchaseManager.Instance.Purchase("donation5");
    }

    public void LargeDonation()
    {	
        MenuController.GetInstance().ShowPleaseWait("PleaseWait", false);
        AndroidInAppPurchaseManager.Instance.Purchase("donation20");

    }

    public void DonationSuccessfull()
    {
        SetHasDonated(true);
        InGameUIManager.Instance.PlayDialog(new string[] { "Donated1", "Donated2" }, 0, true, false, false);
		
        if (Application.loadedLevelName == "Menu")
            MenuController.GetInstance().DisplayBonusButton(true);
    }

    public void SetHasDonated(bool state)
    {
        PlayerPrefs.SetInt("Has_Donated", state ? 1 : 0);
    }

    public bool HasDonated()
    {
        // A missing key reads as 0, so a player who never donated gets false.
        return PlayerPrefs.GetInt("Has_Donated") == 1;
    }
	
    public GameObject GetDefaultButton()
    {
        // Returns the small button whether or not it is active.
        return smallDonationButton;
    }
}
