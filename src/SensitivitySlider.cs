using UnityEngine;

/// <summary>
/// Very simple script that should be added to a UISlider. Will store the sensitivity accordingly.
/// </summary>

[RequireComponent(typeof(UISlider))]
[AddComponentMenu("NGUI/Interaction/Sound Volume")]
public class SensitivitySlider : MonoBehaviour
{
	/// <summary>
	/// Static, so other scripts read it without a reference. It stays 0.5 until the slider changes.
	/// </summary>
	public static float sensitivitySliderCurrentValue = 0.5f;
	private UISlider mSlider;

	void Awake () {
		mSlider = GetComponent<UISlider>();
	}

	void Start () {
		// PlayerPrefs.GetFloat returns 0 when the key is missing, so the slider starts at its
		// minimum.
		mSlider.sliderValue = PlayerPrefs.GetFloat("Sensitivity");
	}

	void Update () {
	}

	void OnSliderChange (float val)
	{
		sensitivitySliderCurrentValue = mSlider.sliderValue;
	}
}
