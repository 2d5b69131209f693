/*
 * Drives the start menu. It shows one panel at a time with a fade, starts campaign, continue or
 * survival play, and shows a loading bar while the chosen scene streams in. Each start path sets
 * the game mode on the persistent BB_GameMode, then LoadingLevel hides all panels and loads the
 * scene. Continue and survival rely on BB_ScoreSystem for unlock state. BB_GameMode.CheckWin
 * reaches CallWin through the instance set in Awake.
 */
using UnityEngine;

public class BB_MainMenu : MonoBehaviour {
	
	// Main Start Menu Script
	
	public static BB_MainMenu instance;
	public UIPanel MainPanel;
	public UIPanel OptionsPanel;
	public UIPanel CreditsPanel;
	public UIPanel HelpPanel;
	public UIPanel SinglePlayerMenu;
	public UIPanel WinPanel;
	public UIButton SurvivalMode;
	public UIMainLoadingScreen LoadingScreen;
	
	public int companyStartLevel = 1;
	public bool BlockSurvival = true;
	
	private bool loadingInitial;
	private int loadingLevel;
	
	void Awake () {
		instance = this;
	}
	
	void Start () {
		Screen.showCursor = true;
		CheckSurvivalStatus();
	}
	
	void Update () {
		// Forces normal speed every frame, whatever time scale a previous scene left.
		Time.timeScale = 1f;
		UpdateLoading();
	}
	
	public void StartCustomLevel(int index) {
		BB_GameMode.instance.SetGameMode(BB_GameModeList.Campaign);
		loadingLevel = index;
		LoadingLevel(loadingLevel);
	}
	
	public void ContinueGame() {
		if (BB_ScoreSystem.instance != null) {
			for (int i=0;i<BB_ScoreSystem.instance.Maps.Length;i++) {
			// Finds the first unlocked map whose next map is locked. Example: unlock states {yes,
			// yes, no, no} start Maps[1]. If every map is unlocked, the last pass takes the else
			// branch and starts the final map.
			if (BB_ScoreSystem.instance.Maps.Length > i+1){
				if (BB_ScoreSystem.instance.Maps[i].GetUnlocked() && !BB_ScoreSystem.instance.Maps[i+1].GetUnlocked()) {
					// If no map is unlocked, nothing starts.
					StartCustomLevel(BB_ScoreSystem.instance.Maps[i].levelIndex); // Start level before locked
					break;	
				}
			}
			else if (BB_ScoreSystem.instance.Maps[i].GetUnlocked()) // Last Map & Unlocked
			{
				BB_GameMode.instance.SetGameMode(BB_GameModeList.Campaign);
				StartCustomLevel(BB_ScoreSystem.instance.Maps[BB_ScoreSystem.instance.Maps.Length-1].levelIndex); // Start level as last
				break;	
			}
			}
		}
	}
	
	public void StartCompany() {
		BB_GameMode.instance.SetGameMode(BB_GameModeList.Campaign);
		loadingLevel = companyStartLevel; // this for form a selection
		LoadingLevel(loadingLevel);
	}
	
	public void StartSurvival() {
		BB_GameMode.instance.SetGameMode(BB_GameModeList.Survival);
		// Survival always loads scene index 10.
		loadingLevel = 10; // Survival Mode Level
		LoadingLevel(loadingLevel);
	}
	
	void CheckSurvivalStatus () {
		if (BlockSurvival) {
			// The button is disabled only when the lock check is on and the score system reports
			// survival as locked.
			bool Status = BB_ScoreSystem.instance.GetSurvivalUNlock();
			if (!Status) {
				SurvivalMode.isEnabled = false;
				SurvivalMode.UpdateColor(false,false);
			}
		}
	}
	
	void LoadingLevel (int level) {
		DisableAllPanels();
		loadingInitial = true;
		loadingLevel = level;
		LoadingScreen.gameObject.SetActive(true);
		// Loading starts at once. UpdateLoading then keeps calling LoadLevel each frame once the
		// level can be loaded.
		Application.LoadLevel(loadingLevel);	
	}
	
