/*
 * Drives one physics-controlled craft: it spawns its ship model and weapons on Start, turns stored
 * control input into forces each FixedUpdate, and handles pickups, collision damage, boss fights
 * and death. Movement input arrives through Control_Movies, which only stores a vector for
 * FixedUpdate to read, and firing input through the Control_Fire methods, which set the fire flag
 * on each weapon. A boss vehicle, once no cinematic is running, pairs itself with the global
 * player's vehicle, and FixedUpdate switches that player to a strafing mode until EndBossFight
 * restores the normal state. AppearOrKill picks between Kill and Appear; both end any boss fight,
 * report a player loss and then either hide child renderers or remove and destroy the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vehicle : MonoBehaviour {

	private Player												player;
	private FireableObject										fire;

	public bool													advancedControl												= false;

	public Vector3												vehicleAccesSpeed											= new Vector3(1,1,1);
	/// <summary>
	/// Last vector from Control_Movies. In advanced control x and z are world-axis forces, in
	/// normal control z thrusts forward and x yaws, and in a boss fight both become local sideways
	/// and vertical forces.
	/// </summary>
	private Vector3												vehicleControlAcces											= Vector3.zero;

	public Veh_CollisionActivate								collisionLogic												= null;
	public FireableObject										damageIfDeath												= null;


	public bool													collisionDestroy											= false;

	private bool												canShoot													= true;

	public bool													collisionSpawn												= false;
	public int													collisionSpawnCount											= 3;
	public Ship													ship;
	public Weapon[] 												vehicleWeaponList											= null;
	public List<Weapon>											vehicleAddtiveWeaponList;
	public GameObject											localMesh													= null;

	public GameObject[] 										vehicleCollisionSpawnObjects								= null;
	public int													collisionDamage												= 20;
	public int													damageIfDeathCount											= 500;
	public float												collisionSpawnForward										= 2.5f;


	public GameObject											vehicleExplosionSfx											= null;
	public GameObject											vehicleRespawnSfx											= null;
	public GameObject											vehicleGlowing												= null;
	public GameObject											vehicleChunk												= null;

	public bool 												canPickup													= false;

	public bool													vehicleUseAutodestroy										= false;
	/// <summary>
	/// Counted down in CheckAutodestroy only while vehicleUseAutodestroy is set; the default of -1
	/// makes the vehicle go on its first physics step.
	/// </summary>
	public float 												vehicleAutoDestroyTimer										= -1f;

	public bool													farmPickup													= true;
	public float												vehicleFarmCoef												= 0.5f;
	public float												vehicleFarmChunkChance										= 0.5f;


	private bool												isBattleState												= false;
	private bool												isKilled													= false;
	public bool													searchTarget												= false;

	/// <summary>
	/// Minimum dot product between forward and the direction to an enemy; 0.998 is a cone of about
	/// 3.6 degrees on each side of forward.
	/// </summary>
	public float												vehicleTargetArrayCone										= 0.998f;
	public bool													fakeDestroy													= false;
	/// <summary>
	/// Set once this boss has paired with the player so UpdateBoss does not start the fight again;
	/// EndBossFight clears it.
	/// </summary>
	private bool 												bossChecked													= false;


	public bool													isBoss														= false;
	public bool													BossSetGlobalWin											= false;
	private bool												nowBossFight												= false;
	public bool													ProjectedMe													= false;

	public float												bossFightDistance											= 40f;

	public bool													skipAnomaly													= false;
	public bool													enableControl												= true;
	public string												Name;

	/// <summary>
	/// Seconds the collider stays off after spawn, counted down by OnCollisionUpdate.
	/// </summary>
	public float												vehicleBlockCollisionTimer									= 0f;

	public GameObject											UIReciver													= null;

	public Vehicle												targetVehicle												= null;
	public Vehicle												bossFightWith												= null;

	private float												localRotationZ												= 0f;
	public AudioClip											EngineSound													= null;
	private AudioSource											engineSound													= null;

	private float												engineSoundPitch											= 1f;


	/// <summary>
	/// Caches sibling components, then overwrites the ship and weapon prefab references with
	/// spawned child instances, so after Start those fields hold scene objects.
	/// </summary>
	void Start () {

		player													= GetComponent<Player>();
		fire													= GetComponent<FireableObject>();

		CreateShip();
		Vehicle_CreateWeapons();

		OnCollisionInit();

		if (vehicleRespawnSfx != null) {

			Instantiate(vehicleRespawnSfx, transform.position, transform.rotation);
		}

		if (ProjectedMe) {

			SpawnSystem.instance.OtherList.Add(gameObject);
		}

	}

	/// <summary>
	/// Runs on both sides of the pairing from the boss's UpdateBoss. Only the player's vehicle
	/// moves: it is placed on the boss, turned by a random pitch within 20 and yaw within 360
	/// degrees, then pushed out along its new forward, so with a distance of 40 it starts 40 units
	/// from the boss. All rotation is frozen because FixedUpdate steers it with LookAt instead.
	/// </summary>
	public void InitialBossFight(Vehicle boss) {

		Debug.Log("Initial fight");

		bossFightWith											= boss;

		nowBossFight											= true;

		if (GetPlayer().isPlayer) {

			transform.position									= boss.transform.position;
			transform.rotation									= boss.transform.rotation;
			transform.Rotate(new Vector3(Random.Range(-20f, 20f), Random.Range(-360f, 360f), 0));
			transform.position									+= transform.forward * boss.bossFightDistance;
			rigidbody.constraints								= RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

			UIinGameHUD.instance.BossFightPanelActive(true);
			CameraControl.instance._threeView = true;

			if (EngineSound != null) {

				// The returned source is kept so FixedUpdate can vary its pitch and EndBossFight
				// can destroy it.
				engineSound 										= BB_AudioSys.instance.Play(EngineSound, Camera.main.transform, 1f, 1f, true, true);
			}

			if (ship != null) {

				ship.ShowEngines(true);
			}
		}

		if (vehicleGlowing != null) {

			vehicleGlowing.SetActive(false);
		}

	}

	/// <summary>
	/// Undoes InitialBossFight. The player goes back to the world origin with Y position and X and
	/// Z rotation frozen, so it moves on a plane and only yaws; clearing bossChecked lets a boss
	/// pair again if UpdateBoss runs later.
	/// </summary>
	public void EndBossFight() {

		bossChecked												= false;

		nowBossFight											= false;

		if (BossSetGlobalWin) {

			Debug.Log("this global win");

			if (BB_GameMode.instance != null) {

				BB_GameMode.instance.gameIsWinned				= true;
			}

			if (ExampleScript.norronor != null) {

				ExampleScript.norronor.UnlockSilverAward();
			}
		}

		bossFightWith											= null;

		if (GetPlayer().isPlayer) {

			rigidbody.constraints								= RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

			UIinGameHUD.instance.BrightOn();
			UIinGameHUD.instance.BossFightPanelActive(false);

			CameraControl.instance._threeView 					= false;

			transform.position									= Vector3.zero;
			transform.rotation									= Quaternion.identity;

			if (engineSound != null) {

				// Destroying the component removes only the AudioSource, not the object it sits
				// on.
				Destroy(engineSound);
			}

			if (localMesh != null) {

				localMesh.transform.localEulerAngles 			= Vector3.zero;
			}

			if (ship != null) {

				ship.ShowEngines(false);
			}
		}

		if (vehicleGlowing != null) {

			vehicleGlowing.SetActive(true);
		}

	}

	/// <summary>
	/// Invoke looks the method up by name, so renaming EndBossFight stops this call from doing
	/// anything.
	/// </summary>
	public void EndBossFightDelayed() {

		Invoke("EndBossFight", 3f);
	}

	/// <summary>
	/// Ends the fight on this vehicle at once and on the global player's vehicle three seconds
	/// later.
	/// </summary>
	public void GlobalEndBossFight() {

		Player globalPlayer 									= Global.instance.GetGlobalPlayer();

		if (globalPlayer != null) {

			globalPlayer.vehicle.EndBossFightDelayed();
		}

		EndBossFight();
	}
	
	/// <summary>
	/// Pairs only outside a cinematic and only when the player's ship lacks skipBossFight. That
	/// skip returns before bossChecked is set, so the check repeats every physics step.
	/// </summary>
	public void UpdateBoss() {

		if (!isBoss) {

			return;
		}

		bool inCinematic										= false;

		if (BB_Cinematic.instance != null) {

			inCinematic											= BB_Cinematic.instance.InCinematic();
		}

		if (!inCinematic) {

			if (!bossChecked) {

				Player globalPlayer								= Global.instance.GetGlobalPlayer();

				if (globalPlayer != null) {

					if (globalPlayer.vehicle.ship != null) {

						if (globalPlayer.vehicle.ship.skipBossFight) {

							return;
						}
					}

					globalPlayer.vehicle.InitialBossFight(this);

					InitialBossFight(globalPlayer.vehicle);

					bossChecked								= true;
				}
			}
		}

	}

	/// <summary>
	/// With control disabled, the step returns early unless a boss fight is running, which also
	/// skips target search, the collision timer and autodestroy.
	/// </summary>
	void FixedUpdate () {

		UpdateBoss();

		if (!enableControl) {

			if (!nowBossFight) {

				return;
			}
		}

		// The boss-fight branch below also runs when the game is paused, but then does nothing
		// unless a fight is on.
		if (rigidbody != null && Time.timeScale > 0f && !nowBossFight) {

			if (advancedControl) {

				rigidbody.AddForce(new Vector3(vehicleControlAcces.x * ship.vehicleAccesSpeed.x, 0, vehicleControlAcces.z * ship.vehicleAccesSpeed.z));

				Ray ray											= Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;

				if (Physics.Raycast(ray, out hit)) {

					// Turns using the aim angle from the previous hit; the yaw error is scaled so
					// 18 degrees or more gives full torque, for example 9 degrees gives 10 * 9 /
					// 180 = 0.5.
					rigidbody.AddTorque(new Vector3(0, Mathf.Clamp(10f * eulerToTarget.y / 180, -1f, 1f) * ship.vehicleAccesSpeed.y , 0));

					// Read only on a hit; when the raycast misses, the last turn and aim point are kept.
					Quaternion q									= Quaternion.LookRotation(transform.InverseTransformDirection((hit.point - transform.position).normalized), Vector3.up);

					eulerToTarget									= q.eulerAngles;
					// DeltaAngle maps 0 to 360 onto -180 to 180, so 350 becomes -10 and the torque
					// takes the short way round.
					eulerToTarget.y									= Mathf.DeltaAngle (0, eulerToTarget.y);

					mousePooint										= hit.point;
				}

				if (ship.useWeaponAIM) {

					if (vehicleWeaponList.Length > 0) {
					
						for (int i = 0; i < vehicleWeaponList.Length; i++) {

							vehicleWeaponList[i].transform.LookAt(mousePooint);
						}
					}

					if (vehicleAddtiveWeaponList.Count > 0) {
					
						foreach (Weapon w in vehicleAddtiveWeaponList) {

							w.transform.LookAt(mousePooint);
						}
					}
				}

			} else {

				rigidbody.AddRelativeForce(new Vector3(0, 0, vehicleControlAcces.z * vehicleAccesSpeed.z));
				rigidbody.AddTorque(new Vector3(0, vehicleControlAcces.x * vehicleAccesSpeed.x, 0));

			}

		}

		else {

			if (nowBossFight) {

				if (GetPlayer().isPlayer) {

					if (bossFightWith != null) {

						transform.LookAt(bossFightWith.transform);
					}

					// Both input axes use the x speed times 0.4 and act on local X and Y, so with
					// the boss held in view the craft moves across and up or down rather than
					// forward.
					rigidbody.AddRelativeForce(new Vector3(vehicleControlAcces.x * (vehicleAccesSpeed.x * 0.4f), vehicleControlAcces.z * (vehicleAccesSpeed.x * 0.4f), 0));

					if (localMesh != null) {

						// Banks the mesh toward input x times the x speed at up to 150 degrees per
						// second.
						localRotationZ						= Mathf.MoveTowardsAngle(localRotationZ, vehicleControlAcces.x * vehicleAccesSpeed.x, 150f * Time.deltaTime);

						localMesh.transform.localEulerAngles = new Vector3(0, 0, -localRotationZ);
					}

					if (engineSound != null) {

						// Pitch moves toward the summed absolute inputs at one unit per second and
						// stays within 0.5 to 1.1, so idle gives 0.5 and full diagonal input of 2
						// is held at 1.1.
						engineSoundPitch					= Mathf.Clamp( Mathf.MoveTowards(engineSoundPitch, Mathf.Abs(vehicleControlAcces.x) + Mathf.Abs(vehicleControlAcces.z), Time.deltaTime) , 0.5f, 1.1f);

						engineSound.pitch					= engineSoundPitch;
					}
				}
			}
		}

		UpdateSearch();

		OnCollisionUpdate();

		CheckAutodestroy();
	}

	/// <summary>
	/// Clears the target, then scans every Player in the scene each step; any enemy inside the cone
	/// becomes the target, and when several qualify the last one found wins, not the nearest.
	/// </summary>
	private void UpdateSearch() {

		if (searchTarget) {

			Vehicle_TargetControl_DeleteTargets();

			Player[] p = (Player[])FindObjectsOfType(typeof(Player));

			foreach (Player player_e in p) {

				if (player_e.gameObject != gameObject) {

					if (player.Player_GetTeam() != player_e.Player_GetTeam()) {

						Vector3 dirToEnemy = (player_e.transform.position - transform.position).normalized;

						offset = Vector3.Dot(transform.forward, dirToEnemy);

						if (offset > vehicleTargetArrayCone) {

							targetVehicle								= player_e.vehicle;
						}
					}
				}

			}

			Vehicle_TargetControl_RevertTarget();
		}
	}

	private void Vehicle_TargetControl_RevertTarget() {

	}

	private void Vehicle_TargetControl_DeleteTargets() {

		targetVehicle												= null;

	}

	public void Control_Movies(Vector3 Movies) {
		
		vehicleControlAcces											= Movies;
		
	}

	/// <summary>
	/// The spawned ship also becomes localMesh, the object banked during boss fights.
	/// </summary>
	private void CreateShip() {

		if (ship != null) {

			ship													= Instantiate(ship, transform.position, transform.rotation) as Ship;
			ship.transform.parent									= transform;
			localMesh												= ship.gameObject;
		}

	}

	/// <summary>
	/// Copies the new ship's rigidbody tuning and, when changeHP is set, its maximum health;
	/// otherwise only the health-changed notice fires. Extra weapons from the old ship are
	/// destroyed, the new ship's set is spawned and registered, then every weapon's aim is reset.
	/// </summary>
	public void SwapShip(Ship s, bool changeHP = true) {

		if (s != null) {

			Destroy(ship.gameObject);

			ship													= Instantiate(s, transform.position, transform.rotation) as Ship;
			ship.transform.parent									= transform;

			rigidbody.mass											= ship.RigidbodyMass;
			rigidbody.drag											= ship.RigidbodyLinearDrag;
			rigidbody.angularDrag									= ship.RigidbodyAngulaDrag;

			localMesh												= ship.gameObject;

			FireableObject fo										= GetComponent<FireableObject>();

			if (fo != null) {

				if (changeHP) {

					fo.healthMax									= ship.healthMax;
					fo.SetMaxHealth();

				}
				else {

					fo.OnHealthChanged();
				}

			}


			if (vehicleAddtiveWeaponList.Count > 0) {

				foreach (Weapon w in vehicleAddtiveWeaponList) {

					Destroy(w.gameObject);
				}

				vehicleAddtiveWeaponList.Clear();
			}

			if (ship.AddtiveWeapons.Length > 0) {

				for (int i = 0; i < ship.AddtiveWeapons.Length; i++) {

					Weapon weapon									= Instantiate(ship.AddtiveWeapons[i], transform.position, transform.rotation) as Weapon;
					weapon.transform.parent							= transform;

					weapon.GetComponent<Weapon>().Weapon_SetProps(this);

					vehicleAddtiveWeaponList.Add(weapon);
				}
			}

			Vehicle_ResetAllWeaponRotations();

		}

	}

	/// <summary>
	/// Undoes LookAt aiming from advanced control so weapons point along the vehicle again.
	/// </summary>
	private void Vehicle_ResetAllWeaponRotations() {

		if (vehicleWeaponList.Length > 0) {
			
			foreach (Weapon w in vehicleWeaponList) {
				
				w.transform.localRotation							= Quaternion.identity;
			}
		}

		if (vehicleAddtiveWeaponList.Count > 0) {
			
			foreach (Weapon w in vehicleAddtiveWeaponList) {
				
				w.transform.localRotation							= Quaternion.identity;
			}
		}
	}

	/// <summary>
	/// Each slot's prefab is replaced by its spawned child; slot indexes are what
	/// Control_FireCustom, SwapWeapon and GetMissilesAmmo rely on.
	/// </summary>
	private void Vehicle_CreateWeapons() {

		if (vehicleWeaponList.Length > 0) {
		
			for (int i = 0; i < vehicleWeaponList.Length; i++) {

				vehicleWeaponList[i]								= Instantiate(vehicleWeaponList[i], transform.position, transform.rotation) as Weapon;
				vehicleWeaponList[i].transform.parent				= transform;
				vehicleWeaponList[i].GetComponent<Weapon>().Weapon_SetProps(this);

			}

		}
	}

	/// <summary>
	/// Slot 0 follows fire1 and slot 1 follows fire2, slots above 1 are untouched, and extra
	/// weapons follow fire1. canShoot gates every weapon, yet isBattleState takes fire1 as given.
	/// </summary>
	public void Control_FireCustom(bool fire1, bool fire2) {

		if (enableControl && Time.timeScale > 0f) {

			if (vehicleWeaponList.Length > 0) {

				vehicleWeaponList[0].SetFire(fire1 && canShoot);

				if (vehicleWeaponList.Length > 1) {

					vehicleWeaponList[1].SetFire(fire2 && canShoot);
				}
			}

			if (vehicleAddtiveWeaponList.Count > 0) {
				
				foreach (Weapon w in vehicleAddtiveWeaponList) {

					w.SetFire(fire1 && canShoot);
				}
			}
			
			isBattleState												= fire1;

		}

	}

	/// <summary>
	/// Unlike Control_FireCustom, drives every slot with one flag and checks neither enableControl
	/// nor the time scale.
	/// </summary>
	public void Control_Fire(bool fire) {

		if (vehicleWeaponList.Length > 0) {
			
			for (int i = 0; i < vehicleWeaponList.Length; i++) {

				vehicleWeaponList[i].SetFire(fire && canShoot);

			}

		}

		if (vehicleAddtiveWeaponList.Count > 0) {

			foreach (Weapon w in vehicleAddtiveWeaponList) {
				
				w.SetFire(fire && canShoot);
				
			}

			Debug.Log("Add Weapons");

		}

		isBattleState													= fire;
		
	}

	public void Control_WeaponReload() {
		
		if (vehicleWeaponList.Length > 0) {
			
			for (int i = 0; i < vehicleWeaponList.Length; i++) {
				
				vehicleWeaponList[i].ReloadWeapon();				
			}
			
		}
		
	}

	/// <summary>
	/// The new weapon's GetSlot picks the array index, so its defaultSlot must lie within
	/// vehicleWeaponList; the old instance goes before the slot is refilled.
	/// </summary>
	public void SwapWeapon(Weapon weapon) {

		vehicleWeaponList[weapon.GetSlot()].DestroyWeapon();

		vehicleWeaponList[weapon.GetSlot()]								= Instantiate(weapon, transform.position, transform.rotation) as Weapon;
		vehicleWeaponList[weapon.GetSlot()].transform.parent				= transform;
		vehicleWeaponList[weapon.GetSlot()].GetComponent<Weapon>().Weapon_SetProps(this);

	}
	
	
	/// <summary>
	/// Slot 1 is the weapon that fire2 drives in Control_FireCustom.
	/// </summary>
	public int GetMissilesAmmo() {
		
		return vehicleWeaponList[1].GetAmmoCount();
	}

	/// <summary>
	/// Weapons call this after reloads, regeneration and shots; SendMessage reaches the UI object
	/// by method name.
	/// </summary>
	public void OnAmmoChange() {

		if (UIReciver != null) {

			UIReciver.SendMessage("OnAmmoChange");

		}
	}

	/// <summary>
	/// True only for forward thrust; zero or reverse input gives false.
	/// </summary>
	public bool Control_IsMovie()
	{
		if(vehicleControlAcces.z > 0)
			return true;
		else
			return false;
	}
	
	public bool IsBattleState() {
		
		return isBattleState;
		
	}
	
	/// <summary>
	/// isKilled stops repeat calls when fakeDestroy leaves the object alive.
	/// </summary>
	public void CheckAutodestroy() {
		
		if (vehicleUseAutodestroy && !isKilled) {

			vehicleAutoDestroyTimer -= Time.deltaTime;

			if (vehicleAutoDestroyTimer < 0f) {

				AppearOrKill();

			}
			
		}
		
	}
	
	/// <summary>
	/// OnCollisionUpdate turns the collider back on once the timer reaches zero.
	/// </summary>
	private void OnCollisionInit() {
		
		if (vehicleBlockCollisionTimer > 0) {
			
			collider.enabled									= false;
			
		}
		
	}
	
	private void OnCollisionUpdate() {
		
		if (vehicleBlockCollisionTimer > 0) {
			
			vehicleBlockCollisionTimer							-= Time.deltaTime;
			
			if (vehicleBlockCollisionTimer <= 0) {

				collider.enabled								= true;
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Both pickup tags are handled the same way, and only when canPickup is set.
	/// </summary>
	void OnTriggerEnter(Collider collision) {

		switch (collision.gameObject.tag) {

		case "PickUp":{

				if (canPickup){

					Pickups_Base pickup = collision.gameObject.GetComponent<Pickups_Base>();
					pickup.PickUp(this);
				}
		break; }

		case "FastPickUp":{

			if (canPickup){
				
				Pickups_Base pickup = collision.gameObject.GetComponent<Pickups_Base>();
				pickup.PickUp(this);
			}
			break; }

		}

	}

	/// <summary>
	/// Contacts with trigger colliders are ignored. A collisionDestroy vehicle damages what it hit
	/// and then dies or vanishes, and isKilled keeps that to one time.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		
		if (!collision.gameObject.collider.isTrigger) {

			if (collisionDestroy && !isKilled) {

				FireableObject o									= collision.gameObject.GetComponent<FireableObject>();
				
				if (o != null) {
					
					o.Damage(collisionDamage);
					
				}
				
				AppearOrKill();
			}
			
			if (collisionLogic != null && collision.gameObject.tag == "Player") {

				collisionLogic.SetActivated(true);
			}

			if (collision.gameObject.tag == "LevelCollider") {

				// The force equals the offset to the world origin, so a vehicle 30 units out is
				// pushed back with a force of 30.
				Vector3 vectorOrigin 								= Vector3.zero - transform.position;
				
				rigidbody.AddForce(1f * vectorOrigin);
				
			}
			
		}
		
	}

	/// <summary>
	/// A vehicle seen by a camera gets the full Kill with effects and spawns; one off screen just
	/// vanishes through Appear.
	/// </summary>
	public void AppearOrKill() {

		if (renderer.isVisible) {

			Kill();

		} else {

			Appear();
		}

	}
	
	public void Appear() {

		if (nowBossFight) {

			GlobalEndBossFight();
		}

		isKilled											= true;
		
		if (player != null && player.isPlayer) {

			SpawnSystem.instance.LosGame();
				
		}

		if (fakeDestroy) {

			foreach (Transform r in transform) {

				r.renderer.enabled							= false;
			}

		} else {
		
			SpawnSystem.instance.RemoveMeFromObjectList(gameObject);

			Destroy(gameObject);

		}
		
	}

	/// <summary>
	/// The boss fight ends and damageIfDeath is hit before isKilled is set; effects, spawns and
	/// pickups follow, and the loss report and removal come last.
	/// </summary>
	public void Kill() {

		if (nowBossFight) {

			GlobalEndBossFight();
		}

		if (damageIfDeath != null) {

			damageIfDeath.Damage(damageIfDeathCount);
		}

		isKilled											= true;
		
		if (vehicleExplosionSfx != null) {
			
			Instantiate(vehicleExplosionSfx, transform.position, transform.rotation);
			
		}

		if (vehicleChunk != null) {

			GameObject c1									= Instantiate(vehicleChunk, transform.position, transform.rotation) as GameObject;
			Chunk chunk1									= c1.GetComponent<Chunk>();

			if (chunk1 != null && fire != null) {

				// Pushes the debris along the direction of the last damage taken.
				chunk1.AddImpact(fire.GetLastDmgVector(), 2.5f);

			}

		}

		if (collisionSpawn) {

			// One random start angle shared by all spawns; spawn i turns by 360 / (i + 1) plus
			// this offset with integer division, so the first three get offset + 360, + 180 and +
			// 120 degrees.
			int offset											= Random.Range(-180, 180);

			// The count is drawn once and Random.Range on ints excludes the maximum, so at most
			// collisionSpawnCount - 1 objects appear.
			for (int i = 0, count = Random.Range(1, collisionSpawnCount); i < count; i++) {

				int id											= Random.Range(0, vehicleCollisionSpawnObjects.Length);

				GameObject CollisionSpawn						= Instantiate(vehicleCollisionSpawnObjects[id], transform.position, transform.rotation) as GameObject;

				CollisionSpawn.transform.Rotate(0, (360 / (i + 1)) + offset, 0);
				CollisionSpawn.transform.position				+= CollisionSpawn.transform.forward * collisionSpawnForward;

				SpawnSystem.instance.AddToTargetList(CollisionSpawn);

			}

		}


		PickUpFarm();

		if (player != null && player.isPlayer) {

			SpawnSystem.instance.LosGame();
				
		}

		if (fakeDestroy) {
			
			foreach (Transform r in transform) {
				
				r.renderer.enabled							= false;
			}
			
		} else {
			
			SpawnSystem.instance.RemoveMeFromObjectList(gameObject);
			
			Destroy(gameObject);
			
		}
		
	}

	public void PickUpFarm() {

		if (farmPickup) {

			Global.instance.SpawnRandomPickup(transform, vehicleFarmCoef);
		}

	}

	public Player GetPlayer() {
		
		return player;
	}
	
	public void SetCanShoot(bool canshoot = true) {
		
		canShoot										= canshoot;
	}
	
	public void SetTarget(Vehicle v) {
		
		targetVehicle									= v;
	}
	
	public Vehicle GetTarget() {
		
		return targetVehicle;
		
	}
	
	public string GetName() {
		
		return Name;
		
	}

	public void SetEnableControl(bool isTry = true) {

		enableControl								= isTry;

	}

	/// <summary>
	/// Dot product from UpdateSearch, kept as a field only between uses.
	/// </summary>
	private float 									offset;
	/// <summary>
	/// Local-space angles toward the last mouse raycast hit, kept between steps for the turning
	/// torque.
	/// </summary>
	private Vector3									eulerToTarget;
	public Vector3									mousePooint;

	public FireableObject GetFireable() {

		return fire;
	}
}
