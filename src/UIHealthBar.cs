using UnityEngine;

/// <summary>
/// The HUD's second health bar: val (0..1) is shown as the width of its bar.
/// </summary>
public class UIHealthBar : MonoBehaviour {
	public Transform bar;
	public float val = 1f;

	void Update () {
		if (bar != null)
			bar.localScale = new Vector3(Mathf.Clamp01(val), 1f, 1f);
	}
}
