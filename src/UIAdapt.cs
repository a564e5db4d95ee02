/*
 * Each frame, logs the target widget's relativeSize scaled component-wise by the sum of its
 * cachedTransform and transform local scales.
 */
using UnityEngine;

public class UIAdapt : MonoBehaviour
{

	public UIWidget target;
	UIWidget widget;
	public Vector2 size;

	void Start ()
	{
		widget = GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 sizeRelative = Vector3.Scale (target.relativeSize, target.cachedTransform.localScale + target.transform.localScale);
		Debug.Log (sizeRelative);
	}
}
