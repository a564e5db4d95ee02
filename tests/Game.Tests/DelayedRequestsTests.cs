/*
 * Checks that requests with a delay only take effect once the delay has passed. In the first test
 * a messenger calls OpenDoor on its target Door, and the door's "Open" clip must still be idle
 * after 50 steps but playing after 65. In the second test a popup's Hide must deactivate the popup
 * once its 0.3 s scale tween ends, even though the game is paused.
 */
using UnityEngine;
using Xunit;

// Utils serves the requests that MONO_Messenger and GameObjectExtensions.SetActive hand it.
public class DelayedRequestsTests : TestHost
{
    [Fact]
    public void AMessengerReachesItsTargetAfterItsDelay()
    {
        var doorObject = new GameObject("Door");
        var anim = doorObject.AddComponent<Animation>();
        anim.AddClip(new AnimationClip("Open", 2f), "Open");
        doorObject.AddComponent<Door>();
        var messenger = new GameObject("Trigger").AddComponent<MONO_Messenger>();
        messenger.target = doorObject;
        messenger.methodName = "OpenDoor";
        messenger.delay = 1f;

        // The 50 steps that follow stay short of the 1 s delay, so the assert after them shows
        // that the call was held back rather than sent at once.
        messenger.RequestToSend();
        Engine.Step(50);
        Assert.False(anim.IsPlaying("Open"));
        Engine.Step(15);
        Assert.True(anim.IsPlaying("Open"));
    }

    [Fact]
    public void APopupHidesItselfAfterItsTweenWhileTheGameIsPaused()
    {
        var popupObject = new GameObject("Popup");
        var scale = popupObject.AddComponent<TweenScale>();
        scale.duration = 0.3f;
        var occluder = new GameObject("Occluder");
        occluder.AddComponent<TweenAlpha>();
        var popup = popupObject.AddComponent<PopupController>();
        popup.m_occluder = occluder;
        // Pausing the game means the popup's wait can only finish if it runs on time that ignores
        // timeScale; with scaled time, activeSelf would stay true.
        Time.timeScale = 0f;

        popup.Hide();
        Engine.Step(10);
        Assert.True(popupObject.activeSelf);
        Engine.Step(15);
        Assert.False(popupObject.activeSelf);
    }
}
