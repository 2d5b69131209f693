/*
 * Spawns enemies for a level, either as a list of waves or as an endless survival stream, and runs
 * the end-of-round flow. Update drives everything: it stops during cinematics, schedules a single
 * boss when one is assigned, and only polls end-screen input after a win or loss; otherwise it
 * advances the survival timers or the current Wave. Each regular spawn goes through
 * SpawnRandomObject, which places the object at spawnLocator, aims it and adds it to ObjectsList,
 * and RemoveMeFromObjectList takes entries out again. A wave ends once its quota is spawned and
 * ObjectsList is empty, and then NextWave starts the next wave or calls WinGame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpawnSystem : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it holds the most recently awakened spawner; other components reach the
	/// spawner and its lists through it.
	/// </summary>
	public static SpawnSystem	instance;
	public int					waveIndex;
	public int					spawnedOnThisWave;
	/// <summary>
	/// Raised by RemoveMeFromObjectList and reset to 0 by NextWave.
	/// </summary>
	public int					killedOnthisWave;
	/// <summary>
	/// Share of the current wave's quota already spawned, from 0 to 1; 3 of 12 spawns gives 0.25.
	/// </summary>
	public float				spawnProcent;

	public List<Wave>			WaveList;
	public List<GameObject>		SurvivalList;
	/// <summary>
	/// Live spawned objects. Its count caps spawning at 30 in survival or at the wave's maximum,
	/// and a wave can only end once it is empty.
	/// </summary>
	public List<GameObject>		ObjectsList;
	public List<GameObject>		OtherList;
	/// <summary>
	/// Spawns appear at this position after the spawner is moved onto Target and turned by a random
	/// yaw, so as a child of the spawner it lands at a varying point around Target.
	/// </summary>
	public Transform			spawnLocator;
	public GameObject			Target;

	public bool					SurvivalMode;

	public bool					gameIsStarted = true;
	public bool					gameIsWin;
	public bool					gameIsLos;

	public bool					isCinematic;

	private bool				bossSpawned;
	public GameObject			dbgBossSpawn;

	private float				pauseTimer = 2f;

	private float				survivalTimer;
	/// <summary>
	/// Seconds between survival spawns. It drops by 0.015 per spawn to a floor of 0.4, which it
	/// reaches after 74 spawns from 1.5.
	/// </summary>
	private float				survivalTimerMax		= 1.5f;

	private float				survivalUpgradeTimer;
	private float				survivalUpgradeTimerMax = 40;
	/// <summary>
	/// Passed to every survival spawn and raised by 0.1 every 40 seconds, so it reaches about 1.0
	/// after roughly 80 seconds.
	/// </summary>
	private float				survivalUpgradeHPFactor = 0.8f;
	private float				survivalUpgradeHPIncrement = 0.1f;

	private float				survivalUpgradeShipTimer;
	private float				survivalUpgradeShipMax  = 60;
	private int					survivalUpgradeShip		= 5;

	// Use this for initialization
	void Awake () {

		instance						= this;
	
	}

	// Use this for initialization
	void Start () {
	
		// Has no effect when WaveList is empty.
		StartWave(0);
	}

	/// <summary>
	/// Called only by name through Invoke in Update, so renaming it silently stops the boss from
	/// spawning.
	/// </summary>
	void SpawnBoss () {
		
		// Same placement and aiming as SpawnRandomObject, but the boss is not added to
		// ObjectsList.
		gameObject.transform.position		 = Target.transform.position;
		gameObject.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(-180, 180), 0));
		
		GameObject go						= Instantiate (dbgBossSpawn, spawnLocator.position, Quaternion.identity) as GameObject;

		Player player						= Global.instance.GetGlobalPlayer();
		Transform t							= Target.transform;

		if(player != null) {
			t								= player.transform;
		}

		if(Target != null){
			go.transform.LookAt(t);
		}
	}

	public void StartWave (int index) {

		if(WaveList.Count > 0){
			gameIsStarted					= true;
			waveIndex						= index;
			spawnedOnThisWave				= 0;
		}
	}

	// Update is called once per frame
	void Update () {

		if(isCinematic){
			return;
		}

		// While a boss prefab is assigned, wave, survival and win or loss handling are all
		// skipped; the boss is scheduled once, two seconds later.
		if(dbgBossSpawn != null){
			if(!bossSpawned) {
				Invoke("SpawnBoss", 2f);
				bossSpawned			= true;
			}
			return;
		}

		if(!gameIsStarted) {
			return;
		}

		// After a win or loss only the end-screen input is polled, and nothing more spawns.
		if(this.gameIsWin || this.gameIsLos) {
			UpdateWinGame();
			return;
		}

		UpdatePlayerWindow();

		if(SurvivalMode){

			if(SurvivalList.Count > 0){

				// The three survival timers advance only while SurvivalList has entries.
				survivalTimer						+= Time.deltaTime;
				survivalUpgradeTimer				+= Time.deltaTime;
				survivalUpgradeShipTimer			+= Time.deltaTime;

				// The spawn timer keeps growing while 30 objects are alive, so a spawn follows on
				// the first frame a slot frees.
				if(ObjectsList.Count < 30 && survivalTimer > survivalTimerMax){
					// Only the first survivalUpgradeShip prefabs are picked, so the pool starts at
					// 5 (or the whole list when shorter) and grows by one every 60 seconds up to the
					// full list.
					SpawnRandomObject(SurvivalList.ToArray(), Mathf.Min(survivalUpgradeShip, SurvivalList.Count), survivalUpgradeHPFactor);
					survivalTimer					= 0;
					survivalTimerMax				-= 0.015f;
					if(survivalTimerMax < 0.4f) {
						survivalTimerMax			= 0.4f;
					}
				}

				if(survivalUpgradeTimer > survivalUpgradeTimerMax){
					survivalUpgradeHPFactor			+= survivalUpgradeHPIncrement;
					survivalUpgradeTimer			= 0;
				}

				// Adds one more eligible prefab every 60 seconds until the whole list is in use.
				if(survivalUpgradeShipTimer > survivalUpgradeShipMax && survivalUpgradeShip < SurvivalList.Count){
					survivalUpgradeShip				++;
					survivalUpgradeShipTimer		= 0;
				}
			}

		} else {

			if(WaveList.Count > 0){

				// A wave keeps spawning until its quota is met, whatever the number of kills.
				if(spawnedOnThisWave < WaveList[waveIndex].GetSpawnToComplete()){

					// UpdateWave is only called while below the wave's concurrent cap, and a spawn
					// happens only on frames where it returns true.
					if(ObjectsList.Count < WaveList[waveIndex].GetSpawnMaximum()){
						if(WaveList[waveIndex].UpdateWave()){
							SpawnRandomObject(WaveList[waveIndex].GetSpawnList());
							spawnedOnThisWave++;
							spawnProcent					= (1f / WaveList[waveIndex].GetSpawnToComplete()) * spawnedOnThisWave;

							UpdateWaveUI();
						}
						if(WaveList[waveIndex].CanShowHint()) {
							UIinGameHUD.instance.UIStartWave(waveIndex + 1);
						}
					}

				} else {

					// The wave ends only when the quota is spawned and every spawned object has
					// left ObjectsList through RemoveMeFromObjectList.
					if(ObjectsList.Count == 0){
						Debug.Log("Wave Ended");
						NextWave();
					}
				}
			}
		}
	}

	/// <summary>
	/// Resets the counters, clears ObjectsList and shows the new index at 0% on the HUD, calls
	/// PowerUPPlayer, then starts the next wave, or wins once waveIndex passes the last wave.
	/// </summary>
	public void NextWave () {

		waveIndex++;
		spawnedOnThisWave		= 0;
		killedOnthisWave		= 0;
		spawnProcent			= 0;

		ObjectsList.Clear();
		UpdateWaveUI();

		PowerUPPlayer();

		if(WaveList.Count > waveIndex){
			StartWave(waveIndex);
		} else {

			WinGame();
		}
	}

	public void PowerUPPlayer () {

		if(Global.instance.PowerUpEnabled()){

			Player player						= Global.instance.GetGlobalPlayer();
			player.vehicle.Control_WeaponReload();
		}
	}
	
	/// <summary>
	/// Sets gameIsWin so that Update switches to UpdateWinGame, and records rewards only when a
	/// score system exists. It then disables player control and stops the soundtrack.
	/// </summary>
	public void WinGame() {
		Debug.Log("Win Game");
		gameIsWin					= true;
		//Start win method

		UIinGameHUD.instance.EndGameWin(true);

		Player player				= Global.instance.GetGlobalPlayer();

		if(player != null){

			player.GetComponent<FireableObject>().SetUnverable(true);

			if(BB_ScoreSystem.instance != null){

				BB_ScoreSystem.instance.UnlockLevel(Global.instance.GetNextLevel(), false);

				PropScoring prop			= player.GetComponent<PropScoring>();

				// Money awarded is the round's scores times diff_moneyRewardAddtive, truncated, so
				// 1500 scores at 1.2 award 1800.
				prop.ProcessAwarding((int)(prop.GetScores() * Global.instance.diff_moneyRewardAddtive), 0, 0, 0, 0, true, false);
				BB_ScoreSystem.instance.OnMapLogic(Application.loadedLevel, prop.GetOnLevelScores(), (int)Global.instance.GetRoundTimer());
				BB_ScoreSystem.instance.OnMapChallengeLogic(Application.loadedLevel);
				BB_ScoreSystem.instance.SaveScoreSystem(prop, true);

				BB_ScoreSystem.instance.UnlockSurvival();
			}

			player.SetEnableControl(false);
		}
		
		StopAllWork();
	}

	public void LosGame() {
		Debug.Log("Los Game");
		// Setting gameIsLos routes Update to UpdateWinGame, which opens the dead scoreboard.
		gameIsLos					= true;

		if(BB_GameMode.instance != null){

			if(BB_GameMode.instance.GetGameMode() == BB_GameModeList.Survival){
				// In survival a loss zeroes the money stored for that mode.
				BB_ScoreSystem.instance.Scoring[BB_GameMode.instance.GetGameMode()].money = 0;
			}
		}

		StopAllWork();
	}

	public void SaveToNorronor() {

	}

	public void StopAllWork() {

		BB_AudioSys.instance.EnableSoundTrack(false);
		BB_AudioSys.instance.EnableSkipSound(true);
	}

	public void UpdateWinGame () {

		pauseTimer				-= Time.deltaTime;

		// On a win, Return or Space advances through NextStep and R replays the level. On a loss,
		// the dead scoreboard is reopened if closed and Return or Space replays.
		if(gameIsWin){
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)){
				NextStep();
			}
			if(Input.GetKeyDown(KeyCode.R)) {
				Global.instance.RepeatLevel();
			}
		}

		if(gameIsLos){

			if(!UIinGameHUD.instance.ScoreBoardISOpened()){
				UIinGameHUD.instance.OpenDeadScoreboard(true);
			}

			if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)){
				Global.instance.RepeatLevel();
			}


		}
	}

	/// <summary>
	/// Each advance press moves one step. First the win banner gives way to the scoreboard. Next
	/// the scoreboard closes and either the player window opens paused or the next level loads.
	/// With the window open, the next press loads the next level.
	/// </summary>
	public void NextStep() {

		if(UIinGameHUD.instance.ScoreBoardISOpened()){
			UIinGameHUD.instance.OpenScoreboard(false);

			if(Global.instance.CanLoadNextLevel()){
				UIinGameHUD.instance.ShowPlayerWindow(true);
				// Only the player window pauses; the next level starts unpaused.
				Global.instance.PauseGame(true);
			} else {
				Global.instance.PauseGame(false);
				ToNextLevel();
			}

		} else {
			if(UIinGameHUD.instance.GetPlayerWindowStatus()){
				ToNextLevel();
			} else {
				UIinGameHUD.instance.EndGameWin(false);
				UIinGameHUD.instance.OpenScoreboard(true);
			}
		}
	}

	public void ToNextLevel () {
		// Clears any pause left by the player window before loading.
		Global.instance.PauseGame(false);
		Global.instance.LoadNextLevel();
	}

	/// <summary>
	/// With elements left at -1 any prefab in set may be chosen; otherwise only indices 0 to
	/// elements-1, so elements must lie between 1 and set.Length. With elements 5 the pick is 0 to
	/// 4.
	/// </summary>
	private void SpawnRandomObject(GameObject[] set, int elements = -1, float hpFactor = 1) {

		int		id = 0;

		if(elements == -1){
			id									= UnityEngine.Random.Range(0, set.Length);
		} else {
			id									= UnityEngine.Random.Range(0, elements);
		}

		gameObject.transform.position		= Target.transform.position;
		// Rotate is relative, so the yaw offsets add up across spawns; the integer range gives
		// -180 to 179 degrees.
		gameObject.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(-180, 180), 0));

		GameObject go						= Instantiate (set[id], spawnLocator.position, Quaternion.identity) as GameObject;

		Player player						= Global.instance.GetGlobalPlayer();
		// New objects face the player when one exists, otherwise Target.
		Transform t							= Target.transform;

		if(player != null) {
			t								= player.transform;
		}

		if(Target != null){
			go.transform.LookAt(t);
		}

		// Wave spawns pass the default of 1 and keep their HP, while survival spawns are scaled by
		// the current factor.
		if(hpFactor != 1) {
			FireableObject fire				= go.GetComponent<FireableObject>();
			if(fire != null) {
				fire.UpgradeHpMax(hpFactor);
			}
		}

		ObjectsList.Add(go);
	}


	//ADDITIONS

	// Добавление в список целей.
	public void AddToTargetList(GameObject obj) {
		OtherList.Add(obj);
	}

	// Удаление из списка целей.
	public void ClearToTargetList(GameObject obj) {
		OtherList.Remove(obj);
	}

	int Random2(int i, int j) {
		int ret = UnityEngine.Random.Range(0, 2);
		if(ret == 0)
			return i;
		else
			return j;
	}

	public void AddWave(string itemIdx, string itemName, int modify) {
	}

	/// <summary>
	/// Counts a kill whether or not t was in ObjectsList.
	/// </summary>
	public void RemoveMeFromObjectList(GameObject t) {
		killedOnthisWave++;
		ObjectsList.Remove(t);
	}

	/// <summary>
	/// Sum of every wave's spawn quota; waves of 10 and 15 give 25, and no waves give 0. The
	/// scoreboard uses it as the kill maximum.
	/// </summary>
	public int GetKIllMaximumOnRound() {
		
		int	t = 0;

		if(WaveList.Count > 0) {
			foreach(Wave w in WaveList){
				t += w.GetSpawnToComplete();
			}
		}

		return t;
	}

	public float GetSpawnProcent () {
		return spawnProcent;
	}

	private void UpdateWaveUI () {

		UIinGameHUD.instance.SetWaveProcent(waveIndex, spawnProcent);
	}

	/// <summary>
	/// F toggles the player window and pauses the game while it is open, only in survival, and
	/// only when no menu, scoreboard or round end is in the way.
	/// </summary>
	private void UpdatePlayerWindow () {

		// No toggling while the tutorial is enabled and not yet finished.
		if(!UIinGameHUD.instance.GetTutorialCompleted() && Global.instance.TutorialEnabled()) {
			return;
		}

		// Without a BB_GameMode instance the mode check is skipped and the toggle is allowed.
		if(BB_GameMode.instance != null){
			if(BB_GameMode.instance.GetGameMode() != BB_GameModeList.Survival){
				return;
			}
		}

		if(Input.GetKeyDown(KeyCode.F)
		&& !UIinGameHUD.instance.MainMenuISOpened()
		&& !UIinGameHUD.instance.ScoreBoardISOpened()
		&& !gameIsWin
		&& !gameIsLos) {

			UIinGameHUD.instance.ShowPlayerWindow(	!UIinGameHUD.instance.GetPlayerWindowStatus());
			
			// The status is read back after the toggle, so the pause follows the window's actual
			// state.
			bool isOpened = UIinGameHUD.instance.GetPlayerWindowStatus();

			if(Global.instance != null){
				Global.instance.PauseGame(isOpened, false);
			}

		}
	}
}
