/*
 * Queues a delayed SetActive request by appending the delay, object, state and two flags to
 * parallel Utils lists, so one index describes one request.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static void SetActive (this GameObject go, bool state, float delay)
	{
		SetActive (go, state, delay, false, false);
	}
	
	public static void SetActive (this GameObject go, bool state, float delay, bool ignoreTimeScale, bool destroyAfter)
	{
		Utils._deactivateIn.Add (delay);
		Utils.objToDeactivateIn.Add (go);
		Utils.stateForObjIn.Add (state);
		Utils.ignoreTimeScale.Add (ignoreTimeScale);
		Utils.destroyAfter.Add (destroyAfter);
	}
}
