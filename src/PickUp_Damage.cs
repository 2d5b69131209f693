/*
 * A pickup that damages its own collector by damage points and skips the base effect.
 */
using UnityEngine;

public class PickUp_Damage : Pickups_Base
{
	public PickUp_Damage (){}
	public int damage = 100;
	
	
	public override void PickUpEffect(Vehicle v){
		v.GetComponent<FireableObject>().Damage(damage);
	}
}
