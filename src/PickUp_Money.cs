/*
 * A pickup that credits moneyCount through ProcessAwarding when the collector has a PropScoring
 * component.
 */
using UnityEngine;

public class PickUp_Money : Pickups_Base
{
    public PickUp_Money() { }
	public int moneyCount = 100;
			
    public override void PickUpEffect(Vehicle v)
    {
		base.PickUpEffect(v);
		PropScoring p = (PropScoring)v.GetComponent("PropScoring");
		if(p != null){
			p.ProcessAwarding(moneyCount, 0, 0, 0, 0, true);
		}
	}
}
