using UnityEngine;

/// <summary>
/// Added by name by PickUp_TimeSlow: holds the vehicle still, without control or fire, for
/// freezeTime seconds, then removes itself. Control comes back when the last freeze on it ends.
/// </summary>
public class Buff_Freeze : MonoBehaviour {
	public float freezeTime = 5f;
	private Vehicle vehicle;
	private Player player;
	private bool frozen = true;

	void Start () {
		vehicle = GetComponent<Vehicle>();
		player = GetComponent<Player>();
		if (player != null) {
			player._enableControl = false;
		}
		if (vehicle != null) {
			vehicle.Control_Fire(false);
			vehicle.Control_Movies(Vector3.zero);
			vehicle.SetEnableControl(false);
		}
		if (rigidbody != null) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		Invoke("Unfreeze", freezeTime);
	}

	void FixedUpdate () {
		if (rigidbody != null) {
			rigidbody.velocity = Vector3.zero;
		}
	}

	void Unfreeze () {
		frozen = false;
		Destroy(this);
		foreach (Buff_Freeze other in GetComponents<Buff_Freeze>()) {
			if (other.frozen) {
				return;
			}
		}
		if (player != null) {
			player._enableControl = true;
		}
		if (vehicle != null) {
			vehicle.SetEnableControl(true);
		}
	}
}
