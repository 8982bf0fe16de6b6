/*
 * Uses the same stepped raycast flight as the player projectile, but targets a configurable layer
 * plus the hitable layer, and uses layerNum for the explosion query too. Direct hits also send
 * HitSound, and the impact particle is optional. Damage reaches targets through Hit messages and
 * rigidbody impulses.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBullet : MonoBehaviour {
	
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
	
	public int layerNum;
	
	void Start () {
		lastPos = transform.position;
		
		// layerNum selects which layer this shot can damage; the mask combines it with the hitable
		// layer.
		layers = (1 << Game.Instance.hitableLayerNum) | (1 << layerNum);
		
		invExplRadius = 1 / explosionRadius;		
	
	}

	void Update () {
		if (Game.Instance != null && Game.Instance.state == Game.GameState.Game) {
			Solve();
		}
	}
	
	void Solve() {
		// Destroy is deferred to the end of the frame, so an expired bullet still moves and can
		// still hit during this call.
		if (lifeTime > 0) {
			lifeTime -= Time.deltaTime;
		} else {
			Destroy(gameObject);
		}
		
		if (boom) {
			Destroy(gameObject);
			return;
		}
		
		float deltaV = velocity * Time.deltaTime;
		
		Vector3 newPos = lastPos + direction * deltaV;
		
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(lastPos, direction, out hit, deltaV, layers)) {
			newPos = hit.point;
			if (explosionRadius > 0) {
				
				// Only rigidbodies on layerNum are gathered, and each is damaged once. The
				// directly hit body takes full damage, and the rest fall off linearly to zero at
				// explosionRadius; for example, radius 4 and distance 1 give three quarters of
				// damage.
				Collider[] neighbors = Physics.OverlapSphere(newPos, explosionRadius, (1 << layerNum));
				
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
						
						float neighborDamage = (neighbors[i].attachedRigidbody == hit.collider.attachedRigidbody ? damage : damage * invExplRadius * Mathf.Clamp(explosionRadius - neighborsDistance, 0.0f, explosionRadius));
						
						neighbors[i].attachedRigidbody.gameObject.SendMessage("Hit", neighborDamage);
						
						neighbors[i].attachedRigidbody.AddForceAtPosition(2000.0f * neighborDamage * neighborHitDirection / damage , newPos, ForceMode.Impulse);
						
						neighborsRigid.Add(neighbors[i].attachedRigidbody);
					}
				}
				
			} else {
				if (hit.collider.gameObject.layer == layerNum && hit.collider.attachedRigidbody != null) {
					// Кидаем урон
					hit.collider.attachedRigidbody.gameObject.SendMessage("Hit", damage);
					hit.collider.attachedRigidbody.gameObject.SendMessage("HitSound");
					hit.collider.attachedRigidbody.AddForceAtPosition(2000.0f * transform.forward, newPos, ForceMode.Impulse);
				}
			}
			
			// For a collider without a rigidbody, a HitableObject on its root receives the full
			// damage, even after an explosion.
			if (hit.collider.attachedRigidbody == null) {
				// Кидаем урон в двери
				HitableObject ho = hit.collider.transform.root.GetComponent<HitableObject>();
				if (ho != null) {
				hit.collider.transform.root.gameObject.SendMessage("Hit", damage);
				}
			}
			
			// Instantiate bullet hit particle
			if (hitParticlePrefab != null) {
				Instantiate(hitParticlePrefab, hit.point, Quaternion.identity);
			}
			
			boom = true;
		}
		
		transform.position = newPos;
		lastPos = newPos;
	}
}
