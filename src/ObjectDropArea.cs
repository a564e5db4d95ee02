/*
 * Turns a trigger zone into a drop spot for a carried log or pandora box. When the player enters
 * carrying the object this area requires, listed objects are switched on and a barrier set scales
 * in. Dropping the object while GetPlayerBlocState returns false marks the area done, switches on
 * further objects, tells them to "Activate" and makes the object call TransformToButton one second
 * later. A log drop also starts the pandora cinematic later. Exits undo this: a log leaving sends
 * "Deactivate", and the player leaving without a dropped object hides the objects and retracts the
 * barriers.
 */
using UnityEngine;

public class ObjectDropArea : MonoBehaviour {

	public bool requiresLog;
	public bool requiresPandora;

	public KineScript pandoraAppearKine;

	/// <summary>
	/// Set on the first accepted drop and never cleared in this class, so each area accepts at most
	/// one drop.
	/// </summary>
	private bool alreadyDone = false;
	/// <summary>
	/// Set by a drop and cleared when the log leaves; while it is true, the player walking out
	/// leaves objects and barriers in place.
	/// </summary>
	public bool hasRequiredObject = false;

	public GameObject[] activateOnPlayerEnterWithObject;
	public GameObject[] activateOnDroppedObject;

	public Transform barriers;
	/// <summary>
	/// Lets the pandora drop skip raising barriers that the player's entry already raised.
	/// </summary>
	private bool barriersDeployed = false;

	public void OnTriggerEnter (Collider other) {

		if(other.gameObject.name == "Player")
		{
			Debug.Log("Player walked on Drop Area");
			// The player branch only deploys barriers when activateOnPlayerEnterWithObject is
			// non-empty; an empty array skips them.
			if((requiresPandora && Controls.Instance.HasPandoraBox()) || (requiresLog && Controls.Instance.HasLog() ) )
			{
				if(activateOnPlayerEnterWithObject != null && activateOnPlayerEnterWithObject.Length > 0)
				{
					for(int i = 0; i < activateOnPlayerEnterWithObject.Length; i++)
						activateOnPlayerEnterWithObject[i].SetActive(true);
					
					if(barriers != null)
					{
						// A recent exit may still have DeactivateBarriers pending, which would
						// hide the barriers raised here. Colliders stay off until the 0.2 s
						// scale-in tween has run.
						CancelInvoke("DeactivateBarriers");
						Invoke("ActivateBarrierColliders",0.2f);
						if(barriers.transform.FindChild("Colliders") != null)
							barriers.transform.FindChild("Colliders").gameObject.SetActive(false);

						barriers.gameObject.SetActive(true);
						if(barriers.GetComponent<TweenScale>() != null)
							barriers.GetComponent<TweenScale>().PlayForward();
						else
							TweenScale.Begin(barriers.gameObject, 0.2f, new Vector3(1f,1f,1f));
						
						barriersDeployed = true;
					}
				}
			}
		}

		if(other.transform.gameObject.name == "Log" && requiresLog) 
		{
			// The drop counts only once the player is no longer in the state GetPlayerBlocState
			// reports, and only for the first drop.
			if(Controls.Instance.GetPlayerBlocState() == false && !alreadyDone)
			{
				Debug.Log ("LOG DROPPED ON LOG AREA");
				alreadyDone = true;
				hasRequiredObject = true;
				if(activateOnPlayerEnterWithObject != null && activateOnPlayerEnterWithObject.Length > 0)
				{
					for(int i = 0; i < activateOnPlayerEnterWithObject.Length; i++)
						activateOnPlayerEnterWithObject[i].SetActive(true);
				}
				
				if(activateOnDroppedObject != null && activateOnDroppedObject.Length > 0)
				{
					for(int i = 0; i < activateOnDroppedObject.Length; i++)
					{
						activateOnDroppedObject[i].SetActive(true);
						// DontRequireReceiver lets targets without an Activate method simply be
						// switched on.
						activateOnDroppedObject[i].SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
					}
				}
				other.GetComponent<LogController>().Invoke("TransformToButton",1f);

				// The pandora cinematic starts twelve seconds after the log drop.
				Invoke("PandoraBoxAppearLevel5",12f);
			}
		}

		if(other.transform.gameObject.name == "PandorasBox" || other.transform.gameObject.name == "PandorasBox2")
		{
			if(requiresPandora && Controls.Instance.GetPlayerBlocState() == false && !alreadyDone)
			{
				Debug.Log ("DROPPED PANDORA ON PANDORA AREA");
				alreadyDone = true;
				hasRequiredObject = true;
				if(activateOnPlayerEnterWithObject != null && activateOnPlayerEnterWithObject.Length > 0)
				{
					for(int i = 0; i < activateOnPlayerEnterWithObject.Length; i++)
						activateOnPlayerEnterWithObject[i].SetActive(true);
				}
				
				if(activateOnDroppedObject != null && activateOnDroppedObject.Length > 0)
				{
					for(int i = 0; i < activateOnDroppedObject.Length; i++)
					{
						activateOnDroppedObject[i].SetActive(true);
						activateOnDroppedObject[i].SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
					}
				}

				if(other.GetComponent<PandoraBoxController>() != null)
					other.GetComponent<PandoraBoxController>().Invoke("TransformToButton",1f);

				// Skipped when the player's entry already raised the barriers.
				if(barriers != null && barriersDeployed == false)
				{
					CancelInvoke("DeactivateBarriers");
					Invoke("ActivateBarrierColliders",0.2f);
					if(barriers.transform.FindChild("Colliders") != null)
						barriers.transform.FindChild("Colliders").gameObject.SetActive(false);
					barriers.gameObject.SetActive(true);
					if(barriers.GetComponent<TweenScale>() != null)
						barriers.GetComponent<TweenScale>().PlayForward();
					else
						TweenScale.Begin(barriers.gameObject, 0.2f, new Vector3(1f,1f,1f));

					barriersDeployed = true;
				}
			}
		}
	}
	public void ActivateBarrierColliders()
	{
		if(barriers.transform.FindChild("Colliders") != null)
			barriers.transform.FindChild("Colliders").gameObject.SetActive(true);	
	}

