using UnityEngine;

/// <summary>
/// Added by name by PickUp_TimeSlow: holds the vehicle still, without control or fire, for
/// freezeTime seconds, then gives control back and removes itself.
/// </summary>
public class Buff_Freeze : MonoBehaviour {
	public float freezeTime = 5f;
	private Vehicle vehicle;
	private Player player;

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
		if (player != null) {
			player._enableControl = true;
		}
		if (vehicle != null) {
			vehicle.SetEnableControl(true);
		}
		Destroy(this);
	}
}
