/*
 * A component with no state; Start and Update do nothing.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
