/*
 * Menu entry for a recorded dialog. It unlocks from a PlayerPrefs flag keyed by the first clip's
 * name and plays all its clips in order through the in-game UI when the button is released. It
 * shows a play icon until a coroutine has waited out the combined length of the clips. StopDialog
 * cancels that coroutine early, and both paths clear isPlaying and the stored routine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogSelectorController : MonoBehaviour
{
    public List<AudioClip> clips;

    public UILabel titleLabel;
    public UILabel contentLabel;

    public GameObject m_locked;
    public UIButton m_uiButton;

    bool m_unlocked;

    public UISprite m_playIcon;

    public void CheckUnlock()
    {
        m_playIcon.gameObject.SetActive(false);
        // Marks the entry as playing when the current dialog's clip name, minus its last
        // character, appears in the first clip's name; e.g. current "Intro2" matches first clip
        // "Intro1".
        if (InGameUIManager.Instance.dialogController.clip != null && clips[0].name.Contains(InGameUIManager.Instance.dialogController.clip.name.Substring(0, InGameUIManager.Instance.dialogController.clip.name.Length - 1)) && InGameUIManager.Instance.dialogController.isPlaying)
        {
            isPlaying = true;
            m_playIcon.gameObject.SetActive(true);
        }

        string pickedUpKey = clips[0].name + "_PickedUp";

        // The key reads "<first clip name>_PickedUp"; once unlocked, nothing here locks it again.
        if (PlayerPrefs.HasKey(pickedUpKey) && PlayerPrefs.GetInt(pickedUpKey) == 1) m_unlocked = true;

        if (m_unlocked)
        {
            m_locked.SetActive(false);
        }
    }


    public void OnPress(bool state)
    {
        // Acts on release, not on press.
        if (!state && m_unlocked)
        {
            PlayDialog();
        }
    }

    public bool isPlaying;

    public void PlayDialog()
    {
        if (!isPlaying)
        {
            InGameUIManager.Instance.SaveInGameDialogsList();

            InGameUIManager.Instance.CancelStopReplayMode();
			
            RecordingsPageController.Instance.StopCurrentRecordings();
            InGameUIManager.Instance.InterruptRecording();

            isPlaying = true;
            m_playIcon.gameObject.SetActive(true);
			
            // The total length drives both the icon timer and the menu music reduction; e.g. clips
            // of 3 and 4.5 seconds give 7.5.
            float totalLength = 0;
            string[] clipNames = new string[clips.Count];
			
            for (int i = 0; i < clips.Count; i++)
            {
                clipNames[i] = clips[i].name;
                totalLength += clips[i].length;
            }

            InGameUIManager.Instance.enabled = true;
            InGameUIManager.Instance.PlayDialog(clipNames, 0, true, false, true);
            m_StopDialogRoutine = StopDialogRoutine(totalLength);
            StartCoroutine(m_StopDialogRoutine);
			
			
            if (MenuController.GetInstance() != null)
                MenuController.GetInstance().ReduceMenuMusicVolume(0.2F, totalLength);
        }
        else
        {
            RecordingsPageController.Instance.StopCurrentRecordings();
        }
		

    }


    public System.Collections.IEnumerator m_StopDialogRoutine;

    public void StopDialog()
    {

        if (m_StopDialogRoutine != null)
            StopCoroutine(m_StopDialogRoutine);

        m_playIcon.gameObject.SetActive(false);
        isPlaying = false;

        m_StopDialogRoutine = null;

        InGameUIManager.Instance.InterruptRecording();
    }

    public IEnumerator StopDialogRoutine(float delay)
    {
        float waited = delay;
        while (waited > 0)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is zero.
            waited -= Time.unscaledDeltaTime;
            yield return null;
        }

        m_playIcon.gameObject.SetActive(false);
        isPlaying = false;

        m_StopDialogRoutine = null;
    }
}
