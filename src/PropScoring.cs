using UnityEngine;

/// <summary>
/// Scores of one vehicle. For the player: money, experience, kills, bosses and pickups (totals
/// carried in BB_ScoreSystem, and this level's figures). For an enemy: what killing it gives.
/// </summary>
public class PropScoring : MonoBehaviour {
	public int scoresFromMe = 10;
	public int expFromMe = 10;
	public int bossFromMe = 0;
	public int recExpirineces;
	// [0] the experience where the current level starts, [1] the player's level.
	public int[] level = new int[2];
	private int scores;
	private int kills;
	private int boss;
	private int powers;
	private int levelScores;
	private int levelKills;
	private int levelPowers;
	private Player player;

	void Awake () {
		player = GetComponent<Player>();
		if (IsPlayer() && BB_ScoreSystem.instance != null && BB_GameMode.instance != null) {
			BB_ScoreSystem.ModeScoring s = BB_ScoreSystem.instance.Scoring[BB_GameMode.instance.GetGameMode()];
			scores = s.money;
			recExpirineces = s.experience;
			kills = s.kills;
			boss = s.bosses;
			powers = s.pickups;
		}
		UpdateLevel();
	}

	bool IsPlayer() {
		return player != null && player.isPlayer;
	}

	/// <summary>
	/// Kill awards (noMultiply false) are scaled by the difficulty's score multiplier. With onLevel
	/// false the award stays out of this level's figures, as the win bonus does.
	/// </summary>
	public void ProcessAwarding(int addScores, int addExp, int addBoss, int addKills, int addPowers, bool noMultiply, bool onLevel = true) {
		if (!noMultiply) {
			addScores = (int)(addScores * GetScoreMultiply());
		}
		scores += addScores;
		recExpirineces += addExp;
		boss += addBoss;
		kills += addKills;
		powers += addPowers;
		if (onLevel) {
			levelScores += addScores;
			levelKills += addKills;
			levelPowers += addPowers;
		}
		UpdateLevel();
		if (IsPlayer()) {
			if (UIinGameHUD.instance != null) {
				UIinGameHUD.instance.UpdateUI();
			}
			if (BB_ScoreSystem.instance != null) {
				BB_ScoreSystem.instance.CheckAchievements();
			}
		}
	}

	public void ProcessSpendScores(int price) {
		scores -= price;
		if (IsPlayer() && UIinGameHUD.instance != null) {
			UIinGameHUD.instance.UpdateUI();
		}
	}

	float GetScoreMultiply() {
		if (BB_GameMode.instance == null) {
			return 1f;
		}
		switch (BB_GameMode.instance.GetDifficluMode()) {
		case BB_GameMode.modes.hell: return BB_GameMode.instance.DiffHellScoreMultyply;
		case BB_GameMode.modes.hard: return BB_GameMode.instance.DiffHardScoreMultyply;
		case BB_GameMode.modes.easy: return BB_GameMode.instance.DiffEasyScoreMultyply;
		}
		return BB_GameMode.instance.DiffNormalScoreMultyply;
	}

	/// <summary>
	/// The level is the number of experience table entries reached.
	/// </summary>
	void UpdateLevel() {
		if (BB_ScoreSystem.instance == null) {
			return;
		}
		int[] table = BB_ScoreSystem.instance.levelExperience;
		int lvl = 0;
		while (lvl < table.Length && recExpirineces >= table[lvl]) {
			lvl++;
		}
		level[1] = lvl;
		level[0] = lvl > 0 ? table[lvl - 1] : 0;
	}

	/// <summary>
	/// The share of the way from this level's start to the next level, 1 at the top level.
	/// </summary>
	public float GetLevelProcent() {
		int[] table = BB_ScoreSystem.instance != null ? BB_ScoreSystem.instance.levelExperience : new int[0];
		if (level[1] >= table.Length) {
			return 1f;
		}
		return (float)(recExpirineces - level[0]) / (table[level[1]] - level[0]);
	}

	public int GetScores() {
		return scores;
	}
	public int GetKills() {
		return kills;
	}
	public int GetBoss() {
		return boss;
	}
	public int GetPowers() {
		return powers;
	}
	public int GetOnLevelScores() {
		return levelScores;
	}
	public int GetKillsOnLevel() {
		return levelKills;
	}
	public int GetPowersOnLevel() {
		return levelPowers;
	}
	public int GetScoresFromMe() {
		return scoresFromMe;
	}
	public int GetEXPFromMe() {
		return expFromMe;
	}
	public int GetBossFromMe() {
		return bossFromMe;
	}
}
