using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serves delayed requests. GameObjectExtensions.SetActive appends to the five lists in step (index i
/// across them is one request), and MONO_Messenger.RequestToSend hands its messengers to MessengerSend.
/// The Utils object is created, and kept across loads, the first time any of them is used.
/// </summary>
public class Utils : MonoBehaviour {
	private static List<float> m_deactivateIn = new List<float>();
	private static List<GameObject> m_objToDeactivateIn = new List<GameObject>();
	private static List<bool> m_stateForObjIn = new List<bool>();
	private static List<bool> m_ignoreTimeScale = new List<bool>();
	private static List<bool> m_destroyAfter = new List<bool>();
	private static Utils m_instance;

	public static List<float> _deactivateIn { get { return Served(m_deactivateIn); } }
	public static List<GameObject> objToDeactivateIn { get { return Served(m_objToDeactivateIn); } }
	public static List<bool> stateForObjIn { get { return Served(m_stateForObjIn); } }
	public static List<bool> ignoreTimeScale { get { return Served(m_ignoreTimeScale); } }
	public static List<bool> destroyAfter { get { return Served(m_destroyAfter); } }

	public static Utils instance {
		get {
			CreateIfMissing();
			return m_instance;
		}
	}

	private static T Served<T>(T list) {
		CreateIfMissing();
		return list;
	}

	private static void CreateIfMissing() {
		if (m_instance == null) {
			GameObject go = new GameObject("Utils");
			DontDestroyOnLoad(go);
			m_instance = go.AddComponent<Utils>();
		}
	}

	/// <summary>
	/// Each messenger is sent after its own delay, in scaled time.
	/// </summary>
	public void MessengerSend(MONO_Messenger[] messengers) {
		foreach (MONO_Messenger messenger in messengers) {
			StartCoroutine(SendAfterDelay(messenger));
		}
	}

	private IEnumerator SendAfterDelay(MONO_Messenger messenger) {
		yield return new WaitForSeconds(messenger.delay);
		if (messenger != null) {
			messenger.Send();
		}
	}

	private void Update() {
		for (int i = 0; i < m_deactivateIn.Count; ) {
			m_deactivateIn[i] -= m_ignoreTimeScale[i] ? Time.unscaledDeltaTime : Time.deltaTime;
			if (m_deactivateIn[i] > 0f && m_objToDeactivateIn[i] != null) {
				i++;
				continue;
			}
			GameObject go = m_objToDeactivateIn[i];
			bool state = m_stateForObjIn[i];
			bool destroy = m_destroyAfter[i];
			m_deactivateIn.RemoveAt(i);
			m_objToDeactivateIn.RemoveAt(i);
			m_stateForObjIn.RemoveAt(i);
			m_ignoreTimeScale.RemoveAt(i);
			m_destroyAfter.RemoveAt(i);
			if (go != null) {
				go.SetActive(state);
				if (destroy) {
					Destroy(go);
				}
			}
		}
	}
}
