/*
 * A draggable battery used in one of two roles, chosen by isJetpackBattery. On release, a plain
 * battery counts as removed only if the UI raycast hit no collider; it then shrinks away and shows
 * `success`. The jetpack battery counts as replaced only if it is released over a collider named
 * "BatterySlot"; it then moves into the slot and shows `success`. Any other release tweens the
 * battery back to its position at enable time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BatteryObject : MonoBehaviour {
	
	public AudioSource sourceToPlayOn;
	public AudioClip enterBatterySound;
	
	public GameObject batterySlot;
	public GameObject success;
	
	Vector3 initialPos;
	bool batteryRemoved = false;
	public UILabel objectiveLabel;
	
	public bool isJetpackBattery = false;
	
	bool batteryReplaced;
	
	public ActivateGeneratorMinigame activateGeneratorMinigame;
	
	public bool breakDialogPlayed;
	
	
	void OnEnable() {
		// This is the return point for failed drops, recorded again on each enable.
		initialPos = transform.localPosition;
	}
	
	public void OnPress(bool isPressed) {
		if(!isPressed) {
			if(!isJetpackBattery) {
				batteryRemoved = true;
				if(UICamera.lastHit.collider != null) {
					batteryRemoved = false;
				}
				if(batteryRemoved) {
					StartCoroutine("KillBatteryRoutine");
				}
				else {
					TweenPosition.Begin(gameObject, 0.1f, initialPos);
				}
			}
			else {
				batteryReplaced = false;
				if(UICamera.lastHit.collider != null && UICamera.lastHit.collider.name == "BatterySlot") {
					batteryReplaced = true;
				}
				if(batteryReplaced) {
					StartCoroutine("BatteryReplacedRoutine");
				}
				else {
					TweenPosition.Begin(gameObject, 0.1f, initialPos);
				}
			}
		}
		else {
			if(isJetpackBattery) {
				// Only the first press on the jetpack battery starts the broken-jetpack sequence.
				if(!breakDialogPlayed) {
					PlayBreakDialog();
				}
			}
			else {
				sourceToPlayOn.clip = enterBatterySound;
				sourceToPlayOn.Play();
			}
		}
		
		
		// With its collider off while held, the battery cannot be the collider the release check
		// finds.
		GetComponent<Collider>().enabled = !isPressed;
	}
	
	void OnDrag(Vector2 delta) {
		if(isJetpackBattery) {
		}
	}
	
	void PlayBreakDialog() {
		breakDialogPlayed = true;
		Controls.Instance.PlayDialog(new string[]{ "BreakJetpack1"}, 0.5f, true);
		activateGeneratorMinigame.BreakJetpack();
	}
	
	public void SetDraggable(bool state) {
		GetComponent<Collider>().enabled = state;
		GetComponent<UIDragObject>().enabled = true;
	}
	
	IEnumerator KillBatteryRoutine() {
		UITweener objectiveTween = objectiveLabel.transform.parent.GetComponent<UITweener>();
		objectiveTween.delay = 0;
		objectiveTween.duration = 0.25f;
		objectiveTween.Play(false);
		TweenScale.Begin(gameObject, 0.25f, Vector3.one*0.01f);
		yield return new WaitForSeconds(0.25f);
		success.SetActive(true);
		Destroy(gameObject);
	}
	
	IEnumerator BatteryReplacedRoutine() {
		// Parenting to the slot first makes the zero-position tween end on the slot's origin.
		transform.parent = batterySlot.transform;
		TweenPosition.Begin(gameObject, 0.25f, Vector3.zero);
		UITweener objectiveTween = objectiveLabel.transform.parent.GetComponent<UITweener>();
		objectiveTween.delay = 0;
		objectiveTween.duration = 0.25f;
		objectiveTween.Play(false);
		yield return new WaitForSeconds(0.25f);
		GetComponent<Collider>().enabled = false;
		success.SetActive(true);
	}
}
