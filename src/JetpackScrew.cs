/*
 * Drives a screw that is first loosened by dragging sideways and then lifted out. Leftward drags
 * turn and enlarge it and add to rotationDone, while LateUpdate turns it back, shrinks it and
 * drains rotationDone whenever no drag is held. When rotationDone passes requiredRotation,
 * RemoveScrew locks turning, and RemoveScrewRoutine swaps the objective text before re-enabling
 * the collider and the drop check. After that the screw can be dragged freely. Releasing it
 * anywhere except on a collider named ScrewSlot shrinks and destroys it, while releasing it on
 * ScrewSlot tweens it back to its starting position.
 */
using UnityEngine;
using System.Collections;

public class JetpackScrew : MonoBehaviour 
{
	public AudioSource sourceToPlayOn;
	public AudioClip grabScrewSound;

	public float rotationSpeed = 0.05f;
	public float resistance = 5;
	/// <summary>
	/// Starts at 1 s and counts down in LateUpdate only after loosening, so free dragging begins a
	/// second later.
	/// </summary>
	private float timepassed = 1.0f;
	
	private bool screwLoosened;
	public GameObject success;
	
	private Vector3 initialScale;
	private Vector3 targetScale;
	
	public float requiredRotation;
	private float rotationDone;
	
	public UISprite icon;
	public ActivateGeneratorMinigame generator;
	
	public UILabel objectiveLabel;
	public GameObject success2;
	
	private Vector3 initialPos;
	
	private bool screwRemoved;
	
	private Vector3 referenceVector = Vector3.zero;
	
	private bool canCheckForScrewRemoved;
	
	private bool currentlyMoving;
	
	public Camera minigameCam;
	
	public Vector2 movementDelta;
			
	private void OnEnable()
	{
		// Scale and position are captured on every enable and serve as the rest point: the
		// spring-back stops at this scale and a drop on the slot returns to this position.
		this.targetScale = this.transform.localScale;
		this.initialScale = this.targetScale;
		
		this.initialPos = this.transform.localPosition;
		
		this.movementDelta = Vector2.zero;
	}
	
	private void OnDrag(Vector2 delta)
	{
		if(!this.screwLoosened)
		{
			this.currentlyMoving = true;
			
			Quaternion tempRot = this.transform.rotation;
			
			this.movementDelta = delta;
			
			Vector3 currentMouseVector = this.minigameCam.ScreenToWorldPoint(Input.mousePosition);
			currentMouseVector.z = this.transform.position.z;
			
			// Sign rule: a leftward drag (delta.x < 0) turns by +rotationSpeed times frame time
			// and grows the scale by 0.4 per second; any other delta turns the other way and
			// shrinks it.
			this.transform.Rotate(new Vector3(0, 0, this.rotationSpeed * Time.deltaTime * (delta.x < 0 ? 1 : -1 )));
			float addedScale = (delta.x < 0 ? 1 : -1 ) * Time.deltaTime * 0.400f;
			
			this.targetScale = new Vector3(this.transform.localScale.x + addedScale, this.transform.localScale.y + addedScale, this.transform.localScale.z);

			// Tightening at or below the starting scale is refused: scale stays and this frame's
			// rotation is reverted, so rotationDone does not drop either.
			if(this.transform.localScale.x <= this.initialScale.x && delta.x > 0)
			{
				this.targetScale = this.transform.localScale;
				this.transform.localScale = this.targetScale;
				
				this.transform.rotation = tempRot;
			}
			else
			{
				// Example: rotationSpeed 0.05 and a 0.02 s frame add 0.001 per leftward frame,
				// alongside 0.008 of scale.
				this.rotationDone += this.rotationSpeed * Time.deltaTime * (delta.x < 0 ? 1 : -1 );
				this.transform.localScale = this.targetScale;
			}
			
			// Checked after every drag frame; RemoveScrew sets screwLoosened, so later drags fall
			// into the move branch instead.
			if(this.rotationDone > this.requiredRotation)
			{
				this.RemoveScrew();
			}
			
			this.referenceVector = this.minigameCam.ScreenToWorldPoint(Input.mousePosition);
			this.referenceVector.z = this.transform.position.z;
			this.referenceVector = this.referenceVector - this.transform.position;
		}
		else
		{
			if(this.timepassed <= 0.0f)
			{
				// The loose screw follows the drag in local units, scaled by frame time.
				this.transform.localPosition = new Vector3(this.transform.localPosition.x + delta.x * Time.deltaTime, this.transform.localPosition.y + delta.y * Time.deltaTime, this.transform.localPosition.z);
			}
		}
	}
	
