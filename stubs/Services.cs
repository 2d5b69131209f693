// Stand-ins for outside code the scripts call: the camera image effects (a renderer's part; the
// graphics setting only switches them on and off), the game portal's high-score and award
// services (kept here and printed; nothing leaves the machine) and the Drawing line helper
// (recorded with the GUI stand-in).
using System.Collections.Generic;
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour { }

public class ContrastEnhance : MonoBehaviour { }

public class ExampleScript : MonoBehaviour {
	public static Portal miniclip;
	public static Boards norronor;

	// The services outlive the menu scene, so the scores sent in a level are there to show.
	void Awake () {
		if (miniclip == null) miniclip = new Portal();
		if (norronor == null) norronor = new Boards();
	}

	public class Portal {
		public List<int> awards = new List<int>();
		public bool gold;

		public void ShowHighScores () {
			foreach (KeyValuePair<int, List<int>> b in norronor.scores)
				Debug.Log("High scores, board " + b.Key + ": " + string.Join(", ", b.Value));
		}
		public void GiveAward (int award) {
			awards.Add(award);
			Debug.Log("Award " + award);
		}
		public void UnlockGoldAward () {
			gold = true;
			Debug.Log("Gold award");
		}
	}

	public class Boards {
		public SortedDictionary<int, List<int>> scores = new SortedDictionary<int, List<int>>();
		public bool silver;

		public void theSaveHighScores (int score, int board, string mode) {
			if (!scores.ContainsKey(board)) scores[board] = new List<int>();
			scores[board].Add(score);
			Debug.Log("High score " + score + " to board " + board + " " + mode);
		}
		public void UnlockSilverAward () {
			silver = true;
			Debug.Log("Silver award");
		}
	}
}

public static class Drawing {
	public static void DrawLine (Vector2 a, Vector2 b, Color color, float width) {
		GUI.Record("Line", new Rect(a.x, a.y, b.x - a.x, b.y - a.y), null, null, color);
	}
}
