/*
 * Moves a player projectile in steps, raycasting each step's segment against the enemy and hitable
 * layers so fast shots are checked along their whole path. On a hit it deals either area damage
 * with impulses to enemy rigidbodies within explosionRadius, or direct damage to a struck enemy
 * body. It also sends Hit to a HitableObject root for colliders without a rigidbody, spawns a
 * particle facing the surface normal, and flags itself for removal on the next update.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour {
	
	public float damage;
	public Vector3 direction;
	public float velocity;
	public float lifeTime;
	
	private Vector3 lastPos;
	
	private int layers;
	
	private bool boom;
	
	public GameObject hitParticlePrefab;
	
	public float explosionRadius = -1;
	private float invExplRadius;
	
	void Start () {
		lastPos = transform.position;
		
		layers = (1 << Game.Instance.enemyLayerNum) | (1 << Game.Instance.hitableLayerNum);
		
		invExplRadius = 1 / explosionRadius;
	}
	
	
	void Update () {
		if (Game.Instance != null && Game.Instance.state == Game.GameState.Game) {
			Solve();
		}
	}
	
	
	void Solve() {
		// Removal waits one frame after impact, so the bullet sits at the hit point for that
		// frame.
		if (boom) {
			Destroy(gameObject);
			return;
		}
		
		if (lifeTime > 0) {
			lifeTime -= Time.deltaTime;
		} else {
			Destroy(gameObject);
		}
		
		float deltaV = velocity * Time.deltaTime;
		
		Vector3 newPos = lastPos + direction * deltaV;
		
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(lastPos, direction, out hit, deltaV, layers)) {
			newPos = hit.point;
			if (explosionRadius > 0) {
				
				Collider[] neighbors = Physics.OverlapSphere(newPos, explosionRadius, (1 << Game.Instance.enemyLayerNum));
				
				// Several colliders can share one rigidbody; this list makes sure each body gets
				// damage and an impulse only once.
				List<Rigidbody> neighborsRigid = new List<Rigidbody>();
				
				for (int i = 0; i < neighbors.Length; i++) {
					if (neighbors[i].attachedRigidbody == null) { continue; }
					bool isDamagedRigidbody = false;
					foreach (Rigidbody rb in neighborsRigid) {
						if (neighbors[i].attachedRigidbody == rb) {
							isDamagedRigidbody = true;
							break;
						}
					}
					if (!isDamagedRigidbody) {
						float neighborsDistance = Vector3.Distance(neighbors[i].attachedRigidbody.transform.position, newPos);
						
						Vector3 neighborHitDirection = (neighbors[i].attachedRigidbody == hit.collider.attachedRigidbody ? transform.forward : (neighbors[i].attachedRigidbody.transform.position - newPos).normalized); 
						
						// The directly hit body takes full damage; others fall off linearly with
						// distance. For example, damage 100, radius 5 and distance 2 give 100 *
						// 0.2 * 3 = 60, and a distance of 5 or more gives 0.
						float neighborDamage = (neighbors[i].attachedRigidbody == hit.collider.attachedRigidbody ? damage : damage * invExplRadius * Mathf.Clamp(explosionRadius - neighborsDistance, 0.0f, explosionRadius));
						
						neighbors[i].attachedRigidbody.gameObject.SendMessage("Hit", neighborDamage);
						
						// The impulse is 2000 times the damage fraction, so the directly hit body
						// gets 2000 along the bullet's facing, and the 60-damage neighbor above
						// gets 1200 pointing away from the blast.
						neighbors[i].attachedRigidbody.AddForceAtPosition(2000.0f * neighborDamage * neighborHitDirection / damage , newPos, ForceMode.Impulse);
						
						neighborsRigid.Add(neighbors[i].attachedRigidbody);
					}
				}
				
			} else {
				// Кидаем урон врагам
				if (hit.collider.gameObject.layer == Game.Instance.enemyLayerNum && hit.collider.attachedRigidbody != null) {
					hit.collider.attachedRigidbody.gameObject.SendMessage("Hit", damage);
					hit.collider.attachedRigidbody.AddForceAtPosition(2000.0f * transform.forward, newPos, ForceMode.Impulse);
				}
			}
			
			if (hit.collider.attachedRigidbody == null) {
				// Кидаем урон в двери
				HitableObject ho = hit.collider.transform.root.GetComponent<HitableObject>();
				if (ho != null) {
				hit.collider.transform.root.gameObject.SendMessage("Hit", damage);
				}
			}
			
			GameObject part = (GameObject)Instantiate(hitParticlePrefab, hit.point, Quaternion.identity);
			part.transform.LookAt(part.transform.position + hit.normal);
			
			boom = true;
		}
		
		transform.position = newPos;
		lastPos = newPos;
	}
}
