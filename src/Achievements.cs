using UnityEngine;

/// <summary>
/// One achievement: what it counts in the player's totals ("Kills", "Bosses", "PickUps", "Money"
/// or "Level") and the target that unlocks it.
/// </summary>
[System.Serializable]
public class Achievements {
	public string Name;
	public string Text;
	public Texture ico;
	public string counts;
	public int target;
	public int Unlocked;

	/// <summary>
	/// The share of the target the global player has reached, 1 once unlocked; 0 with no player.
	/// </summary>
	public float CalculateProgress() {
		if (Unlocked != 0)
			return 1f;
		if (Global.instance == null || Global.instance.GetGlobalPlayer() == null)
			return 0f;
		PropScoring p = Global.instance.GetGlobalPlayer().GetComponent<PropScoring>();
		float value = 0;
		switch (counts) {
		case "Kills": value = p.GetKills(); break;
		case "Bosses": value = p.GetBoss(); break;
		case "PickUps": value = p.GetPowers(); break;
		case "Money": value = p.GetScores(); break;
		case "Level": value = p.level[1]; break;
		}
		return Mathf.Clamp01(value / target);
	}

	/// <summary>
	/// 1 once unlocked, else 0.
	/// </summary>
	public int GetUnlocked() {
		return Unlocked;
	}
}
