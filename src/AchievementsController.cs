/*
 * Reports achievements as fully unlocked through Unity's Social API, either at once or after a
 * delay. Awake stores the newest instance in a static field so other scripts can reach it.
 */
using System;
using System.Collections;
using UnityEngine;

public class AchievementsController : MonoBehaviour
{
	public static AchievementsController Instance;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		if (Application.loadedLevelName == "Menu")
		{
		}
	}

	public void Unlock(string achievementToUnlock)
	{
		if (achievementToUnlock.Trim() != string.Empty && MenuController.LoggedIn)
		{
			Social.ReportProgress(achievementToUnlock.Trim(), 100.0, delegate
			{
			});
		}
	}

	public void AddStepProgressive(string achievementToUnlock, int steps)
	{
		if (achievementToUnlock.Trim() != string.Empty && MenuScript.authenticated)
		{
		}
	}

	/// <summary>
	/// Runs as a coroutine, so callers must start it with StartCoroutine. The sign-in check happens
	/// after the wait, not when the call is made.
	/// </summary>
	public IEnumerator UnlockIn(string achievementToUnlock, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (achievementToUnlock.Trim() != string.Empty && MenuScript.authenticated)
		{
			Social.ReportProgress(achievementToUnlock.Trim(), 100.0, delegate
			{
			});
		}
	}
}
