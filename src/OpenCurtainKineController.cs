/*
 * Publishes the component through a static field and hides its object at Start, then lets other
 * code make pupitreLog or pupitrePandora usable.
 */
using UnityEngine;

public class OpenCurtainKineController : MonoBehaviour 
{
	public InterrupteurController pupitreLog;
	public InterrupteurController pupitrePandora;

	public static OpenCurtainKineController instance;

	// Use this for initialization
	void Start () 
	{
		instance = this;
		// The instance field still refers to this component after its object is hidden.
		this.gameObject.SetActive(false);
	}
	
	public void SetLogPupitreUsable()
	{
		pupitreLog.IsNowUsable();
	}
	
	public void SetPandoraPupitreUsable()
	{
		pupitrePandora.IsNowUsable();
	}
}
