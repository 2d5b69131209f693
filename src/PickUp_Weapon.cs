/*
 * A pickup that swaps the configured weapon onto the collector and then reloads it.
 */
using UnityEngine;

public class PickUp_Weapon : Pickups_Base
{
    public PickUp_Weapon() { }
    //mod weapons
	public Weapon weapon;
    
    public override void PickUpEffect(Vehicle v)
    {
		base.PickUpEffect(v);
		v.SwapWeapon(weapon);
		v.Control_WeaponReload();
	}
}
