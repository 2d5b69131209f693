using UnityEngine;

/// <summary>
/// The pilot of a vehicle: the player's keys, or an enemy's chase and fire at the global player.
/// Enemies are team 0.
/// </summary>
public class Player : MonoBehaviour {
	public bool isPlayer = false;
	public bool _enableControl = true;
	public int team = 0;
	public Vehicle vehicle;
	public float aimTurnAngle = 30f;
	private bool dead = false;

	void Awake () {
		vehicle = GetComponent<Vehicle>();
	}

	void Start () {
		// Registered here, after every Awake of the level, so Global.Start finds the player.
		if (isPlayer) {
			Global.instance.SetGlobalPlayer(this);
		}
	}

	void Update () {
		if (!_enableControl) {
			return;
		}
		if (isPlayer) {
			float x = Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
			float z = Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
			vehicle.Control_Movies(new Vector3(x, 0, z));
			vehicle.Control_FireCustom(Input.GetKey(KeyCode.Mouse0), Input.GetKey(KeyCode.Mouse1));
		} else {
			UpdateEnemy();
		}
	}

	float Axis(KeyCode key, KeyCode arrow) {
		return (Input.GetKey(key) || Input.GetKey(arrow)) ? 1f : 0f;
	}

	/// <summary>
	/// Turns toward the global player while flying forward, and fires while it is ahead within
	/// the vehicle's cone.
	/// </summary>
	void UpdateEnemy() {
		Player target = Global.instance.GetGlobalPlayer();
		if (target == null || !vehicle.enableControl) {
			vehicle.Control_Movies(Vector3.zero);
			vehicle.Control_Fire(false);
			return;
		}
		Vector3 toTarget = target.transform.position - transform.position;
		Vector3 local = transform.InverseTransformDirection(toTarget);
		float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
		vehicle.Control_Movies(new Vector3(Mathf.Clamp(angle / aimTurnAngle, -1f, 1f), 0, 1));
		vehicle.SetTarget(target.vehicle);
		vehicle.Control_Fire(Vector3.Dot(transform.forward, toTarget.normalized) > vehicle.vehicleTargetArrayCone);
	}

	public int Player_GetTeam() {
		return team;
	}

	public void SetEnableControl(bool isTrue) {
		if (!isTrue) {
			vehicle.Control_Movies(Vector3.zero);
			vehicle.Control_FireCustom(false, false);
		}
		_enableControl = isTrue;
		vehicle.SetEnableControl(isTrue);
	}

	/// <summary>
	/// Sent by FireableObject when health falls below zero. For the player: the round's figures go
	/// to Global for the dead scoreboard, the loss panel opens and the death voice is queued.
	/// </summary>
	public void Kill() {
		if (!isPlayer || dead) {
			return;
		}
		dead = true;
		PropScoring p = GetComponent<PropScoring>();
		Global.instance.ReleaseRound(p.GetScores(), p.GetOnLevelScores(), p.GetKillsOnLevel(), p.GetPowersOnLevel());
		UIinGameHUD.instance.EndGameFail();
		BB_AudioSys.instance.Voice(BB_AudioSys.instance.BB_VOICE_PLAYERDEATH, true);
	}
}
