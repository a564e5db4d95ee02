/*
 * Traces a laser every frame while activated. A ray leaves this transform along its forward axis,
 * reflects off each LightMirrorController it meets, and stops at the first other surface or when
 * it hits nothing; the hit points feed the LineRenderer. When the last surface is an
 * InterrupteurController that is not yet activated, it must stay the endpoint for touchSwitchDelay
 * seconds before ActivateSwitch is called. Activate and Deactivate each toggle the laser, the line
 * and its sound.
 */
using UnityEngine;
using System.Collections.Generic;


public class LightLaserController : MonoBehaviour
{
	private LineRenderer Line;
	private RaycastHit HitInfo;
	
	public bool activated;
	
	public AudioClip laserSound;
	
	private Controls controlScript;
	
	private List<LightMirrorController> touchedLightMirrors;
	
	/// <summary>
	/// These are parallel lists, rebuilt every frame: lasterHitPoints and hitTransforms hold the
	/// path's points and surfaces, and hitNormals holds the ray direction leaving each point rather
	/// than surface normals.
	/// </summary>
	private List<Vector3> lasterHitPoints;
	private List<Vector3> hitNormals;

	private List<Transform> hitTransforms;
	
	private Vector3 currentLaserHitPoint;
	private Transform currentHitTransform;
	
	public float touchSwitchDelay = 1.0f;
	private InterrupteurController m_currentSwitchInActivation = null;
	private float m_wait = 0.0f;
	
	private void Start()
	{
		this.controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();
	}
	
	void Awake()
	{
		m_wait = touchSwitchDelay;
		this.Line = this.GetComponent<LineRenderer>();
		this.Line.enabled = false;
		
		this.touchedLightMirrors = new List<LightMirrorController>();
		m_currentSwitchInActivation = null;
	}
	
	void Update()
	{
		if(activated)
		{
			bool cont = true;
			
			this.lasterHitPoints = new List<Vector3>();
			this.hitTransforms = new List<Transform>();
			this.hitNormals = new List<Vector3>();
			this.touchedLightMirrors = new List<LightMirrorController>();
			
			this.hitTransforms.Add(this.transform);
			this.lasterHitPoints.Add(this.transform.position);
			this.hitNormals.Add(this.transform.TransformDirection(Vector3.forward));
			
			this.Line.SetPosition(0, this.transform.position);	
			
			this.currentHitTransform = null;
			this.currentLaserHitPoint = Vector3.zero;
			
			int transformIndex = 0;
			int hitIndex = 0;
			int lasterHitPointIndex = 0;
			
			int vertexCount = 1;
			
			while(cont)
			{	
				cont = false;
				
				this.currentHitTransform = this.hitTransforms[transformIndex];
				this.currentLaserHitPoint = this.lasterHitPoints[lasterHitPointIndex];
				
				// All three indices advance together, so each pass casts from the newest point
				// along the newest direction, up to 2000 units.
				if(Physics.Raycast(this.currentLaserHitPoint, this.hitNormals[hitIndex], out this.HitInfo, 2000))
				{
					this.currentHitTransform = this.hitTransforms[transformIndex];
					this.currentLaserHitPoint = this.lasterHitPoints[lasterHitPointIndex];
					vertexCount ++;
						
					LightMirrorController lightMirror = this.HitInfo.collider.GetComponent<LightMirrorController>();
					 
					// Only mirrors not yet lit on this path continue it; any other hit ends it, and a
					// ray that hits nothing ends it as well.
					if(lightMirror != null && !touchedLightMirrors.Contains(lightMirror))
					{		
               			// A mirror lights only once per frame, which ends the loop even if two
               			// mirrors face each other.
               			touchedLightMirrors.Add(lightMirror);
               			
               			hitNormals.Add ( Vector3.Reflect(this.hitNormals[hitIndex], this.HitInfo.normal) );	
               			
          		     	cont = true;
          		          		
						transformIndex ++;
          		     	lasterHitPointIndex ++;
          		     	hitIndex ++;
					}
 
                    // True only when this hit did not continue the path, so it is the endpoint;
                    // after a mirror, the indices have already moved one past the list count.
                    if(transformIndex + 1 == this.hitTransforms.Count)
                    {
 						InterrupteurController hitSwitch = this.HitInfo.collider.GetComponent<InterrupteurController>();
                   		// An endpoint on anything but a switch cancels the pending switch. A
                   		// pending switch is not replaced until it is cleared, so the countdown
                   		// does not restart while the beam stays on it.
                   		if(m_currentSwitchInActivation != null && hitSwitch == null)
           		        {
  							m_currentSwitchInActivation = null;
							m_wait = 0.0f;
           		        }
           		        if(hitSwitch != null && m_currentSwitchInActivation == null && !hitSwitch.activated)
                        {
                            m_currentSwitchInActivation = hitSwitch;
							m_wait = touchSwitchDelay;
                        }
                    }
                    
					this.lasterHitPoints.Add(this.HitInfo.point);
					this.hitTransforms.Add(this.HitInfo.collider.transform);
				}
				else
				{
					// A miss always ends the path, so it cancels any pending switch.
					if(transformIndex + 1 == this.hitTransforms.Count)
           			{
  						m_currentSwitchInActivation = null;
						m_wait = 0.0f;
					}
				}
				if(!cont)
				{
					break;
				}
			}
			
			this.UpdateLineRenderer(vertexCount);

			// Example: with touchSwitchDelay 1.0 and 60 frames per second, the beam must rest on
			// the switch for about 60 frames before it fires.
			if(m_wait > 0.0f)
			{
				m_wait -= Time.deltaTime;
			}
			else
			{
				m_wait = 0.0f;
				if(m_currentSwitchInActivation != null && !m_currentSwitchInActivation.activated)
				{
					Debug.Log("Activate Switch");
					m_currentSwitchInActivation.ActivateSwitch();
					m_currentSwitchInActivation = null;
				}
			}
		}
	}
	
	private void UpdateLineRenderer(int newVertexCount)
	{
		if(newVertexCount > 1)
		{
			// vertexCount counts the origin plus one per hit, so it matches lasterHitPoints; a
			// count of 1 means the ray hit nothing, and the line is emptied.
			this.Line.SetVertexCount(newVertexCount);
			
			int c = 0;
			foreach(Vector3 hitPoint in this.lasterHitPoints)
			{
				this.Line.SetPosition(c, hitPoint);	
				c ++;
			}
		}
		else
		{
			this.Line.SetVertexCount(0);
		}
	}
	
	public void Activate()
	{
		// Activate on an active laser turns it off, and Deactivate on an inactive one turns it on,
		// so both act as toggles.
		if(!this.activated)
		{
			this.activated = true;
			this.Line.enabled = true;
			
			if(!this.GetComponent<AudioSource>().isPlaying)
			{
				this.GetComponent<AudioSource>().clip = this.laserSound;
				this.GetComponent<AudioSource>().Play();
			}
			// Enabling the component lets Update run; Deactivate disables it, which also freezes
			// the pending-switch countdown.
			this.enabled = true;
		}
		else
		{
			this.Deactivate();
		}
	}
	
	public void Deactivate()
	{
		if(this.activated)
		{	this.enabled = false;
			this.activated = false;
			this.Line.enabled = false;
			this.GetComponent<AudioSource>().Stop();
		}
		else
		{
			this.Activate();
		}
	}
}
