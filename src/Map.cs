/*
 * Describes one campaign map and its challenges as serializable data, with unlock and
 * challenge-completion checks. Unlocked and DefaultUnlocked together decide access, and a map that
 * is unlocked by default can't be locked again. CheckChallengeLogic tests each pending challenge
 * against the player's current level stats, marks any that pass, and then compares the completed
 * count with the total. AllChallengesCompleteStatus makes the same comparison without testing
 * anything.
 */
using UnityEngine;

[System.Serializable]
public class Map {
	public string Name;
	public string displayName;
	public Texture ico;
	public int scoreRecord;
	public int levelIndex;
	public string Text;
	public int timeRecord;
	public bool Unlocked;
	public bool DefaultUnlocked;
	public Challenge[] challenges;
	public BB_Item challengesRewardItem;
	public bool GetUnlocked() {
		if ((Unlocked)||(DefaultUnlocked))
			return true;
		return false;
	}
	public void SetUnlocked(bool Set) {
		// Maps unlocked by default ignore SetUnlocked.
		if ((DefaultUnlocked))
			return;
		Unlocked = Set;
	}
	public void CheckChallengeLogic() {
		if (GetUnlocked()) {
			int challengesCount = challenges.Length;
			int challengesCompleted = 0;
			foreach (Challenge granted in challenges)
				challengesCompleted += System.Convert.ToInt32(granted.OnChallengeLogic() || granted.GetCompleted());
			// A map with no challenges gives 0 of 0 and counts as complete.
			Debug.Log("Challenges " + challengesCount + "/" + challengesCompleted);
			// Challenges completed on earlier calls count toward the total too.
			if (challengesCompleted == challengesCount) {
				Debug.Log("Challenges Completed. rewars");
				// Give Reward Challenges
				if (challengesRewardItem != null) {
				}	
			}
		}
	}
	public bool AllChallengesCompleteStatus () {
		int challengesCount = challenges.Length;
			int challengesCompleted = 0;
			foreach (Challenge granted in challenges)
				challengesCompleted += System.Convert.ToInt32(granted.GetCompleted());
			// Reads stored flags only; an empty challenge list returns true.
			if (challengesCompleted == challengesCount) {
				return true;
			}
			return false;
	}

	[System.Serializable]
	public class Challenge {
		public string name;
		public string challengeType; // Define 'LevelTimer','LevelKills','LevelScores','LevelPickUps'
		public int challengeDestination;
		public bool completed;
		public bool GetCompleted() {
			if (completed)
				return true;
			return false;
		}
		public void SetCompleted(bool Set) {
			completed = Set;
		}
		public bool OnChallengeLogic() {
			// Needs a global player that has PropScoring. Without one, or once the challenge is
			// completed, it returns false and changes nothing.
			PropScoring _scoring = Global.instance.GetGlobalPlayer().GetComponent<PropScoring>();
			if (_scoring != null && !GetCompleted()) {
				switch (challengeType) {
				case "LevelTimer":
					// The timer check passes at or under the target, e.g. a time of 90 against a
					// target of 120. The other types pass at or above their target. Unknown types
					// never complete.
					if (Global.instance.GetRoundTimer() <= challengeDestination) {
						SetCompleted(true);
						Debug.Log("ON LEVEL TIMER COMPLETED");
						return true;
					}
					break;
				case "LevelScores":
					if (_scoring.GetOnLevelScores() >= challengeDestination) {
						SetCompleted(true);
						Debug.Log("ON LEVEL SCORES: " + _scoring.GetOnLevelScores() + "/" + challengeDestination);
						return true;
					}
					break;
				case "LevelKills":
					if (_scoring.GetKillsOnLevel() >= challengeDestination) {
						SetCompleted(true);
						Debug.Log("ON LEVEL KILLS: " + _scoring.GetKillsOnLevel() + "/" + challengeDestination);
						return true;
					}
					break;	
				case "LevelPickUps":
					if (_scoring.GetPowersOnLevel() >= challengeDestination) {
						SetCompleted(true);
						Debug.Log("ON LEVEL PICKUPS: " + _scoring.GetPowersOnLevel() + "/" + challengeDestination);
						return true;
					}
					break;
				}
			}
			return false;
		}
	}
}
