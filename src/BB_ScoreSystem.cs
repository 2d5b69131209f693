/*
 * Keeps one copy of the player's progress alive across scenes and mirrors it in PlayerPrefs under
 * keys built from the mode index, each map's levelIndex and each achievement's position in its
 * array. The first instance reads the stored values over its inspector defaults in Awake, and
 * later copies destroy themselves. It is updated through SaveScoreSystem, UnlockLevel, OnMapLogic,
 * OnMapChallengeLogic and CheckAchievements. WriteAll rewrites every key at once, so any saving
 * call also stores map records and challenge flags that changed since the last save.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The progress store, kept across scene loads: each game mode's money, totals and items, the
/// maps, survival, the achievements, the level icons and experience table. Saved through
/// PlayerPrefs and read back in Awake.
/// </summary>
public class BB_ScoreSystem : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake; PropScoring reads the mode totals and the experience table through
	/// it.
	/// </summary>
	public static BB_ScoreSystem instance;

	/// <summary>
	/// Indexed by the game mode number (0 campaign, 1 survival), both here and in PropScoring.
	/// </summary>
	public ModeScoring[] Scoring;
	public Map[] Maps;
	public Achievements[] Achievements;
	public Texture[] levelIcons;
	/// <summary>
	/// Experience thresholds, read in order. PropScoring counts how many entries the experience
	/// reaches: with {100, 300} and 150 experience, the level is 1 and it starts at 100.
	/// </summary>
	public int[] levelExperience;
	public bool survivalUnlocked = false;

	[System.Serializable]
	public class ModeScoring {
		public int money;
		public int experience;
		public int kills;
		public int bosses;
		public int pickups;
		public List<string> itemList = new List<string>();
		public string defShip = "";
		public string defWeap = "";
		public string defMiss = "";
	}

	void Awake () {
		// Only the first instance survives scene loads and loads the saved values. A copy placed
		// in a later scene is destroyed, so its inspector values are never used.
		if (instance == null) {
			DontDestroyOnLoad(transform.gameObject);
			instance = this;
			LoadScoreSystem();
		} else {
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Linear search in which the first map with that index wins.
	/// </summary>
	Map GetMap(int levelIndex) {
		foreach (Map map in Maps)
			if (map.levelIndex == levelIndex)
				return map;
		return null;
	}

	public bool GetSurvivalUNlock() {
		return survivalUnlocked;
	}

	public void UnlockSurvival() {
		survivalUnlocked = true;
		// Writes and saves only this key, without WriteAll.
		PlayerPrefs.SetInt("survival", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A level index with no map (the main menu after the last map) unlocks nothing.
	/// </summary>
	public void UnlockLevel(int levelIndex, bool save) {
		Map map = GetMap(levelIndex);
		if (map != null)
			map.SetUnlocked(true);
		// With save false, the unlock stays in memory until a later WriteAll.
		if (save)
			WriteAll();
	}

	/// <summary>
	/// Keeps the map's best score and shortest time; a time of 0 means no record yet.
	/// </summary>
	public void OnMapLogic(int levelIndex, int scores, int time) {
		Map map = GetMap(levelIndex);
		if (map == null)
			return;
		// Records change only in memory until the next WriteAll. For example, a time record of 0
		// takes 95; a later 80 replaces it, and a later 120 does not.
		if (scores > map.scoreRecord)
			map.scoreRecord = scores;
		if (map.timeRecord == 0 || time < map.timeRecord)
			map.timeRecord = time;
	}

	public void OnMapChallengeLogic(int levelIndex) {
		Map map = GetMap(levelIndex);
		if (map != null)
			map.CheckChallengeLogic();
	}

	public string GetMapDisplayName(int levelIndex) {
		Map map = GetMap(levelIndex);
		return map != null ? map.displayName : "";
	}

	public Texture GetLevelIcon(int level) {
		if (levelIcons.Length == 0)
			return null;
		// Levels past the icon table show the last icon, and negative levels show the first.
		return levelIcons[Mathf.Clamp(level, 0, levelIcons.Length - 1)];
	}

	/// <summary>
	/// Unlocks and shows each achievement the player's totals have newly reached.
	/// </summary>
	public void CheckAchievements() {
		// The flag lets all achievements met in this pass be stored by one WriteAll.
		bool unlocked = false;
		foreach (Achievements a in Achievements) {
			// Achievements that are already unlocked are skipped, so each one is shown once, even
			// though this runs on every award.
			if (a.GetUnlocked() == 0 && a.CalculateProgress() >= 1f) {
				a.Unlocked = 1;
				unlocked = true;
				Debug.Log("Achievement: " + a.Name);
				if (UIinGameHUD.instance != null)
					UIinGameHUD.instance.AchievementsUnlock(a.Name, a.Text, a.target + " " + a.counts, a.ico);
			}
		}
		if (unlocked)
			WriteAll();
	}

	/// <summary>
	/// Takes the player's totals and Global's unlocked and equipped items into the entry of the
	/// game mode; with save, writes everything.
	/// </summary>
	public void SaveScoreSystem(PropScoring p, bool save) {
		// BB_GameMode.instance must exist here, unlike in PropScoring, which checks for it.
		ModeScoring s = Scoring[BB_GameMode.instance.GetGameMode()];
		s.money = p.GetScores();
		s.experience = p.recExpirineces;
		s.kills = p.GetKills();
		s.bosses = p.GetBoss();
		s.pickups = p.GetPowers();
		if (Global.instance != null) {
			// The list is rebuilt from item names, so it replaces the saved list rather than
			// merging with it.
			s.itemList.Clear();
			foreach (GameObject item in Global.instance.itemByedList)
				s.itemList.Add(item.name);
			s.defShip = NameOf(Global.instance.itemPrimaryShip);
			s.defWeap = NameOf(Global.instance.itemPrimaryWeapon);
			s.defMiss = NameOf(Global.instance.itemPrimaryMissile);
		}
		if (save)
			WriteAll();
	}

	string NameOf(GameObject item) {
		return item != null ? item.name : "";
	}

	void WriteAll() {
		for (int i = 0; i < Scoring.Length; i++) {
			ModeScoring s = Scoring[i];
			PlayerPrefs.SetInt("mode" + i + "_money", s.money);
			PlayerPrefs.SetInt("mode" + i + "_exp", s.experience);
			PlayerPrefs.SetInt("mode" + i + "_kills", s.kills);
			PlayerPrefs.SetInt("mode" + i + "_bosses", s.bosses);
			PlayerPrefs.SetInt("mode" + i + "_pickups", s.pickups);
			// Names are joined with '|', so item names must not contain that character to load
			// back as they were.
			PlayerPrefs.SetString("mode" + i + "_items", string.Join("|", s.itemList.ToArray()));
			PlayerPrefs.SetString("mode" + i + "_ship", s.defShip);
			PlayerPrefs.SetString("mode" + i + "_weap", s.defWeap);
			PlayerPrefs.SetString("mode" + i + "_miss", s.defMiss);
		}
		foreach (Map map in Maps) {
			string key = "map" + map.levelIndex;
			PlayerPrefs.SetInt(key + "_unlocked", map.Unlocked ? 1 : 0);
			PlayerPrefs.SetInt(key + "_score", map.scoreRecord);
			PlayerPrefs.SetInt(key + "_time", map.timeRecord);
			for (int c = 0; c < map.challenges.Length; c++)
				PlayerPrefs.SetInt(key + "_challenge" + c, map.challenges[c].completed ? 1 : 0);
		}
		PlayerPrefs.SetInt("survival", survivalUnlocked ? 1 : 0);
		// Achievements are keyed by array position, so reordering the array pairs saved flags with
		// different achievements.
		for (int i = 0; i < Achievements.Length; i++)
			PlayerPrefs.SetInt("achievement" + i, Achievements[i].Unlocked);
		PlayerPrefs.Save();
	}

	void LoadScoreSystem() {
		for (int i = 0; i < Scoring.Length; i++) {
			ModeScoring s = Scoring[i];
			// A mode with no money key keeps its inspector defaults for every field.
			if (!PlayerPrefs.HasKey("mode" + i + "_money"))
				continue;
			s.money = PlayerPrefs.GetInt("mode" + i + "_money");
			s.experience = PlayerPrefs.GetInt("mode" + i + "_exp");
			s.kills = PlayerPrefs.GetInt("mode" + i + "_kills");
			s.bosses = PlayerPrefs.GetInt("mode" + i + "_bosses");
			s.pickups = PlayerPrefs.GetInt("mode" + i + "_pickups");
			string items = PlayerPrefs.GetString("mode" + i + "_items");
			// An empty string gives an empty list, because Split would otherwise yield one empty
			// name.
			s.itemList = new List<string>(items.Length > 0 ? items.Split('|') : new string[0]);
			s.defShip = PlayerPrefs.GetString("mode" + i + "_ship");
			s.defWeap = PlayerPrefs.GetString("mode" + i + "_weap");
			s.defMiss = PlayerPrefs.GetString("mode" + i + "_miss");
		}
		foreach (Map map in Maps) {
			string key = "map" + map.levelIndex;
			// Missing keys fall back to the current inspector values, so a first run keeps the
			// designed unlocks and records. Challenges, however, default to not completed.
			map.SetUnlocked(PlayerPrefs.GetInt(key + "_unlocked", map.Unlocked ? 1 : 0) == 1);
			map.scoreRecord = PlayerPrefs.GetInt(key + "_score", map.scoreRecord);
			map.timeRecord = PlayerPrefs.GetInt(key + "_time", map.timeRecord);
			for (int c = 0; c < map.challenges.Length; c++)
				map.challenges[c].completed = PlayerPrefs.GetInt(key + "_challenge" + c, 0) == 1;
		}
		survivalUnlocked = PlayerPrefs.GetInt("survival", survivalUnlocked ? 1 : 0) == 1;
		for (int i = 0; i < Achievements.Length; i++)
			Achievements[i].Unlocked = PlayerPrefs.GetInt("achievement" + i, Achievements[i].Unlocked);
	}
}
