using UnityEngine;

/// <summary>
/// A shot: flies forward for its life, turning toward its target when it has a turn speed
/// (missiles), and damages the first vehicle of another team it hits.
/// </summary>
public class Projectile : MonoBehaviour {
	public float speed = 60f;
	public float turnSpeed = 0f;
	public float lifeTime = 2f;
	public int damage = 10;
	public GameObject hitSfx;
	private Vehicle owner;
	private GameObject ownerObject;
	private int ownerTeam = -1;
	private bool ownerIsPlayer;
	private GameObject target;

	public void Projectile_SetProps(Vehicle v) {
		owner = v;
		ownerObject = v.gameObject;
		Player p = v.GetComponent<Player>();
		if (p != null) {
			ownerTeam = p.Player_GetTeam();
			ownerIsPlayer = p.isPlayer;
		}
	}

	/// <summary>
	/// Only a shot that can turn follows its target; a missile aimed at the player sounds the alert.
	/// </summary>
	public void SetProjectileTarget(GameObject t) {
		if (turnSpeed <= 0f) {
			return;
		}
		target = t;
		Player p = t.GetComponent<Player>();
		if (p != null && p.isPlayer) {
			BB_AudioSys.instance.Voice(BB_AudioSys.instance.BB_VOICE_MISSILEALERT);
		}
	}

	void Update () {
		if (target != null) {
			Quaternion look = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, look, turnSpeed * Time.deltaTime);
		}
		transform.position += transform.forward * speed * Time.deltaTime;
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0f) {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider other) {
		FireableObject fire = other.GetComponent<FireableObject>();
		if (fire == null || other.gameObject == ownerObject) {
			return;
		}
		Player p = other.GetComponent<Player>();
		if (p != null && p.Player_GetTeam() == ownerTeam) {
			return;
		}
		fire.SetLastDmgVector(transform.position);
		bool killed = fire.Damage(damage);
		if (p != null && p.isPlayer) {
			BB_AudioSys.instance.Voice(BB_AudioSys.instance.BB_VOICE_PLAYERDAMAGE);
		}
		if (killed && owner != null) {
			// Credits the kill as PickUp_Explosion does.
			PropScoring en = fire.GetComponent<PropScoring>();
			PropScoring me = owner.GetComponent<PropScoring>();
			if (en != null && me != null) {
				me.ProcessAwarding(en.GetScoresFromMe(), en.GetEXPFromMe(), en.GetBossFromMe(), 1, 0, false);
			}
			if (ownerIsPlayer) {
				BB_AudioSys.instance.Voice(BB_AudioSys.instance.BB_VOICE_ENEMYDEATH);
			}
		}
		if (hitSfx != null) {
			Instantiate(hitSfx, transform.position, transform.rotation);
		}
		Destroy(gameObject);
	}
}
