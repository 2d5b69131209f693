/*
 * A scene-wide singleton for session state: the player, unlocked items, pause, pickup drops, level
 * loading and round results. In the campaign, Start rebuilds the unlocked list from the saved item
 * names and adds the rewards of every map whose challenges are complete. It then equips the saved
 * ship, weapon and missile on the global player. Update sends Escape and P to cinematic skipping
 * or to TooglePause. Every pause path ends in PauseGame, which sets Time.timeScale and shows or
 * hides the HUD windows.
 */
using UnityEngine;
using System.Collections.Generic;

public class Global : MonoBehaviour
{
    public static Global instance;

    //player props
    public Player globalPlayer;
    //items
    public GameObject itemPrimaryShip;
    public GameObject itemPrimaryWeapon;
    public GameObject itemPrimaryMissile;
    public List<GameObject> itemGlobalList;
    public List<GameObject> itemByedList;

    public GameObject[] itemFarmList;

	public int pickupFarmed;

    public bool pickUpsEnabled = true;
    public bool diffPowerUPPlayer = true;
	public bool tutorial = true;
	public bool dbgMoney = false;
	//round sysstem
	public bool roundTimerExpired = false;
	/// <summary>
	/// Holds the last value GetRoundTimer read. Once roundTimerExpired is set, it stays frozen
	/// there.
	/// </summary>
	private float roundTimer;
	
