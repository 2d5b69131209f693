/*
 * Holds an object's health, applies incoming damage and tells listeners when health changes. In
 * the campaign, Start scales healthMax by the difficulty tables, then SetMaxHealth fills health
 * and resets the killed flag. Each Damage call lowers health and calls OnHealthChanged. That
 * method recomputes the 0..1 fraction, sends "Kill" to this object once health is below zero, and
 * forwards the fraction to the boss HUD or to EventReciver. UpgradeHpMax and SetMaxHealth both
 * refill health fully.
 */
using UnityEngine;

public class FireableObject : MonoBehaviour {
	public int healthMax = 100;
	public int health;
	public float health_procent;
	public bool bossReciver;//if true player at GUI show boss text
	public bool unverable;
	public float damageFactor = 1f;
	public Vector3 LastDmgPos = Vector3.zero;
	public GameObject EventReciver;
	/// <summary>
	/// Set by the first Damage call that pushes health below zero. Until SetMaxHealth clears it,
	/// later Damage calls do nothing and return false.
	/// </summary>
	bool killed = false;

	/// <summary>
	/// Difficulty scaling applies only in the campaign: the player uses the player HP table, team 0
	/// non-players use the enemy table; others keep the inspector value.
	/// </summary>
	void Start () {
		if(BB_GameMode.instance != null){
		    if(BB_GameMode.instance.GetGameMode() == BB_GameModeList.Campaign){
				Player p = GetComponent<Player>();
				if (p != null){
					if(p.isPlayer){
						switch(BB_GameMode.instance.GetDifficluMode()){
						// The scaled value is truncated to int, for example 100 * 1.5 = 150, or 75
						// * 0.9 = 67.5, which becomes 67.
						case BB_GameMode.modes.hell: healthMax = (int)(healthMax * BB_GameMode.instance.DiffHellPlayerHP);break;
						case BB_GameMode.modes.hard: healthMax = (int)(healthMax * BB_GameMode.instance.DiffHardPlayerHP);break;
						case BB_GameMode.modes.normal: healthMax = (int)(healthMax * BB_GameMode.instance.DiffNormalPlayerHP);break;
						case BB_GameMode.modes.easy: healthMax = (int)(healthMax * BB_GameMode.instance.DiffEasyPlayerHP);break;
						}
					}else if(p.Player_GetTeam() == 0){
						switch(BB_GameMode.instance.GetDifficluMode()){
						case BB_GameMode.modes.hell: healthMax = (int)(healthMax * BB_GameMode.instance.DiffHellHPMultyply);break;
						case BB_GameMode.modes.hard: healthMax = (int)(healthMax * BB_GameMode.instance.DiffHardHPMultyply);break;
						case BB_GameMode.modes.normal: healthMax = (int)(healthMax * BB_GameMode.instance.DiffNormalHPMultyply);break;
						case BB_GameMode.modes.easy: healthMax = (int)(healthMax * BB_GameMode.instance.DiffEasyHPMultyply);break;
						}
					}
				}
			}
		}
		
		SetMaxHealth();
	}
	void Update () {
		
	}

	/************Public*******************/
	public bool Damage(int hp) {
		if (!killed){
			if(!unverable){
				// The factor result is truncated, so 15 * 0.5 removes 7. When unverable is set,
				// health is unchanged but listeners are still notified.
				health -= (int)(hp * damageFactor);
			}
			// The "Kill" message goes out from inside OnHealthChanged before killed is set on the
			// next line.
			OnHealthChanged ();
			if (health < 0) {
				killed = true;
				return true;
			}
			return false;
		}
		return false;
	}
	public void SetMaxHealth() {
		health = healthMax;
		killed = false;
		OnHealthChanged ();
	}
	public void OnHealthChanged() {
		// Fraction of max health, for example 40 / 100 = 0.4. It goes negative once health is
		// below zero.
		health_procent = (1.0f/ healthMax) * health;
		
		if(health < 0){
			SendMessage("Kill");
		}
		
		// Boss objects report only to the HUD boss bar, and EventReciver is skipped for them.
		if(bossReciver){
			UIinGameHUD.instance.ChangeBossHP(health_procent);
		}else{
			if(EventReciver != null) EventReciver.SendMessage("OnHealthChanged");
		}
	}
	public void UpgradeHpMax(float factor){
		// For example, 100 * 1.25 gives 125. Health is then refilled to the new maximum.
		healthMax = (int)(healthMax * factor);
		SetMaxHealth();
	}
	public int GetHealth(){
		return health;
	}
	public float GetHealthProcent(){
		return health_procent;
	}
	public void SetUnverable(bool Unverale = true){
		unverable = Unverale;
	}
	public void SetLastDmgVector(Vector3 pos){
		LastDmgPos = pos;
	}
	public Vector3 GetLastDmgVector(){
		return LastDmgPos;
	}
}
