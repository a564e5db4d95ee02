using UnityEngine;

#if UNITY_WP8
using MicrosoftNativeTools;
#endif

public class WP8NativeUtils
{
	public WP8NativeUtils()
	{
	}

	public static void ShowPreloader()
	{
#if UNITY_WP8
		MicrosoftNativeTools.MicrosoftNativeTools.ShowPreloader();
#endif
	}

	public static void HidePreloader()
	{
#if UNITY_WP8
		MicrosoftNativeTools.MicrosoftNativeTools.HidePreloader();
#endif
	}
}
