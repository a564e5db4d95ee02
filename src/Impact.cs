/*
 * Turns itself off at Start; AskForDestroy destroys the object eight seconds later.
 */
using UnityEngine;
public class Impact : MonoBehaviour {

	// Use this for initialization
	void Start () {
		enabled = false;
	}
	
	void Update () {
	}
	
	void Delete() {
		Destroy(gameObject);
	}
	
	public void AskForDestroy() {
		Invoke("Delete", 8f);
	}
}
