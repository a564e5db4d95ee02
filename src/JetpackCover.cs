/*
 * Runs a drag-to-slide cover: after ShowArrows unlocks it, horizontal drags push the cover along
 * local x, and LateUpdate pulls it back toward 5.2 whenever no drag is held. Once local x falls
 * below amountToRemove, the cover locks. RemoveCoverRoutine then greys its icon, hides one
 * objective and shrinks the cover, and after 2.5 s destroys the icon's grandparent and shows the
 * generator objective.
 */
using UnityEngine;
using System.Collections;

public class JetpackCover : MonoBehaviour 
{
	public bool coverRemoved;
	public float amountToRemove = 400;
	public float removeSpeed = 5;
	public float resistance = 2;
	public bool canBeRemoved;
	public GameObject arrows;
	private float amountRemoved = 0;
	
	public UISprite coverIcon;
	public GameObject success;
	
	public UILabel objectiveLabel;
	public UILabel generatorObjectiveLabel;
	
	public Transform screwSlot;
	public Vector2 movementDelta;
	
	public void ShowArrows()
	{
		this.arrows.SetActive(true);
		this.canBeRemoved = true;
		this.screwSlot.GetComponent<Collider>().enabled = false;
		this.movementDelta = Vector3.zero;
	}
	
	private void OnDrag(Vector2 delta)
	{
		if(!this.coverRemoved && this.canBeRemoved)
		{
			this.movementDelta = delta;
			this.amountRemoved += delta.x * this.removeSpeed * Time.deltaTime;
			
			// A rightward drag while the cover is already right of 0 does not move it and zeroes
			// amountRemoved.
			if(this.transform.localPosition.x > 0 && delta.x > 0)
			{
				this.amountRemoved = 0;
				return;
			}
			
			// Example: removeSpeed 5, delta.x -20 and a 0.02 s frame move the cover 2 units left.
			this.transform.localPosition += new Vector3(delta.x * this.removeSpeed * Time.deltaTime, 0, 0);
			
			if(this.transform.localPosition.x < this.amountToRemove)
			{
				this.coverRemoved = true;
				this.canBeRemoved = false;
				this.StartCoroutine("RemoveCoverRoutine");
			}
		}
	}
	
	public void OnPress(bool state)
	{
		// touch/mouse was released
		if(!state)
		{
			this.movementDelta = Vector2.zero;
		}
	}
	
	public void LateUpdate()
	{
		// movementDelta stays nonzero until OnPress reports a release, so the pull-back runs only
		// between drags, at resistance units per second.
		if(this.canBeRemoved && !this.coverRemoved && this.movementDelta == Vector2.zero)
		{
			if(this.transform.localPosition.x < 5.2f)
			{
				this.amountRemoved += this.resistance * Time.deltaTime;
				this.transform.localPosition += new Vector3(this.resistance * Time.deltaTime, 0, 0);
			}
		}
		
		// The clamp applies in every state, so neither drags nor the pull-back can leave the cover
		// right of 5.2.
		if(this.transform.localPosition.x > 5.2f)
		{
			this.transform.localPosition = new Vector3(5.2f, this.transform.localPosition.y, this.transform.localPosition.z);
		}
	}
	
	private IEnumerator RemoveCoverRoutine()
	{
		this.success.SetActive(true);
		
		this.coverIcon.color = new Color32(128, 128, 128, 255);
		
		UITweener objectiveTween = this.objectiveLabel.transform.parent.GetComponent<UITweener>();
		objectiveTween.delay = 0;
		objectiveTween.duration = 0.25f;
		
		// Play(false) runs the tween backwards, hiding the objective over 0.25 s.
		objectiveTween.Play(false);

		TweenScale.Begin(this.gameObject, 0.25f, new Vector3(0, 0, 1));
		
		yield return new WaitForSeconds(2.5f);
	
		GameObject.Destroy(this.coverIcon.transform.parent.parent.gameObject);
		
		this.generatorObjectiveLabel.text = Localization.Get("Generator_BatteryRemovedObjective");
		UITweener generatorObjectiveTween = this.generatorObjectiveLabel.transform.parent.GetComponent<UITweener>();
		generatorObjectiveTween.delay = 0;
		generatorObjectiveTween.duration = 0.25f;
		
		generatorObjectiveTween.Play(true);
	}
}
