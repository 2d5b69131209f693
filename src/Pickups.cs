/*
 * A health pickup that refills the collector's health to maximum. While highlighted, it marks
 * itself on the HUD once the player's health fraction drops below minimumHPHighlight.
 */
using UnityEngine;

public class Pickups : Pickups_Base
{
	public float minimumHPHighlight = 0.3f;
    public Pickups() { }
	
    public override void PickUpEffect(Vehicle v)
    {
		base.PickUpEffect(v);
		FireableObject f = v.GetComponent<FireableObject>();
		if(f != null)
			f.SetMaxHealth();
	}
	public override void AddtionDrawn(){
		base.AddtionDrawn();
		if(highlight && Global.instance.GetGlobalPlayer().vehicle.GetFireable().GetHealthProcent() < minimumHPHighlight)
			UIinGameHUD.instance.DrawSingleTarget(gameObject);
	}
}
