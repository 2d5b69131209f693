using UnityEngine;

/// <summary>
/// The main camera: follows the global player from above, or from behind during a boss fight
/// (_threeView), and leaves the camera to the intro animation while _cinimatic is set.
/// </summary>
public class CameraControl : MonoBehaviour {
	public static CameraControl instance;
	public bool _cinimatic;
	public bool _threeView;
	public Vector3 topOffset = new Vector3(0, 60, -25);
	public Vector3 backOffset = new Vector3(0, 3, -12);

	void Awake () {
		instance = this;
	}

	void LateUpdate () {
		if (_cinimatic || Global.instance == null)
			return;
		Player player = Global.instance.GetGlobalPlayer();
		if (player == null)
			return;
		Transform target = player.transform;
		if (_threeView) {
			transform.position = target.position + target.rotation * backOffset;
			transform.rotation = target.rotation;
		} else {
			transform.position = target.position + topOffset;
			transform.LookAt(target);
		}
	}
}
