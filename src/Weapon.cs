/*
 * Fires projectiles for one vehicle slot on a reload timer while its fire flag is set. The owning
 * Vehicle passes itself in through Weapon_SetProps, sets openFire through SetFire and receives
 * OnAmmoChange whenever ammunition changes. Each shot spawns fireCount projectiles at the current
 * fire point, then steps to the next point, wrapping to the first.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {

	private Vehicle 								vehicle;

	public Projectile								projectile							= null;
	public GameObject								fireSfx								= null;
	public AudioClip								fireSound							= null;

	public Transform[]								firePoint							= null;
	public int										defaultSlot							= 0;
	private int										fireCurentPoint						= 0;

	public int										fireCount							= 1;
	private int										AmmoCount							= 0;
	public int										AmmoCountMax						= 100;

	public int										AmmoRegen							= 1;
	public float									AmmoRegenTimeMax					= 1f;

	public float									reloadTimeMax						= 1f;
	private float									reloadTime							= 0.0f;

	public bool										openFire							= false;
	public bool										useAmmo								= false;

	public bool										regenAmmo							= false;

	public bool										autoRotate							= false;

	public bool										parentSfx							= false;

	/// <summary>
	/// Fills ammo and readies the timer before any vehicle is set, so no ammo notice goes out and
	/// the first shot can fire at once.
	/// </summary>
	void Awake () {

		ReloadWeapon();
	
	}

	void Start() {

		if (regenAmmo) {

			Invoke("RegenAmmo", AmmoRegenTimeMax);
		}

	}

	/// <summary>
	/// Reschedules itself by name every AmmoRegenTimeMax seconds. The cap is checked before adding,
	/// so with a maximum of 100 and regen of 3 a count of 99 becomes 102.
	/// </summary>
	public void RegenAmmo() {

		if (AmmoCount < AmmoCountMax) {

			AmmoCount										+= AmmoRegen;

			if (vehicle != null) {

				vehicle.OnAmmoChange();

			}
		}

		Invoke("RegenAmmo", AmmoRegenTimeMax);

	}
	
	public void Weapon_SetProps(Vehicle v) {

		vehicle												= v;
	}
	
	void Update () {

		if (autoRotate && vehicle != null) {

			Vehicle v										= vehicle.GetTarget();

			if (v != null) {

				transform.LookAt(v.transform);

			}


		}
		
		// Clamping keeps a held trigger to one shot per reload period even after a long idle.
		reloadTime 											+= Time.deltaTime;

		if (reloadTime >= reloadTimeMax) {
		
			reloadTime										= reloadTimeMax;

		}

		if (openFire && reloadTime >= reloadTimeMax) {

			// The timer resets before the ammo check, so with no ammo the weapon still waits a
			// full period before trying again.
			reloadTime										= 0;

			Vehicle v 										= vehicle.GetTarget();

			if (useAmmo) {

				if (AmmoCount <= 0) {

					return;
				}

				// Each projectile costs one round; only zero ammo blocks a volley, so a volley of
				// 3 with 1 left still fires all 3 and the count settles at 0.
				AmmoCount										-= 1 * fireCount;

				vehicle.OnAmmoChange();

				if (AmmoCount < 0) {

					AmmoCount									= 0;

				}
			}

			for (int i = 0; i < fireCount; i++) {
			
				Projectile proj								= Instantiate(projectile, firePoint[fireCurentPoint].position, firePoint[fireCurentPoint].rotation) as Projectile;
				proj.Projectile_SetProps(vehicle);

				if (v != null) {
					
					proj.SetProjectileTarget(v.gameObject);
					
				}
				
			}


			if (fireSfx != null) {

				GameObject sfx								= Instantiate(fireSfx, firePoint[fireCurentPoint].position, firePoint[fireCurentPoint].rotation) as GameObject;

				if (parentSfx) {

					sfx.transform.parent					= transform;
				}
			}

			if (fireSound != null) {

				float vol 									= 0.6f;

				if (vehicle != null) {


					// Shots from non-player vehicles play at 0.2 volume instead of 0.6.
					if (!vehicle.GetPlayer().isPlayer) {

						vol									= 0.2f;
					}
				}
			
				BB_AudioSys.instance.Play(fireSound, Camera.main.transform, vol, Random.Range(1.0f, 1.05f), true);
			}

			fireCurentPoint									+= 1;


			if (fireCurentPoint > firePoint.Length - 1) {
			
				fireCurentPoint								= 0;
			}

		}
		
	}
	
	/// <summary>
	/// Refills ammo and readies the timer so the next Update with openFire set can shoot.
	/// </summary>
	public void ReloadWeapon() {
		
		AmmoCount											= AmmoCountMax;

		reloadTime											= reloadTimeMax;

		if (vehicle != null) {

			vehicle.OnAmmoChange();

		}

	}
	
	public void SetFire(bool fire) {
		
		openFire												= fire;
		
	}
	
	public int GetAmmoCount() {
		
		return AmmoCount;
		
	}

	public int GetSlot() {

		return defaultSlot;
	}

	public void DestroyWeapon() {

		Destroy(gameObject);
	}
}
