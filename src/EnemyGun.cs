/*
 * Each physics step during play, turns a turret about its local up axis and tilts a barrel toward
 * a target, limited to a fixed speed per step. Shoot spawns a bullet along the barrel once the
 * reload timer has run out. A helper transform is pointed at the target so the aim direction can
 * be read in the base's local space.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour {
	
	public Transform turret;
	public Transform gun;
	public Transform vector;
	
	public Transform target;
	
	public Transform shootPoint;
	public Transform particlePoint;
	
	public AudioSource audioSource;
	
	public float turretRotationSpeed;
	public float gunRotationSpeed;
	public float minVerticalAngle;
	public float maxVerticalAngle;
	public float maxHorizontalAngle;
	
	public float bulletReloadTime;
	private float timer = -1.0f;
	
	public float turretAngle;
	public float gunAngle;
	
	public GameObject bulletPref;
	public GameObject shootParticlePrefab;
	
	public AudioClip shootSound;
	public float shootSoundVolume = 0.5f;
	

	
	void Start () {
	}
	
	void FixedUpdate () {
		if (Game.Instance.state == Game.GameState.Game) {
			vector.LookAt(target, transform.up);
			
			
			Vector3 rv = transform.InverseTransformDirection(vector.forward); // Вектор до цели
			Vector3 tv = transform.InverseTransformDirection(turret.forward); // Вектор башни
			Vector2 targetXZ = new Vector2(rv.x, rv.z);
			Vector2 turretXZ = new Vector2(tv.x, tv.z);
			float angle = Vector2.Angle(targetXZ, turretXZ);
			tv = transform.InverseTransformDirection(turret.right); // Вектор башни
			Vector2 turretRightXZ = new Vector2(tv.x, tv.z);
			// The sign of the dot product with the turret's right side picks the turn direction,
			// and Min stops the turn from overshooting; for example, 90 degrees per second at a
			// 0.02 s step allows at most 1.8 degrees per step.
			float right = Vector2.Dot(turretRightXZ, targetXZ);
			
			turretAngle += Mathf.Min(turretRotationSpeed * Time.fixedDeltaTime, angle) * Mathf.Sign(right);
			if (turretAngle < 0) { turretAngle += 360; }
			if (turretAngle > 360) { turretAngle -= 360; }
			turret.localRotation = Quaternion.Euler(new Vector3(0, turretAngle, 0));
			
			
			
			angle = Mathf.Sign(rv.y) * Vector3.Angle(rv, new Vector3(rv.x, 0, rv.z)) - gunAngle; // Угол по вертикали
			gunAngle += Mathf.Sign(angle) * Mathf.Min(gunRotationSpeed * Time.fixedDeltaTime, Mathf.Abs(angle));
			
			
			


			
			// The lower pitch limit minVerticalAngle applies only while the turret faces within
			// maxHorizontalAngle of its zero heading; at other headings the gun cannot dip below
			// zero.
			float minVA = (turretAngle > 360 - maxHorizontalAngle ? minVerticalAngle : (turretAngle < maxHorizontalAngle ? minVerticalAngle : 0));
			
			gunAngle = Mathf.Clamp(gunAngle, minVA, maxVerticalAngle);
			
			gun.localRotation = Quaternion.Euler(new Vector3(-gunAngle, 0, 0));
		}
	}
	
	void Update () {
		if (Game.Instance != null && Game.Instance.state == Game.GameState.Game && timer >= 0) {
			timer -= Time.deltaTime;
		}
	}
	
	public void Shoot() {
		// timer starts at -1, so the first call fires at once; Update counts it down only while it
		// is non-negative.
		if (timer > 0) {
			return;
		}
		timer = bulletReloadTime;
		
		Instantiate(shootParticlePrefab, particlePoint.position, particlePoint.rotation);
		
		GameObject b = (GameObject)Instantiate(bulletPref, shootPoint.position, shootPoint.rotation);
		b.GetComponent<EnemyBullet>().direction = gun.forward;
		
		if (Sounds.SoundEnabled) {
			audioSource.PlayOneShot(shootSound, shootSoundVolume);
		}
	}
}