	void UpdateLoading() {
		if (!loadingInitial)
			return;
		// Stream progress runs from 0 to 1.
		LoadingScreen.SetProgressBar(Application.GetStreamProgressForLevel(loadingLevel));
		if (Application.CanStreamedLevelBeLoaded(loadingLevel))
			Application.LoadLevel(loadingLevel);		
	}
	
	/// <summary>
	/// Passing false shows every assigned panel instead; panels left unassigned are skipped.
	/// </summary>
	void DisableAllPanels(bool isDisable = true) {
		if (MainPanel != null)
			MainPanel.gameObject.SetActive(!isDisable);
		if (OptionsPanel != null)
			OptionsPanel.gameObject.SetActive(!isDisable);
		if (CreditsPanel != null)
			CreditsPanel.gameObject.SetActive(!isDisable);
		if (HelpPanel != null)
			HelpPanel.gameObject.SetActive(!isDisable);
		if (SinglePlayerMenu != null)
			SinglePlayerMenu.gameObject.SetActive(!isDisable);
		if (WinPanel != null)
					WinPanel.gameObject.SetActive(!isDisable);
	}
	
	public void CallOptions() {
		DisableAllPanels();
		OptionsPanel.gameObject.SetActive(true);
		TweenAlpha alphaFade = OptionsPanel.GetComponent<TweenAlpha>();
		if (alphaFade != null) {
			// Calling Reset before Play restarts the fade from its start value each time the panel
			// opens.
			alphaFade.Reset();
			alphaFade.Play();
		}
	}
	
	public void CallHelp() {
		DisableAllPanels();
		HelpPanel.gameObject.SetActive(true);
		TweenAlpha alphaFade = HelpPanel.GetComponent<TweenAlpha>();
		if (alphaFade != null) {
			alphaFade.Reset();
			alphaFade.Play();
		}
	}
	
	public void CallWin() {
		DisableAllPanels();
		WinPanel.gameObject.SetActive(true);
		TweenAlpha alphaFade = WinPanel.GetComponent<TweenAlpha>();
		if (alphaFade != null) {
			alphaFade.Reset();
			alphaFade.Play();
		}
	}
	
	public void CallCredits() {
		DisableAllPanels();
		CreditsPanel.gameObject.SetActive(true);
		TweenAlpha alphaFade = CreditsPanel.GetComponent<TweenAlpha>();
		if (alphaFade != null) {
			alphaFade.Reset();
			alphaFade.Play();
		}
	}
	
	public void CallBack() {
		DisableAllPanels();
		MainPanel.gameObject.SetActive(true);
		TweenAlpha alphaFade = MainPanel.GetComponent<TweenAlpha>();
		if (alphaFade != null) {
			alphaFade.Reset();
			alphaFade.Play();
		}
	}
	
	public void CallSinglePlayr() {
		DisableAllPanels();
		SinglePlayerMenu.gameObject.SetActive(true);
		TweenAlpha alphaFade = SinglePlayerMenu.GetComponent<TweenAlpha>();
		if (alphaFade != null) {
			alphaFade.Reset();
			alphaFade.Play();
		}
	}
	
	public void CallMoreGames() {
		// In the web player the page opens the link through script; other platforms open it in the
		// system browser.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
			Application.ExternalEval("window.open('http://www.miniclip.com/games/en/')");
		else
			Application.OpenURL("http://www.miniclip.com/games/en/");
	}
	
	public void TriggerDiffSettings() {
		BB_GameMode.instance.SetChangeDifficle();
	}
	
	public void CallLeaders() {
		// Does nothing when the high-score object is absent.
		if (ExampleScript.miniclip != null)
			ExampleScript.miniclip.ShowHighScores();
	}
	
	public void ToogleFullScreen() {
		if (BB_Configs.instance != null)
			BB_Configs.instance.ToogleFullScreen();
	}
	
	public void UnlockBronzeAward() {
		ExampleScript.miniclip.GiveAward(4640);
	}
	
	public void UnlockBronzeAward2() {
		ExampleScript.miniclip.GiveAward(4638);
	}
	
	public void UnlockBronzeAward3() {
		ExampleScript.miniclip.GiveAward(4636);
	}
}
