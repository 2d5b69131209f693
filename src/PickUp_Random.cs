/*
 * A pickup that drops another farm item at the collector's position through Global.FarmItem and
 * skips the base effect.
 */
using UnityEngine;

public class PickUp_Random : Pickups_Base
{
    public PickUp_Random() { }
    public override void PickUpEffect(Vehicle v){
			Global.instance.FarmItem (v.transform);
	}
}