    //MENU
    public bool gamePause = false;
	//round scoring
	public int roundtotalScores;
	public int roundScores;
	public int roundKills;
	public int roundPickups;
	public bool roundReleased = false;
	//diff values
	public float diff_moneyRewardAddtive = 0.01f;
	public float diff_farmCoef = 1f;
void Awake(){
	instance = this;
}
void Start () {
        Screen.showCursor = false;
	
        if (BB_ScoreSystem.instance != null)
        {
            // This reads BB_GameMode.instance before the campaign check, so a game-mode instance
            // must exist whenever the score system does.
            int itemCount = BB_ScoreSystem.instance.Scoring[BB_GameMode.instance.GetGameMode()].itemList.Count;
            if (BB_GameMode.instance.GetGameMode() == BB_GameModeList.Campaign && itemCount > 0)
            {
                itemByedList.Clear();
                for (int i = 0; i < itemCount; i++)
                {
                    GameObject itemFrom = null;
                    foreach (GameObject item in itemGlobalList)
                    {
                        // Saved items are matched by GameObject name against itemGlobalList. Names
                        // with no match are dropped silently.
                        if (item.name == BB_ScoreSystem.instance.Scoring[BB_GameMode.instance.GetGameMode()].itemList[i])
                        {
                            itemFrom = item;
                            break;
                        }
                    }
                    if (itemFrom != null)
                    {
                        itemByedList.Add(itemFrom);
                    }
                }
                //complete challenges
                foreach (Map map in BB_ScoreSystem.instance.Maps)
                {
                    if (map.AllChallengesCompleteStatus())
                    {
                        //reward item
                        if (map.challengesRewardItem != null)
                        {
                            //check this item to duplicate
                            bool toAdd = true;
                            // The reward is added only if the same object is not already unlocked,
                            // so two maps with the same reward add it once.
                            foreach (GameObject item in itemByedList)
                            {
                                if (map.challengesRewardItem.gameObject == item)
                                    toAdd = false;
                            }
                            if (toAdd)
                                itemByedList.Add(map.challengesRewardItem.gameObject);
                        }
                        Debug.Log("Complete challenges reward process");
                    }
                }
                GameObject shipFrom = GetItemByName(BB_ScoreSystem.instance.Scoring[BB_GameMode.instance.GetGameMode()].defShip);
                if (shipFrom != null)
                {
                    // The saved item's gameItem must be a GameObject that carries a Ship
                    // component. The true argument goes through to SwapShip. Weapon and missile
                    // below swap through SwapWeapon without it.
                    GetGlobalPlayer().vehicle.SwapShip(((GameObject)shipFrom.GetComponent<BB_Item>().gameItem).GetComponent<Ship>(), true);
                    itemPrimaryShip = shipFrom.gameObject;
                    Debug.Log("USE SAVED SHIP: " + shipFrom.name);

                }
                GameObject weapFrom = GetItemByName(BB_ScoreSystem.instance.Scoring[BB_GameMode.instance.GetGameMode()].defWeap);
                if (weapFrom != null)
                {
                    Debug.Log("USE SAVED WEAP: " + weapFrom.name);
                    GetGlobalPlayer().vehicle.SwapWeapon(((GameObject)weapFrom.GetComponent<BB_Item>().gameItem).GetComponent<Weapon>());
                    itemPrimaryWeapon = weapFrom.gameObject;
                }
                GameObject missFrom = GetItemByName(BB_ScoreSystem.instance.Scoring[BB_GameMode.instance.GetGameMode()].defMiss);
                if (missFrom != null)
                {
                    GetGlobalPlayer().vehicle.SwapWeapon(((GameObject)missFrom.GetComponent<BB_Item>().gameItem).GetComponent<Weapon>());
                    itemPrimaryMissile = missFrom.gameObject;
                    Debug.Log("USE SAVED MISS: " + missFrom.name);
                }
            }
        }
}
    /// <summary>
    /// Linear search by name that returns the first match, or null.
    /// </summary>
    GameObject GetItemByName(string name)
    {
        foreach (GameObject item in itemGlobalList)
        {
            if (item.name == name)
                return item;
        }
        return null;
    }
    void Update(){
       if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P)){	//PAUSE KEY
			// While a cinematic plays, either key only skips it. Pausing needs a second press.
			if(BB_Cinematic.instance._bB_Cinematic){
				BB_Cinematic.instance.SkipCinematic();
				return;
			}
			TooglePause();
		}
    }
	public void SetRoundTimerExpired(bool st){
		roundTimerExpired = st;
	}
	public bool GetByedStatus(GameObject item){
		foreach(GameObject i in itemByedList){
			if(item == i){
				return true;
			}
		}
		return false;
	}
	public float GetRoundTimer(){
		// Follows the time since level load until the round is marked expired. After that it
		// returns whatever the last call before expiry recorded.
		if(!roundTimerExpired) roundTimer = Time.timeSinceLevelLoad;
		return roundTimer;
	}
	/******auto pause**********/
	public void KeyPause(){
		if(Input.GetKeyDown(KeyCode.P)){
			if(!gamePause){
				gamePause = true;
				UIinGameHUD.instance.OpenPauseMenu(true);
				PauseGame(gamePause, false);
			}else{
				if(!UIinGameHUD.instance.MainMenuISOpened()){//if pause menu opeened
					if(!UIinGameHUD.instance.ScoreBoardISOpened() && !UIinGameHUD.instance.GetPlayerWindowStatus() && !UIinGameHUD.instance.TutorialIsOpened()){
						gamePause = false;
						PauseGame(gamePause, false);
					}
				}
			}
		}		
	}
	public void TooglePause(){
		if(UIinGameHUD.instance.CanOpenMenu()){
			// This passes when the game is unpaused, or when it is paused and the scoreboard is
			// closed.
			if(!gamePause || !UIinGameHUD.instance.ScoreBoardISOpened()){//scoreboard exceptable to hide
				if(!UIinGameHUD.instance.MainMenuISOpened()){
					// Opening the pause needs both the player window and the scoreboard closed.
					// Closing it, in the else branch, also needs the tutorial closed.
					if(!UIinGameHUD.instance.GetPlayerWindowStatus() && !UIinGameHUD.instance.ScoreBoardISOpened()){//playermenu hide 2 win
						gamePause = true;
						PauseGame(gamePause, true);
					}
				}else{
					if(!UIinGameHUD.instance.ScoreBoardISOpened() && !UIinGameHUD.instance.GetPlayerWindowStatus() && !UIinGameHUD.instance.TutorialIsOpened()){
						gamePause = false;
						PauseGame(gamePause, true);
					}
				}
			}
		}
	}	
	//PICKUPS
	public void SpawnRandomPickup(Transform place, float farmChance = 1f){
		if(pickUpsEnabled){
			// The count goes up on every call while pickups are enabled, even when no item spawns.
			pickupFarmed++;
			float randf = Random.RandomRange(0f, 1f);
			// The drop chance is farmChance times diff_farmCoef. For example, 0.5 * 1 gives a 50%
			// chance. A product of 1 or more always drops.
			if(randf < farmChance * diff_farmCoef && itemFarmList.Length > 0){
			   FarmItem(place);
			}
		}
	}
	public int GetPickUpOnround(){
		return pickupFarmed;
	}
	public void FarmItem(Transform place){
		int n = 0;
		// Below 35% player health, index 3 is forced, so itemFarmList then needs at least four
		// entries. Otherwise the index is uniform over the list.
		if(GetGlobalPlayer().vehicle.GetFireable().health_procent < 0.35f){
			n = 3;
		}else{
			n = Random.Range(0, itemFarmList.Length);
		}
		Instantiate (itemFarmList [n], place.position, Quaternion.identity);
	}
