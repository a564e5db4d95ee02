/*
 * A ground tile that, on enable, casts five-unit rays in four horizontal directions against
 * `layer`. For each hit it hides its own wall child on that side and asks the hit tile's AutoPath,
 * found on the collider or its parent, to hide the facing wall. CreateNewGround spawns a tile from
 * Resources just beyond this tile's collider size, with the wall that faces this tile already off.
 */
using UnityEngine;

public class AutoPath : MonoBehaviour {
	public LayerMask layer;
	Transform mesh;
	public LayerMask layerWhileChecking;
	
	public void OnEnable() {
		mesh = transform.FindChild("Mesh");
		CheckAdjacentGrounds(true);
	}
	
	void CheckAdjacentGrounds(bool checkNext) {
		Vector3 dir;
		string sideToClose = string.Empty;
		string sideToDestroy = string.Empty;
		for(int i = 0; i < 4; i++) {
			switch(i) {
			// Each ray direction is paired with child names as the code lays them out: a hit
			// forward hides this tile's "Right" child and the neighbour's "Left".
			case 0:
				dir = Vector3.forward;
				sideToClose = "Right";
				sideToDestroy = "Left";
				break;
			case 1:
				dir = Vector3.back;
				sideToClose = "Left";
				sideToDestroy = "Right";
				break;
			case 2:
				dir = Vector3.left;
				sideToClose = "Front";
				sideToDestroy = "Back";
				break;
			default:
				dir = Vector3.right;
				sideToClose = "Back";
				sideToDestroy = "Front";
				break;
			}
			Ray rayTest = new Ray(transform.position, dir);
			RaycastHit hit;
			if(Physics.Raycast(rayTest, out hit, 5f, layer)) {
				Debug.Log ("TOUCHED:" + hit.collider.name);
				GameObject toDisable = null;
				toDisable = transform.FindChild(sideToClose).gameObject;
				if(toDisable != null) {
					toDisable.SetActive(false);
					Debug.Log("Disabled " + toDisable.ToString());
				}
				
				AutoPath script = null;
				script = hit.collider.GetComponent<AutoPath>();
				// If the hit collider has no AutoPath, its parent is checked instead.
				if(script == null) {
					script = hit.collider.transform.parent.GetComponent<AutoPath>();
				}
				// A ray that hits this tile itself only logs a message.
				if(script != null && script != this) {
					script.DisableCollider(sideToDestroy);
				}
				if(script == this) {
					Debug.Log ("TOUCHING MSELF!!");
				}
			}
		}
		
	}
	
	void Update() {
		Debug.DrawRay(transform.position, Vector3.forward, Color.red);
	}
	
	public void DisableCollider(string colliderToDisable) {
		GameObject collider = transform.FindChild(colliderToDisable).gameObject;
		if(collider != null) {
			collider.SetActive(false);
		}
	}
	
	public void CreateNewGround(string side) {
		string sideToDisable = string.Empty;
		float x =0 ,z = 0;
		GameObject newGroundWithWhiteCollider = Instantiate(Resources.Load("GroundPurWhite")) as GameObject;
		// The tile is spawned inactive so its wall can be switched off before activation runs its
		// own OnEnable raycasts.
		newGroundWithWhiteCollider.SetActive(false);
		switch(side) {
		// Example: with a collider size of 2 on x, "Front" places the new tile at x - 2.1 and
		// switches off its "Back" child, leaving a 0.1 gap between the tiles.
		case "Front":
			x = -GetComponent<BoxCollider>().size.x -0.1f;
			sideToDisable = "Back";
			break;
		case "Back":
			x = GetComponent<BoxCollider>().size.x +0.1f;
			sideToDisable = "Front";
			break;
		case "Left":
			z = -GetComponent<BoxCollider>().size.z -0.1f;
			sideToDisable = "Right";
			break;
		default:
			z = GetComponent<BoxCollider>().size.z +0.1f;
			sideToDisable = "Left";
			break;
		}

		newGroundWithWhiteCollider.transform.FindChild(sideToDisable).gameObject.SetActive(false);
		
		Vector3 groundPos = new Vector3(transform.position.x + x, transform.position.y, transform.position.z+ z);
		newGroundWithWhiteCollider.transform.position = groundPos; 
		newGroundWithWhiteCollider.SetActive(true);
	}
	
}
