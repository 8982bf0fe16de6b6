using UnityEngine;

/// <summary>
/// A door or other body without a rigidbody that the shells damage with the Hit message. Its object is
/// destroyed when the health reaches zero.
/// </summary>
public class HitableObject : MonoBehaviour {
	
	public float health = 100;
	
	void Hit(float damage) {
		health -= damage;
		if (health <= 0) {
			Destroy(gameObject);
		}
	}
}
