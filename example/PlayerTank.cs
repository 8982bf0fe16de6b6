using UnityEngine;

/// <summary>
/// Stand-in for the player tank's own script, which the first commit does not hold: it fires the
/// player's shell along the gun and takes the enemy shell's HitSound message.
/// </summary>
public class PlayerTank : MonoBehaviour {
	
	public Transform gun;
	public GameObject bulletPref;
	public int hitSounds;
	
	public Bullet Fire() {
		Bullet b = ((GameObject)Instantiate(bulletPref, gun.position, gun.rotation)).GetComponent<Bullet>();
		b.direction = gun.forward;
		return b;
	}
	
	void HitSound() {
		hitSounds++;
	}
}