public void PauseGame(bool p, bool openWin = true){
	// During a cinematic, nothing changes, including gamePause and timeScale.
	if(BB_Cinematic.instance._bB_Cinematic){
		return;
	}
	if(p){
		gamePause = true;
		Time.timeScale = 0;		
	}else{
		gamePause = false;
		Time.timeScale = 1;
		// Unpausing also closes the pause menu opened by KeyPause.
		if(UIinGameHUD.instance.PauseMenuIsOPened()){
			UIinGameHUD.instance.OpenPauseMenu(false);
		}
	}
	if(openWin){
		// Shows the main menu when pausing and hides it when unpausing.
		UIinGameHUD.instance.OpenMainMenu(gamePause);
	}
}
	public void CloseMainMenu(){
		PauseGame(false);	
	}
	public void ExitToMainMenu(){
		CloseMainMenu();
		Application.LoadLevel(1);//main menu
	}
	
	public void SetGlobalPlayer(Player p){
		globalPlayer = p;
	}	
	public Player GetGlobalPlayer(){
		return globalPlayer;
	}
	
	//powerUps ACCESS
	public bool PowerUpEnabled(){
		return diffPowerUPPlayer;
	}
	//levels
 	public void LoadNextLevel(){
		Debug.Log ("Load Next Level");
		Application.LoadLevel(GetNextLevel());
		if(UIinGameHUD.instance != null){
			UIinGameHUD.instance.ShowLoading();
		}
	}
	public int GetNextLevel(){
		// Moves to the next build index unless the loaded one is within the last two. For example,
		// with 6 levels, level 3 gives 4 and level 4 gives 1. CanLoadNextLevel uses the same test.
		if (Application.loadedLevel < (Application.levelCount - 2))
						return Application.loadedLevel + 1;
		return 1;//if we last-level, back to main menu
	}
	public bool CanLoadNextLevel(){
		if (Application.loadedLevel < (Application.levelCount - 2))
				return true;
		return false;
	}
	public void RepeatLevel(){
		Debug.Log ("RepeatLevel");
		Application.LoadLevel(Application.loadedLevelName);
	}
	public bool TutorialEnabled(){
		return tutorial;
	}
	public void UnlockItem(GameObject item){
		itemByedList.Add(item);

	}
	public void UseItem(BB_Item item, bool changeHP){
		if(item != null){
			// The type string picks the slot. Missiles are also equipped through SwapWeapon. The
			// primary-item field is recorded even when the item has no usable component.
			switch(item.type){
			case "Ship":
				GameObject shi = item.GetGameItem() as GameObject;
				if(shi != null){
					Ship sp = shi.GetComponent<Ship>();
					if(sp != null) GetGlobalPlayer().vehicle.SwapShip(sp , changeHP);
				}
				itemPrimaryShip = item.gameObject;
				break;
			case "Weapon":
				GameObject we = item.GetGameItem() as GameObject;
				if(we != null){
					Weapon wp = we.GetComponent<Weapon>();
					if(wp != null) GetGlobalPlayer().vehicle.SwapWeapon(wp);
				}
				itemPrimaryWeapon = item.gameObject;
				break;
			case "Missile":
				GameObject mi = item.GetGameItem() as GameObject;
				if(mi != null){
					Weapon wp = mi.GetComponent<Weapon>();
					if(wp != null) GetGlobalPlayer().vehicle.SwapWeapon(wp);
					Debug.Log("Founded Missiles");
				}
				itemPrimaryMissile = item.gameObject;
				break;
			}
		}
	}
	/******round release*******/
	public void ReleaseRound(int totalscores, int scores, int kills, int powers){
		// Stores the round results for other screens to read. Nothing in this class clears
		// roundReleased again.
		roundtotalScores = totalscores;
		roundScores = scores;
		roundKills = kills;
		roundPickups = powers;
		roundReleased = true;
		
	}
}
