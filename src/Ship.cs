using UnityEngine;

/// <summary>
/// A ship model: its speeds, rigidbody values, health, additive weapons and engine effects, taken
/// over by Vehicle when the ship is swapped in.
/// </summary>
public class Ship : MonoBehaviour {
	public Vector3 vehicleAccesSpeed = new Vector3(1, 1, 1);
	public bool useWeaponAIM = true;
	public bool skipBossFight = false;
	public float RigidbodyMass = 1f;
	public float RigidbodyLinearDrag = 1f;
	public float RigidbodyAngulaDrag = 1f;
	public int healthMax = 100;
	public Weapon[] AddtiveWeapons = new Weapon[0];
	public GameObject[] Engines = new GameObject[0];

	public void ShowEngines(bool show) {
		foreach (GameObject e in Engines)
			e.SetActive(show);
	}
}
