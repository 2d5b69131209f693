/*
 * A pickup that spawns an explosion effect and damages every other object with health within
 * ExplosionDistance of the pickup. Collectors on the same team are skipped, and kills are credited
 * to the collector's scoring.
 */
using UnityEngine;

public class PickUp_Explosion : Pickups_Base
{
    public PickUp_Explosion() { }
	public GameObject ExplodeSfx;
	public int ExplosionDistance = 50;
	public int ExplosionDamage = 250;
			
    public override void PickUpEffect(Vehicle v)
    {
		base.PickUpEffect(v);
		Instantiate (ExplodeSfx, transform.position, transform.rotation);
		Object[] allObjects = FindObjectsOfType(typeof(GameObject));
		foreach(GameObject obj in allObjects){
			FireableObject enemy = obj.GetComponent<FireableObject>();
			if(enemy != null){//if target is enemy
				if(obj != v.gameObject ){
					Player targetPlayer = obj.GetComponent<Player>();
					if(targetPlayer != null){
					 // When the target has a Player, the collector must have one too for the team
					 // comparison.
					 if(targetPlayer.Player_GetTeam() == v.GetComponent<Player>().Player_GetTeam()) continue;//check team
					}
					// The distance is truncated to int, so 50.9 counts as 50 and falls inside a
					// range of 50.
					int dist = (int)Vector3.Distance(obj.transform.position, gameObject.transform.position);
					if( dist <= ExplosionDistance ){
						// Damage returns true only on the killing hit, so each kill awards its
						// score and experience once.
						if( enemy.Damage(this.ExplosionDamage) ){	//damage success on distance
							//Kill
							PropScoring en = enemy.GetComponent<PropScoring>();
							PropScoring me = v.GetComponent<PropScoring>();
							if(en != null && me != null){
								me.ProcessAwarding(en.GetScoresFromMe(), en.GetEXPFromMe(), en.GetBossFromMe(), 1, 0, false );
							}
						}
					}
				}	
			}
		}
	}
}
