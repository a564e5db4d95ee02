/*
 * Drives a ceiling light that toggles on Activate, keeping the Light, an optional lens flare, the
 * bulb material, the sounds and the animation in step. OnEnable records the Light's intensity as
 * set in the scene and applies stateAtStart through the full toggle path. While the light is on,
 * Update scales flare brightness with the Light's current intensity. It also swaps the bulb
 * material at a 0.2 threshold, so an animation that dims the light also darkens the bulb.
 */
using UnityEngine;

public class RealtimeCeilingLight : MonoBehaviour {
	private Light m_light;
	public bool stateAtStart;
			
	public Material offMaterial,onMaterial;
	private MeshRenderer lightMeshRenderer;
	public AudioClip soundOn,soundOff;
	private AudioSource audioSource;
	public string idleAnim;
	private LensFlare m_lensFlare;
	
	/// <summary>
	/// Read at enable, and restored after the turn-on clip when no idle clip follows it.
	/// </summary>
	private float editorIntensity;
	
	private bool active=true;
	public float m_flareMultiplier = 1;
	public float m_maxFlair = 0.3f;
	
	void OnEnable() {
		m_lensFlare = transform.GetComponentInChildren<LensFlare>();
		lightMeshRenderer=transform.FindChild("Mesh/Light").GetComponent<MeshRenderer>();
		m_light = transform.GetComponentInChildren<Light>();
		editorIntensity = m_light.intensity;
		active = m_light.enabled;
		audioSource=GetComponent<AudioSource>();
		
		if (m_lensFlare != null && m_light != null) {
			// The flare takes the Light's color once, at enable.
			m_lensFlare.color = m_light.color;
		}
		SetLightState(stateAtStart);
	}
	
	private void SetLightState(bool state) {

		m_light.enabled = state;
		active = state;
		if(m_lensFlare != null) {
			m_lensFlare.enabled = active;
		}
		if(active) {
			if(GetComponent<Animation>()!=null){
				GetComponent<Animation>().Play("CeilingLight_TurnOn");
				// With an idle clip set, it is queued after the turn-on clip; otherwise the saved
				// intensity is restored 0.1 s after the turn-on clip's length.
				if(idleAnim!=string.Empty)
					GetComponent<Animation>().PlayQueued(idleAnim);
				else {
					Invoke("SetLightIntensityAfterOn",GetComponent<Animation>()["CeilingLight_TurnOn"].length+0.1f);
				}
			}
			lightMeshRenderer.sharedMaterial = onMaterial;
			if(audioSource!=null) {
				audioSource.clip=soundOn;
				audioSource.Play();
			}
		}
		else {
			lightMeshRenderer.sharedMaterial = offMaterial;
			if(audioSource!=null)
			{
				audioSource.clip=soundOff;
				audioSource.Play();
			}
			if(GetComponent<Animation>() != null) {
				GetComponent<Animation>().Stop();
			}
		}
	}

	public void SetLightIntensityAfterOn() {
		m_light.intensity = editorIntensity;
	}
	
	public void Activate() {
		SetLightState(!active);
	}
	
	void Update() {
		if (active && m_lensFlare != null) {
			// With multiplier 1, intensity 2 gives 0.2; intensity 4 gives 0.4, which is clamped to
			// the default cap of 0.3.
			m_lensFlare.brightness = Mathf.Clamp(m_light.intensity * 0.1f * m_flareMultiplier, 0f, m_maxFlair);
			if(m_light.intensity < 0.2f) {
				lightMeshRenderer.sharedMaterial = offMaterial;
			} else {
				lightMeshRenderer.sharedMaterial = onMaterial;
			}
		}
	}
}
