/*
 * A pickup that spawns an effect and adds the component named in Effect to every object with
 * health within EffectDistance. The collector and its teammates are skipped.
 */
using UnityEngine;

public class PickUp_TimeSlow : Pickups_Base
{
    public PickUp_TimeSlow() { }
	public GameObject EffectSfx;
	public int EffectDistance = 100;
	public string Effect = "Buff_Freeze";
			
    public override void PickUpEffect(Vehicle v)
    {
		base.PickUpEffect(v);
		Instantiate (EffectSfx, transform.position, transform.rotation);
		Object[] allObjects = FindObjectsOfType(typeof(GameObject));
		foreach(GameObject obj in allObjects){
			FireableObject enemy = obj.GetComponent<FireableObject>();
			if(enemy != null){//if target is enemy
				if(obj != v.gameObject ){
					Player targetPlayer = obj.GetComponent<Player>();
					if(targetPlayer != null){
						// Teammates are skipped only when both sides have a Player component.
						if(targetPlayer.Player_GetTeam() == v.GetComponent<Player>().Player_GetTeam()) continue;//check team
					}
					// Truncated to int as in the explosion pickup, so 100.7 still counts as inside
					// 100.
					int dist = (int)Vector3.Distance(obj.transform.position, gameObject.transform.position);
					if( dist <= EffectDistance ){
						// The component is added by type name. A target in range of several
						// pickups gets another instance each time.
						obj.AddComponent(Effect);
					}
				}	
			}
		}
	}
}