	public void LateUpdate()
	{
		if(this.enabled && this.gameObject.active && !this.screwLoosened)
		{
			// Spring-back runs only while the screw is enlarged past its start and no horizontal
			// drag is held; it shrinks at 0.05 per second, slower than the 0.4 growth.
			if(this.transform.localScale.x > this.initialScale.x && this.movementDelta.x == 0)
			{
				this.transform.Rotate(new Vector3(0, 0, this.resistance * Time.deltaTime));
				
				float addedScale = Time.deltaTime * 0.05f;
				
				this.targetScale = new Vector3(this.transform.localScale.x - addedScale, this.transform.localScale.y - addedScale, this.transform.localScale.z);
				
				this.transform.localScale = this.targetScale;	
				
				// The released screw loses rotation, clamped at zero.
				this.rotationDone -= this.resistance * Time.deltaTime;
				
				if(this.rotationDone < 0)
				{
					this.rotationDone = 0;
				}
			}
		}
		if(this.enabled && this.gameObject.active && this.screwLoosened)
		{
			if(this.timepassed >= 0.0f)
			{
				this.timepassed -= Time.deltaTime;
			}
		}
	}
	
	public void RemoveScrew()
	{
		// The collider stays off until the end of RemoveScrewRoutine, so the screw takes no
		// pointer presses during the objective swap.
		GetComponent<Collider>().enabled = false;
		this.screwLoosened = true;
		
		this.StartCoroutine("RemoveScrewRoutine");
	}
	
	private IEnumerator RemoveScrewRoutine()
	{
		this.success.SetActive(true);
		
		yield return new WaitForSeconds(2.5f);
		
		UITweener objectiveTween = this.objectiveLabel.transform.parent.GetComponent<UITweener>();
		objectiveTween.delay = 0;
		objectiveTween.duration = 0.25f;
		
		objectiveTween.Play(false);
		
		yield return new WaitForSeconds(0.25f);
		
		this.objectiveLabel.text = Localization.Get("RemoveScrew_Objective");
		objectiveTween.Play(true);
		
		yield return new WaitForSeconds(0.9f);
		// The total delay before the loose screw can be grabbed is 2.5 + 0.25 + 0.9 s.
		this.GetComponent<Collider>().enabled = true;
		
		this.canCheckForScrewRemoved = true;
	}
	
	public void OnPress (bool isPressed)
	{
		// touch/mouse was released
		if(!isPressed)
		{
			this.movementDelta = Vector2.zero;
		}
		
		if(this.screwLoosened && this.canCheckForScrewRemoved && !isPressed)
		{
			// Evaluates to true here, re-enabling the collider after the drop.
			GetComponent<Collider>().enabled = !isPressed; // just released
			
			this.screwRemoved = true;
			
			Debug.Log("Dropped");
			
			// Uses the latest pointer raycast hit; only a collider named ScrewSlot counts as
			// putting the screw back.
			if(UICamera.lastHit.collider != null)
			{
				if(UICamera.lastHit.collider.name == "ScrewSlot") // just released it on the point of the object.
				{	
					this.screwRemoved = false;
					Debug.Log(UICamera.lastHit.collider.name);
				}
			}
		
			if(this.screwRemoved)
			{	
				this.StartCoroutine("KillScrewRoutine");
			}
			else
			{
    			TweenPosition.Begin(this.gameObject, 0.1f, this.initialPos);			
			}	
		}
		
		if(isPressed && this.screwLoosened)
		{
			this.sourceToPlayOn.clip = this.grabScrewSound;	
			this.sourceToPlayOn.Play();
		}
		
		if(!this.screwLoosened && !isPressed)
		{
			this.referenceVector = this.minigameCam.ScreenToWorldPoint(Input.mousePosition);
			this.referenceVector.z = this.transform.position.z;
			this.referenceVector = this.referenceVector - this.transform.position;
		}
	}
		
	private IEnumerator KillScrewRoutine()
	{
		UITweener objectiveTween = this.objectiveLabel.transform.parent.GetComponent<UITweener>();
		objectiveTween.delay = 0;
		objectiveTween.duration = 0.25f;
		
		objectiveTween.Play(false);
		
		// Shrinks to 1% over 0.25 s, matching the wait before success2 shows and the object is
		// destroyed.
		TweenScale.Begin(this.gameObject, 0.25f, Vector3.one * 0.01f);
		
		yield return new WaitForSeconds(0.25f);
		
		this.success2.SetActive(true);
		
		GameObject.Destroy(this.gameObject);
	}		
}
