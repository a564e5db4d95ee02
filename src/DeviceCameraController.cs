/*
 * Runs an ending sequence that fades out, then either shows the device camera feed on a renderer
 * with timed dialogs or plays a full-screen video, removes scene objects and exits. Initialize
 * runs 1.5 seconds after enable and picks the path TreeEndingRoutine takes by checking for any
 * camera. Until it runs, cameraPossible stays false and the video path is used. DisplayCamera can
 * still fall back to the video if no device name is found.
 */
using UnityEngine;
using System.Collections;

public class DeviceCameraController : MonoBehaviour
{
    public Camera envCam;

    private WebCamDevice[] devices;
    public Renderer cameraRenderer;
    public WebCamTexture webCamTexture;
    /// <summary>
    /// Set only by Initialize; true when at least one webcam device exists.
    /// </summary>
    private bool cameraPossible = false;

    void OnEnable()
    {
        Invoke("Initialize", 1.5f);
    }


    public void Initialize()
    {
        devices = WebCamTexture.devices;
		
        if (devices == null || devices.Length <= 0)
        {
            cameraPossible = false;
            Debug.Log("No Camera available - will play video");
        }
        else
        {
            cameraPossible = true;
        }

    }


    public IEnumerator TreeEndingRoutine()
    {
        Controls.Instance.gravityMultiplier = 0F;
        Controls.Instance.GetComponent<CharacterController>().enabled = false;

        Controls.Instance.StartNGUIFadeOut(2F);
        // Audio is silenced at once only on the video path; the camera path lowers the music
        // later.
        if (!cameraPossible)
        {
            Controls.Instance.ReduceMusicVolume(0, 100);
            Controls.Instance.ReduceSFXVolume(0, 100);
        }

        yield return new WaitForSeconds(2.0F);

        // The camera path waits 2, 0.2, 1.5, 3.5, 9, 7, 4 and finally 2 seconds, about 29.2
        // seconds before exit; the video path totals 2.3.
        if (cameraPossible)
        {
            DisplayCamera();
            yield return new WaitForSeconds(0.2F);
            DestroyStuff();
            Controls.Instance.RemoveNGUIFadeOut(3F);
            yield return new WaitForSeconds(1.5F);
			
            yield return new WaitForSeconds(3.5F);
            InGameUIManager.Instance.PlayDialog(new string[] { "SwitchCamera1" }, 0, true, false, false);
            yield return new WaitForSeconds(9F);
            InGameUIManager.Instance.PlayDialog(new string[] { "SwitchCamera2" }, 0, true, false, false);
            yield return new WaitForSeconds(7F);
            InGameUIManager.Instance.PlayDialog(new string[] { "SwitchCamera3" }, 0, true, false, false);
            yield return new WaitForSeconds(4F);
            Controls.Instance.ReduceMusicVolume(0, 5F);
            ToggleFlashlight();
            Controls.Instance.StartNGUIFadeOut(2F);
			
        }
        else
        {
            DisplayVideo();
            yield return new WaitForSeconds(0.2F);
            DestroyStuff();
        }
		
        yield return new WaitForSeconds(cameraPossible ? 2.0F : 0.1F);
		
        ExitGame();
    }


    public void DestroyStuff()
    {
        Destroy(GameObject.Find("LevelDesign"));
        Destroy(GameObject.Find("TreeScene"));
        Destroy(GameObject.Find("Water"));
    }


    public void ExitGame()
    {
        // Mobile builds quit the application; other platforms go back to the main menu.
        if (Application.isMobilePlatform)
        {
            Application.Quit();
        }
        else
        {
            MenuController.GetInstance().ReturnToMainMenu();
        }
    }
	
	
    void DisplayVideo()
    {

        envCam.enabled = true;
        envCam.gameObject.SetActive(true);
		
        Debug.Log("DisplayVideo");
		
        Handheld.PlayFullScreenMovie(
            "Final_Video.mp4", Color.black,
            FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);

    }
	
	
	
    void DisplayCamera()
    {
		
        envCam.enabled = true;
        envCam.gameObject.SetActive(true);
		
		
        // The renderer's scale depends on the platform and Controls.normalDeviceRotation; other
        // platforms keep the current scale.
        if (!Controls.normalDeviceRotation && Application.platform == RuntimePlatform.Android)
        {
            transform.localScale = new Vector3(0.8247977F, transform.localScale.y, 0.4773651F);
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Controls.normalDeviceRotation)
            {
                transform.localScale = new Vector3(-0.8247977F, transform.localScale.y, 0.55F);
            }
            else
            {
                transform.localScale = new Vector3(0.8247977F, transform.localScale.y, -0.55F);
            }
        }
		
        string deviceName = string.Empty;
        if (devices != null && devices.Length > 0)
        {
            deviceName = devices[0].name;
			
            // Starts with the first device, then each back-facing device overrides it, so the last
            // back-facing one wins; e.g. front, back A, back B picks back B.
            for (int i = 0; i < devices.Length; ++i)
            {
				
                if (!devices[i].isFrontFacing)
                {
                    deviceName = devices[i].name;
                }
            }
        }
		
		
        if (deviceName != string.Empty)
        {
            // Player movement and the Controls component are switched off while the feed is shown.
            Controls.Instance.CanMove(false);
            Controls.Instance.canControl = false;
            Controls.Instance.enabled = false;
			
            cameraRenderer.gameObject.SetActive(true);
            webCamTexture = new WebCamTexture(deviceName);
            // Sets the texture on the shared material, so every renderer using that material shows
            // the feed.
            cameraRenderer.sharedMaterial.mainTexture = webCamTexture;
			
            webCamTexture.Play();		// Start the Camera
			
            Debug.Log("DisplayCamera");
			
        }
        else
        {
            DisplayVideo();
        }
    }



    public void ToggleFlashlight()
    {
        // Only Android has a flashlight branch; other platforms do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            ToggleAndroidFlashlight();
        }
		
		
    }
	
    void ToggleAndroidFlashlight()
    {
		
    }
	
	
    private void ReleaseAndroidJavaObjects()
    {
		
    }
	
	
	
}
