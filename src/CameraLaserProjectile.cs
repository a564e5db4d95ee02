using UnityEngine;

/// <summary>
/// A security camera's laser shot. Init places it on the projectile origin it was parented to (aimed at the
/// player) and sends it straight ahead; it damages the player when its path reaches the player's target point,
/// and is destroyed on that hit or once it has flown past twice the distance it was aimed at.
/// </summary>
public class CameraLaserProjectile : MonoBehaviour {
	public float m_hitRadius = 0.5f;
	private float m_speed;
	private int m_damage;
	private float m_range;
	private float m_travelled;

	public void Init(float speed, int damage) {
		m_speed = speed;
		m_damage = damage;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.parent = null;
		m_range = Vector3.Distance(transform.position, Controls.Instance.GetShootTargetPosition()) * 2f;
		m_travelled = 0f;
	}

	private void Update() {
		float step = m_speed * Time.deltaTime;
		Vector3 toTarget = Controls.Instance.GetShootTargetPosition() - transform.position;
		float along = Mathf.Clamp(Vector3.Dot(toTarget, transform.forward), 0f, step);
		if ((toTarget - transform.forward * along).magnitude <= m_hitRadius) {
			Controls.Instance.DamageCharacter(m_damage);
			Destroy(gameObject);
			return;
		}
		transform.position += transform.forward * step;
		m_travelled += step;
		if (m_travelled > m_range) {
			Destroy(gameObject);
		}
	}
}
