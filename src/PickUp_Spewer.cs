/*
 * A pickup that fires spewerCount projectiles owned by the collector in an even ring around the
 * pickup, each pushed spewerForward units out along its own facing.
 */
using UnityEngine;

public class PickUp_Spewer : Pickups_Base
{
    public PickUp_Spewer() { }
    //mod weapons
	public GameObject Projectile;
	public int spewerCount = 10;
	public int spewerForward = 3;
			
    public override void PickUpEffect(Vehicle v)
    {
		base.PickUpEffect(v);
		if(spewerCount > 0){
			for(int i =0;i < spewerCount; i++){
				GameObject proj = Instantiate(this.Projectile, transform.position, transform.rotation) as GameObject;
				proj.GetComponent<Projectile>().Projectile_SetProps(v);
				// The step uses integer division. With 10 projectiles it is 36°, and i+1 runs the
				// angles from 36° to 360°. With 7 it is 51°, so the ring spans 357°.
				proj.transform.Rotate(new Vector3(0, (360 / spewerCount * (i+1)), 0));
				proj.transform.position += proj.transform.forward * spewerForward;
			}
		}
	}
}
