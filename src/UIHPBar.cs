/*
 * Links a boss to the HUD boss health bar: Start shows the bar under the vehicle's name,
 * OnHealthChanged pushes the health fraction, and OnDestroy hides the bar.
 */
using UnityEngine;

public class UIHPBar : MonoBehaviour {

	public Vehicle			vehicle;
	public FireableObject	fire;

	public float			delayEnable = 1;

	// Use this for initialization
	void Start () {

		UIinGameHUD.instance.EnableBossHPBar(vehicle.GetName(), true);
	}

	public void OnHealthChanged () {

		UIinGameHUD.instance.ChangeBossHP(fire.GetHealthProcent());
	}

	void OnDestroy () {
		UIinGameHUD.instance.EnableBossHPBar(vehicle.GetName(), false);
	}
}