	public void PandoraBoxAppearLevel5()
	{
		Debug.Log("APPEAR PANDORA!");

		pandoraAppearKine.gameObject.SetActive(true);
		
		KineScript kineScript = pandoraAppearKine.gameObject.GetComponent<KineScript>();

		// The character is halted with a zero move and cleared movement flags before Controls
		// plays the cinematic.
		Vector3 stayInPlace = new Vector3(0,0,0);
		Controls.Instance.character.Move(stayInPlace);
		Controls.Instance.movingCharacter = false;
		Controls.Instance.movement = Vector3.zero;


		Controls.Instance.PlayKinematic(pandoraAppearKine.gameObject);
		kineScript.Play();
		pandoraAppearKine.SetPlayed(true);
		// The reference is cleared once the cinematic has been played.
		pandoraAppearKine = null;
	}

	public void OnTriggerExit (Collider other) 
	{
		if(other.gameObject.name == "Log" && requiresLog)
		{
			Debug.Log ("LOG REMOVED FROM AREA");
			hasRequiredObject = false;
			if(activateOnDroppedObject != null && activateOnDroppedObject.Length > 0)
			{
				for(int i = 0; i < activateOnDroppedObject.Length; i++)
				{
					activateOnDroppedObject[i].SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		// After a drop, hasRequiredObject stays true, so the player leaving keeps the objects and
		// barriers up.
		if(other.gameObject.name == "Player" && !hasRequiredObject)
		{
			Debug.Log("Player walked out of Drop Area");
			if(activateOnPlayerEnterWithObject != null && activateOnPlayerEnterWithObject.Length > 0)
			{
				for(int i = 0; i < activateOnPlayerEnterWithObject.Length; i++)
					activateOnPlayerEnterWithObject[i].SetActive(false);
				if(barriers != null)
				{
					// Retraction turns colliders off at once, plays the tween in reverse and hides
					// the barriers after 0.2 s. Cancelling ActivateBarrierColliders stops a recent
					// entry from turning colliders back on while the barriers shrink.
					if(barriers.transform.FindChild("Colliders") != null)
						barriers.transform.FindChild("Colliders").gameObject.SetActive(false);	

					if(barriers.GetComponent<TweenScale>() != null)
						barriers.GetComponent<TweenScale>().PlayReverse();

					Invoke("DeactivateBarriers", 0.2f);
					CancelInvoke("ActivateBarrierColliders");
					barriersDeployed = false;
				}
			}
		}

	}
	public void DeactivateBarriers()
	{
		barriers.gameObject.SetActive(false);
	}
}
