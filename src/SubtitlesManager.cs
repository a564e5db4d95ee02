/*
 * Only stores a public reference to a subtitles GameObject.
 */
using UnityEngine;

public class SubtitlesManager : MonoBehaviour {

	public GameObject subtitlesObject;
}
