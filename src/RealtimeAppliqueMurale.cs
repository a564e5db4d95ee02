/*
 * Toggles a wall light. Each Activate flips the Light, swaps the bulb mesh material and plays the
 * matching sound, plus a turn-on animation when switching on. OnEnable finds the light parts and
 * applies stateAtStart to the Light only.
 */
using UnityEngine;

public class RealtimeAppliqueMurale : MonoBehaviour {
	new private Light light;
	public bool stateAtStart;

	public Material offMaterial, onMaterial;
	private MeshRenderer lightMeshRenderer;
	public AudioClip soundOn,soundOff;
	private AudioSource audioSource;
	private bool active = true;

	void OnEnable() {
		lightMeshRenderer = transform.FindChild("Mesh/Light").GetComponent<MeshRenderer>();
		light = transform.GetComponentInChildren<Light>();
		// Only the Light's enabled state is set here; the material keeps whatever it had until the
		// first toggle.
		light.enabled = stateAtStart;
		active = light.enabled;
		audioSource = GetComponent<AudioSource>();
	}

	private void SetLightState(bool state) {
		light.enabled = state;
		active = state;
		if(active) {
			// Falls back to the CeilingLight_TurnOn clip when this object's Animation has no
			// AppliqueMurale_TurnOn clip; turning off plays no animation.
			if(GetComponent<Animation>().GetClip("AppliqueMurale_TurnOn") != null) {
				GetComponent<Animation>().Play("AppliqueMurale_TurnOn");
			} else {
				GetComponent<Animation>().Play("CeilingLight_TurnOn");
			}
			lightMeshRenderer.sharedMaterial = onMaterial;
			if(audioSource != null) {
				audioSource.clip = soundOn;
				audioSource.Play();
			}
		} else {
			lightMeshRenderer.sharedMaterial = offMaterial;
			if(audioSource != null) {
				audioSource.clip = soundOff;
				audioSource.Play();
			}
		}
	}

	public void Activate() {
		SetLightState(!active);
	}
}
