/*
 * A pickup that runs the base effect and then reloads the collecting vehicle's weapons.
 */
using UnityEngine;

public class PickUp_Ammo : Pickups_Base
{
	public PickUp_Ammo (){}
	//mod weapons

	
	public override void PickUpEffect(Vehicle v){
		base.PickUpEffect(v);
		v.Control_WeaponReload();
		Debug.Log("Ammo Reload!");
	}
}
