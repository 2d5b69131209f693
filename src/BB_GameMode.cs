/*
 * Holds gameplay settings that outlive scene loads. These are the per-difficulty HP, score and
 * player HP multipliers, the chosen game mode and difficulty, and a win flag. Difficulty is read
 * by name from a menu popup. After each level load, a set win flag opens the main menu's win panel
 * if that menu exists.
 */
using UnityEngine;

public class BB_GameMode : MonoBehaviour {
	
	// Core for storing a settings to gameplay
	
	public static BB_GameMode instance;
	
	[Range(0f,3f)]	
	public float DiffHellHPMultyply = 2f;
	[Range(0f,3f)]	
	public float DiffHardHPMultyply = 1.5f;
	[Range(0f,3f)]	
	public float DiffNormalHPMultyply = 1f;
	[Range(0f,3f)]	
	public float DiffEasyHPMultyply = 0.7f;
	
	[Range(0f,3f)]	
	public float DiffHellScoreMultyply = 1.5f;
	[Range(0f,3f)]	
	public float DiffHardScoreMultyply = 1.2f;
	[Range(0f,3f)]	
	public float DiffNormalScoreMultyply = 1f;
	[Range(0f,3f)]	
	public float DiffEasyScoreMultyply = 0.8f;
	
	[Range(0f,3f)]	
	public float DiffHellPlayerHP = 0.7f;
	[Range(0f,3f)]	
	public float DiffHardPlayerHP = 0.8f;
	[Range(0f,3f)]	
	public float DiffNormalPlayerHP = 1f;
	[Range(0f,3f)]	
	public float DiffEasyPlayerHP = 2f;
	
	public int gameMode;
	/// <summary>
	/// Holds one of the values in modes; defaults to normal.
	/// </summary>
	public int difficluMode = modes.normal;
	public bool gameIsWinned;
	
	// The difficluMode values.
	public class modes {
		public const int easy = 0;
		public const int normal = 1;
		public const int hard = 2;
		public const int hell = 3;
	}
	
	void Awake () {
		if (instance == null) {
			DontDestroyOnLoad(transform.gameObject);
			instance = this;
		} else {
			Destroy(this.gameObject);	
		}
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	void OnLevelWasLoaded() {
	    CheckWin();    
	}
	
	public void SetChangeDifficle() {
		GameObject diffMenu = GameObject.Find("DifficultSettings");
		if (diffMenu != null) {
			UIPopupList diffuList = diffMenu.GetComponent<UIPopupList>();
			if (diffuList != null)
				switch (diffuList.value) {
					case "HELL":
						difficluMode = modes.hell;
						break;
					case "HARD":
						difficluMode = modes.hard;
						break;
					case "NORMAL":
						difficluMode = modes.normal;
						break;
					case "EASY":
						difficluMode = modes.easy;
						break;
				}
		}
	}
	
	public void SetGameMode(int mode) {
		gameMode = mode;
	}
	public int GetGameMode() {
		return gameMode;
	}
	
	public int GetDifficluMode() {
		return difficluMode;
	}
	
	public void CheckWin() {
		if (gameIsWinned)
			if(BB_MainMenu.instance != null) {
				BB_MainMenu.instance.CallWin();
				gameIsWinned = false;
			}
	}
}
