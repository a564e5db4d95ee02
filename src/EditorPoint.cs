/*
 * Draws an editor gizmo box for objects tagged Checkpoint, Trigger, Tutorial, Teleporter or
 * FloorType, in one color when selected and another when not. Both gizmo callbacks call one
 * overload that takes the selection flag. Start clears active and disables the component, so
 * drawing happens only while Start has not run, as in edit mode.
 */
using UnityEngine;

public class EditorPoint : MonoBehaviour {

	public Color unselectedColor;
	public Color selectedColor;
	public GameObject[] checkpoints;
	public bool active = true;
	
	// Use this for initialization
	void Start () {
		active = false;
		if(Application.platform!=RuntimePlatform.WindowsEditor || !active){
			active = false;
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnDrawGizmos(){
		OnDrawGizmos (false);
	}
	
	public void OnDrawGizmosSelected(){
		OnDrawGizmos (true);
	}

	public void OnDrawGizmos(bool selected){
		
		if(active){
			
			// The one slot holds this object only for the listed tags; any other tag leaves it
			// null and the loop draws nothing.
			checkpoints = new GameObject[1];
			if(tag == "Checkpoint"){
				checkpoints[0] = gameObject;
			}
			else if(tag == "Trigger" || tag=="Tutorial"  || tag == "Teleporter" ||  tag == "FloorType"){
				checkpoints[0] = gameObject;
			}
			
			
			if (checkpoints == null) {
				return;
			}
			
			if (selected){
				Gizmos.color = new Color(selectedColor.r, selectedColor.g, selectedColor.b, selectedColor.a);
			}else{
				Gizmos.color = new Color(unselectedColor.r, unselectedColor.g, unselectedColor.b, unselectedColor.a);
			}
			
			for ( int i=0 ; i < checkpoints.Length ; i++){
				if (checkpoints[i] != null){
					
					// Size used when there is no BoxCollider: 0.4 on each axis, local scale with X
					// and Z swapped for triggers and tutorials, or local scale as-is for
					// checkpoints not named Spawn.
					Vector3 scale = new Vector3(0.4f,0.4f,0.4f);
					if(tag=="Trigger" || tag=="Tutorial"){
						scale = new Vector3(transform.localScale.z, transform.localScale.y, transform.localScale.x);
					}else if(tag == "Checkpoint" && name != "Spawn"){
						scale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
					}
					
					// The cube is drawn in the object's local space, and the previous matrix is
					// restored afterwards so later gizmos are unaffected.
					Matrix4x4 origMatrix = Gizmos.matrix;
					Gizmos.matrix = transform.localToWorldMatrix;
					if (GetComponent<BoxCollider>() != null){
						Gizmos.DrawCube(GetComponent<BoxCollider>().center, GetComponent<BoxCollider>().size);
                    }
                    else
                    {
                        Gizmos.DrawCube(Vector3.zero, scale);
                    }
					Gizmos.matrix = origMatrix;
					
					Gizmos.DrawLine(checkpoints[i].transform.position , checkpoints[(i+1) % checkpoints.Length].transform.position);
					
				}
			}  
		}
	}
}
