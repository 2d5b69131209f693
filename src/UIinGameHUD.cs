/*
 * Drives the in-game heads-up display. Awake publishes the component as a static instance, and
 * Start switches widgets by game mode and caches the scoring and health components of the player
 * vehicle. Other code then pushes changes through methods such as UpdateUI, OnHealthChanged and
 * OnAmmoChange. Each Update recomputes canProject from the cinematic flag and the open panels, and
 * runs a tutorial countdown that pauses the game until Return or Space is pressed. OnGUI draws the
 * cursor and, only while canProject is true, target markers projected from world space into GUI
 * space.
 */
using UnityEngine;

public class UIinGameHUD : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so if several copies exist, the last one to wake overwrites it.
	/// </summary>
	public static UIinGameHUD instance;
	/// <summary>
	/// Compared with GetHealthProcent in OnHealthChanged: with the default 0.4, a health value of
	/// 0.3 enables the bar's colour tween and 0.5 disables it.
	/// </summary>
	public float criticalStateProcent = 0.4f;
	/// <summary>
	/// Counted down in place by Update, so it ends negative once the tutorial panel has been shown
	/// and is never restored.
	/// </summary>
	public float tutorialDelay = 2;
	/// <summary>
	/// Overwritten on every Update, so the inspector value only matters before the first frame.
	/// </summary>
	public bool canProject = true;
	public Camera UICamera;
	private PropScoring scoring;
	private FireableObject fire;
	public Vehicle vehicle;
	public Color baseColor;
	public GameObject projectionText;
	public UIPanel projectionPanel;
	public UILabel playerScoresLabel;
	public UILabel playerAmmoLabel;

	public UILabel BossLabel;
	public UILabel TabTOShop;
	public UILabel KillCount;
	public UISlider healthBar;
	public UIHealthBar healthBarv2;
	public UISlider ExpirienceBar;
	public UISlider healthBossBar;
	public UIButton saveButton;
	public UIButton saveButton2;
	public UISlider[] WaveIndicator;

	public UIPanel PlayerPanel;
	public UIPanel StartPanel;
	public UIPanel EndPanel;
	public UIPanel DeadPanel;
	public UIPanel WinPanel;
	public UIPanel MainMenuPanel;
	public UIPanel ScoreboardPanel;
	public UIPanel ScoreboardDeadPanel;
	public UIPanel WaveStarted;	
	public UIPanel WaveIndicatorPanel;
	public UILabel waveNumber;
	public UIPanel BossPanel;
	public UIPanel tutorialPanel;
	public UIPanel Achievements;
	public UIPanel PlayerWindow;
	public UIPanel BossFightPanel; 
	public UIPanel BossFightInitialPanel; 
	public UIPanel Killboard; 
	public UIPanel PauseMenuPanel;
	public UIPanel LoadingPanel;
	public UIPanel OptionsPanel;

	public Texture curTargetElement;
	public Texture secTargetElement;
	public Texture mouse;
	/// <summary>
	/// tutorialRelease turns true when the tutorial panel appears, and tutorialCompleted turns true
	/// when it is dismissed; the tutorial branch in Update stops running after the second.
	/// </summary>
	private bool tutorialRelease;
	private bool tutorialCompleted;
	public bool isCinematic; 

	public AudioClip bossFightHUDEnablesnd;
	public AudioClip bossFightHUDDisablesnd;

	public AudioClip WaveStartedSound;
	public AudioClip AchievementsSound;
	public AudioClip WinSound;
	public AudioClip LosSound;
	/// <summary>
	/// The returned audio handles are kept so that either scoreboard can destroy a still-playing
	/// win or loss sound.
	/// </summary>
	private AudioSource WinSounds;
	private AudioSource LosSounds;
	/// <summary>
	/// Once true, SaveNorronorStatsCompany sends nothing more.
	/// </summary>
	public bool sended;
	
	private void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (BB_GameMode.instance != null)
		{
			switch (BB_GameMode.instance.GetGameMode())
			{
				case BB_GameModeList.Campaign:
					break;
				case BB_GameModeList.Survival:
					// Survival resets Time.timeScale to 1, while Campaign leaves it as it is.
					Time.timeScale = 1; 
					break;

			}
			// The shop hint and the killboard show only in Survival, and the wave indicator only
			// in Campaign; without a BB_GameMode instance, the scene's own active states stay.
			TabTOShop.gameObject.SetActive(BB_GameMode.instance.GetGameMode() == BB_GameModeList.Survival);
			Killboard.gameObject.SetActive(BB_GameMode.instance.GetGameMode() == BB_GameModeList.Survival);
			WaveIndicatorPanel.gameObject.SetActive(BB_GameMode.instance.GetGameMode() == BB_GameModeList.Campaign);
		}
		if (vehicle != null)
		{
			// With no vehicle, these stay null and UpdateUI and OnHealthChanged do nothing.
			scoring = vehicle.GetComponent<PropScoring>();
			fire = vehicle.GetComponent<FireableObject>();
		}
		UpdateAllUI();
	}
	public void SetSinematic(bool isTrue)
	{
		isCinematic = isTrue; 
		PlayerPanel.gameObject.SetActive(!isTrue);
		if (!isTrue)
		{ 
			PlayerPanel.Refresh();
		}
	}
	void Update()
	{
		// Computed before the cinematic early return so that OnGUI also hides the markers during
		// cinematics.
		canProject =!isCinematic && !ScoreBoardISOpened() && !GetPlayerWindowStatus() && !MainMenuISOpened();
		if (isCinematic)
			return; 
		// Three steps: wait tutorialDelay seconds, show the panel and pause, then on Return or
		// Space hide it, unpause and never run again.
		if (Global.instance.TutorialEnabled() && !tutorialCompleted)
		{
			if (tutorialRelease)
			{
				if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
				{
					tutorialPanel.gameObject.SetActive(false);
					Global.instance.PauseGame(false,false);
					tutorialCompleted = true;
				}
			}
			else
			{
				tutorialDelay -= Time.deltaTime;
				if (tutorialDelay < 0)
				{
					tutorialPanel.gameObject.SetActive(true);
					Global.instance.PauseGame(true,false);
					tutorialRelease = true;
				}
			}

		}
	}

	public bool GetTutorialCompleted()
	{
		return tutorialCompleted;
	}
	public void UpdateAllUI()
	{
		UpdateUI();
		OnHealthChanged();
		OnAmmoChange();
	}
	public void UpdateUI()
	{
		if (scoring != null)
		{
			playerScoresLabel.text = scoring.GetScores().ToString();
			//animation
			playerScoresLabel.GetComponent<TweenScale>().Reset();
			playerScoresLabel.GetComponent<TweenScale>().Play();
			ExpirienceBar.value = scoring.GetLevelProcent();
			if (KillCount != null)
			{
				KillCount.text = scoring.GetKillsOnLevel().ToString();
				//animation
				KillCount.GetComponent<TweenScale>().Reset();
				KillCount.GetComponent<TweenScale>().Play();
			}
			
		}

	}
	public void DrawTargets(GameObject[] targets)
	{
	

		foreach (GameObject t in targets)
		{
			// Null entries and objects whose renderer is not visible get no marker.
			if (t != null && t.renderer.isVisible)
			{
				Vector3 projection = Projection(t.transform);
				Player pl = t.GetComponent<Player>();
				if (pl != null)
				{
					// Enemies, and every player when no vehicle is set, are red; teammates are
					// green.
					if (vehicle == null || pl.Player_GetTeam() != vehicle.GetPlayer().Player_GetTeam())
					{
						SetCustomColor(1, 0, 0);
					}
					else
					{
						SetCustomColor(0, 1, 0);
					}
					if (vehicle != null && vehicle.GetTarget() != null && t == vehicle.GetTarget().gameObject)
					{
					
						
						// Sin(Time.time * 50) swings between -1 and 1 many times a second and is
						// used as alpha, so the current target's marker flickers.
						float prd = Mathf.Sin(Time.time * 50);
						SetCustomColor(1, 0, 0, prd);
						DrawElement(curTargetElement, (int)projection.x, (int)projection.y);

					}
					else
						DrawElement(secTargetElement, (int)projection.x, (int)projection.y);

				}
				else
				{
					// Non-player targets go from opaque white at prd = 1 toward transparent red at
					// prd = 0.
					float prd = Mathf.Sin(Time.time * 50);
					SetCustomColor(1, 1 * prd, 1 * prd , prd);
					DrawElement(curTargetElement, (int)projection.x, (int)projection.y);
				}

			}
		}
	}

	public void DrawSingleTarget(GameObject t)
	{
		if (t != null)
		{
			Vector3 projection = Projection(t.transform);
			SetCustomColor(0, 1, 0);
			DrawElement(curTargetElement, (int)projection.x, (int)projection.y);
		}
	}
	/// <summary>
	/// Replaces all four channels of GUI.color, which then applies to every later GUI draw in the
	/// same OnGUI pass until it is set again.
	/// </summary>
	public Color SetCustomColor(float r, float g, float b, float a = 1)
	{
		Color color = GUI.color;
		color.r = r;
		color.g = g;
		color.b = b;
		color.a = a;
		GUI.color = color;
		return GUI.color;
	}
	public void DrawElement(Texture el, int x, int y, float aspect = 1.0f)
	{
		// Centres the texture on (x, y): a 32x32 texture at (100, 50) gets the rect (84, 34, 32,
		// 32). Odd sizes round down through integer division.
		GUI.DrawTexture(new Rect(x - el.width / 2, y - el.height / 2, el.width, el.height), el, ScaleMode.ScaleToFit, true, aspect);
	}

	public void DrawElementCenter(Texture el, int x, int y, float aspect = 1.0f)
	{
		// Uses the same centred rect as DrawElement, but scales with ScaleAndCrop instead of
		// ScaleToFit.
		GUI.DrawTexture(new Rect(x - el.width / 2, y - el.height / 2, el.width, el.height), el, ScaleMode.ScaleAndCrop, true, aspect);
	}

	public void OnHealthChanged()
	{
		if (fire != null)
		{
			float hpProcent = fire.GetHealthProcent();
			healthBarv2.val = hpProcent;
			// Reset first, then the colour tween runs only while health is under
			// criticalStateProcent.
			healthBar.foreground.GetComponent<TweenColor>().Reset();
			healthBar.foreground.GetComponent<TweenColor>().enabled = hpProcent < criticalStateProcent;
		}
	}

	public void OnAmmoChange()
	{
		if (vehicle != null)
		{
			int ammo = vehicle.GetMissilesAmmo();
			// Negative ammo counts show as 0.
			if (ammo < 0) ammo = 0;
			playerAmmoLabel.text = ammo.ToString();
			playerAmmoLabel.GetComponent<TweenScale>().Reset();
			playerAmmoLabel.GetComponent<TweenScale>().Play();
		}
	}


	public void BrightOn()
	{
		StartPanel.gameObject.SetActive(true);
		// Fades StartPanel from fully opaque to transparent over 5 seconds. BrightOff runs the
		// reverse in 2 seconds.
		TweenAlpha anim = StartPanel.GetComponent<TweenAlpha>();
		anim.from = 1;
		anim.to = 0;
		anim.duration = 5;
		anim.Reset();
		anim.Play();
	}
	public void BossFightPanelActive(bool isOn)
	{
		BossFightPanel.gameObject.SetActive(isOn); 
		BossFightInitialPanel.gameObject.SetActive(isOn); 
		if (isOn)
		{
			// Replays StartPanel's tween with whatever from, to and duration BrightOn or BrightOff
			// set last.
			TweenAlpha anim = StartPanel.GetComponent<TweenAlpha>();
			anim.Reset();
			anim.Play();

			if (bossFightHUDEnablesnd != null)
				BB_AudioSys.instance.Play(bossFightHUDEnablesnd, Camera.main.transform); 
		
		
		}
		else
			if (bossFightHUDDisablesnd != null)
				BB_AudioSys.instance.Play(bossFightHUDDisablesnd, Camera.main.transform); 
	}

	public void BrightOff()
	{
		StartPanel.gameObject.SetActive(true);
		TweenAlpha anim = StartPanel.GetComponent<TweenAlpha>();
		anim.from = 0;
		anim.to = 1;
		anim.duration = 2;
		anim.Reset();
		anim.Play();
	}
	public void StartBrightEnd()
	{
		StartPanel.gameObject.SetActive(false);
	}

	public void EndBrightEnd()
	{

	}
	public void OnScaleTweenEnd()
	{

	}
	/// <summary>
	/// The cursor is drawn before the canProject check, so it stays visible while menus are open.
	/// </summary>
	void OnGUI()
	{
		if (isCinematic)
		{
			return;
		}
		if (vehicle != null && vehicle.bossFightWith != null)
		{
			SetCustomColor(0, 1, 1, 1);
			// Mouse y has its origin at the bottom of the screen and GUI y at the top, so it is
			// flipped. During a boss fight the cursor is cyan and scaled to fit; otherwise it is
			// yellow and drawn with ScaleAndCrop.
			DrawElement(mouse, (int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y);
		}
		else
		{
			SetCustomColor(1, 1, 0);
			DrawElementCenter(mouse, (int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y);
		}
		if (!canProject) return;
		if (SpawnSystem.instance != null)
		{
			// ToArray takes a snapshot, so each loop walks a copy of each list.
			DrawTargets(SpawnSystem.instance.ObjectsList.ToArray());
			DrawTargets(SpawnSystem.instance.OtherList.ToArray());
		}
	}

	private Vector3 Projection(Transform p)
	{

		// With a screen height of 1080, a point at screen y 200 maps to GUI y 880. The z value
		// keeps the depth.
		Vector3 ret = Camera.main.WorldToScreenPoint(p.position);
		ret.y = Screen.height - ret.y;
		return ret;
	}
	static public void DrawRectangle(Rect rect, Color color, bool filled = false)
	{
		if (filled)
		{
			// Builds a 1x1 texture of the colour, stretches it over the rect and destroys it
			// straight after, on every call.
			var blackTexture = new Texture2D(1, 1);
			blackTexture.SetPixel(0, 0, color);
			blackTexture.wrapMode = TextureWrapMode.Repeat;
			blackTexture.Apply();

			GUI.DrawTexture(rect, blackTexture);
			Destroy(blackTexture);
		}
		else
		{
			// The unfilled branch draws the four edges of the rectangle.
			Drawing.DrawLine(new Vector2(rect.left, rect.top), new Vector2(rect.left + rect.width, rect.top), color, 1);
			Drawing.DrawLine(new Vector2(rect.left + rect.width, rect.top), new Vector2(rect.left + rect.width, rect.top + rect.height), color, 1);
			Drawing.DrawLine(new Vector2(rect.left + rect.width, rect.top + rect.height), new Vector2(rect.left, rect.top + rect.height), color, 1);
			Drawing.DrawLine(new Vector2(rect.left, rect.top + rect.height), new Vector2(rect.left, rect.top), color, 1);

		}
	}

	public void ProjectionText(string text, Vector3 position)
	{
		// The new label is parented to projectionPanel at scale 1.5, and UIGrid is then asked to
		// lay out its children again.
		GameObject newLabel = Instantiate(projectionText, projectionPanel.transform.position, projectionPanel.transform.rotation) as GameObject;
		newLabel.GetComponent<UIProjectionText>().SetProps(text, position);
		newLabel.transform.parent = projectionPanel.transform;
		newLabel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

		projectionPanel.GetComponent<UIGrid>().repositionNow = true;
	}

	public void EndGameFail(bool isTrue = true)
	{
		DeadPanel.gameObject.SetActive(isTrue);
		if (isTrue && LosSound != null)
		{
			// The handle is kept so a scoreboard can stop this sound later.
			LosSounds = BB_AudioSys.instance.Play(LosSound, Camera.main.transform);
		}
	}
	public void EndGameWin(bool isTrue = true)
	{
		WinPanel.gameObject.SetActive(isTrue);
		if (isTrue && WinSound != null)
		{
			WinSounds = BB_AudioSys.instance.Play(WinSound, Camera.main.transform);
		}
	}

	public void AchievementsUnlock(string title, string text, string targetText, Texture tex)
	{
		Achievements.gameObject.SetActive(true);
		Achievements.gameObject.GetComponent<UIAchievements>().Unlock(title, text, targetText, tex);

		if (AchievementsSound != null)
		{
			BB_AudioSys.instance.Play(AchievementsSound, Camera.main.transform);
		}

	}

	public void OpenMainMenu(bool isTrue = true)
	{
		MainMenuPanel.gameObject.SetActive(isTrue);
		// The options sub-panel closes whether the menu is opening or closing.
		OptionsPanel.gameObject.SetActive(false);
		// The tween is always reset, but it plays only when the menu opens.
		MainMenuPanel.GetComponent<TweenAlpha>().Reset();
		if (isTrue)
		{

			MainMenuPanel.GetComponent<TweenAlpha>().Play();
		}
	}

	public void OpenScoreboard(bool isTrue = true)
	{
		ScoreboardPanel.gameObject.SetActive(isTrue);
		ScoreboardPanel.GetComponent<TweenAlpha>().Reset();
		if (isTrue)
		{
			ScoreboardPanel.GetComponent<TweenAlpha>().Play();
			// Opening switches to the shop music track. The win and loss sounds are destroyed even
			// when the scoreboard is being closed.
			BB_AudioSys.instance.PlayShopTrack();
		}
		if (WinSounds != null)
		{
			Destroy(WinSounds);
			WinSounds = null;
		}
		if (LosSounds != null)
		{
			Destroy(LosSounds);
			LosSounds = null;
		}
		

	}
	public void OpenDeadScoreboard(bool isTrue = true)
	{
		ScoreboardDeadPanel.gameObject.SetActive(isTrue);
		ScoreboardDeadPanel.GetComponent<TweenAlpha>().Reset();
		if (isTrue)
		{
			ScoreboardDeadPanel.GetComponent<TweenAlpha>().Play();
			BB_AudioSys.instance.PlayShopTrack();
		}
		if (WinSounds != null)
		{
			Destroy(WinSounds);
			WinSounds = null;
		}
		if (LosSounds != null)
		{
			Destroy(LosSounds);
			LosSounds = null;
		}

	}

	public bool MainMenuISOpened()
	{
		// Reads the GameObject's own active flag, not whether it is active in the hierarchy.
		return MainMenuPanel.active;
	}

	public bool ScoreBoardISOpened()
	{
		return ScoreboardPanel.active || ScoreboardDeadPanel.active;
	}

	public bool CanOpenMenu()
	{
		// The menu may open only when neither end panel nor the player window is showing.
		return (!WinPanel.active && !DeadPanel.active && !GetPlayerWindowStatus());
	}
	public bool TutorialIsOpened()
	{
		return tutorialPanel.active;
	}


	public void CallExitGame()
	{
		Global.instance.ExitToMainMenu();
	}

	public void CallRestartGame()
	{
		Global.instance.RepeatLevel();
	}

	public void CallShowOption()
	{
		OptionsPanel.gameObject.SetActive(true);
	}

	public void CallContinue()
	{
		// Toggles the pause state rather than forcing an unpause, then hides the main menu.
		Global.instance.TooglePause();
		OpenMainMenu(false);
	}
	public void UIStartWave(int waveNum)
	{

		if (WaveStarted != null)
		{
			WaveStarted.gameObject.SetActive(true);
			waveNumber.text = waveNum.ToString();
			if (WaveStartedSound != null)
			{
				BB_AudioSys.instance.Play(WaveStartedSound, Camera.main.transform); 
			}
		}
	}

	public void EnableBossHPBar(string name , bool isTrue = true)
	{
		if (BossPanel != null)
		{
			BossPanel.gameObject.SetActive(isTrue);
			BossLabel.text = name; 
		}
	}

	public void ChangeBossHP(float value)
	{
		healthBossBar.value = value; 
		healthBossBar.ForceUpdate();
	}

	public void SetWaveProcent(int index, float procent)
	{ 
		// Indices past the end of WaveIndicator are ignored.
		if(index < WaveIndicator.Length)
		{
			WaveIndicator[index].value = procent; 
			WaveIndicator[index].ForceUpdate();

		}

	}
	public void OpenPauseMenu(bool status = true )
	{
		PauseMenuPanel.gameObject.SetActive(status);
	}

	public bool PauseMenuIsOPened()
	{
		return PauseMenuPanel.active;
	}
	
	public void ShowPlayerWindow(bool isTrue)
	{
		PlayerWindow.gameObject.SetActive(isTrue);

		if (isTrue)
		{
			TweenAlpha anim = PlayerWindow.GetComponent<TweenAlpha>();
			if (anim != null)
			{
				anim.Reset();
				anim.Play();
			}
		}
	}
	public bool GetPlayerWindowStatus()
	{
		return PlayerWindow.gameObject.active;
	}
	
	public void CloseStatWindow()
	{
		if (BB_GameMode.instance != null)
		{
			switch (BB_GameMode.instance.GetGameMode())
			{
				// Campaign moves to the next level; Survival closes the player window and
				// unpauses. Without a game mode, it also moves to the next level.
				case BB_GameModeList.Campaign:
					if (SpawnSystem.instance != null)
					{
						SpawnSystem.instance.ToNextLevel();
					}
					break;
				case BB_GameModeList.Survival:
					ShowPlayerWindow(false);
					Global.instance.PauseGame(false, false);
					break;

			}
		}
		else
		{
			SpawnSystem.instance.ToNextLevel();
		}
	}
	public bool CanProject()
	{
		return canProject;
	}
	
	public void ShowLoading()
	{
		LoadingPanel.gameObject.SetActive(true);
	}

	public void SaveNorronorStatsCompany()
	{
		// Survival sends Global.instance.roundKills with 9 and "Survival". Other modes send the
		// global player's scores, or roundtotalScores when there is no player, with the loaded
		// level index.
		if (!sended && BB_GameMode.instance != null)
		{
			if (BB_GameMode.instance.GetGameMode() == BB_GameModeList.Survival)
			{
				if (ExampleScript.norronor != null)
				{
					ExampleScript.norronor.theSaveHighScores(Global.instance.roundKills, 9, "Survival");
				}
				Debug.Log("Saved");
			}
			else
			{
				if (ExampleScript.norronor != null)
				{
					Player pl = Global.instance.GetGlobalPlayer();
					if (pl != null)
					{
						PropScoring pr = pl.GetComponent<PropScoring>();

						ExampleScript.norronor.theSaveHighScores(pr.GetScores(), Application.loadedLevel, "");
						Debug.Log("scores: " + pr.GetScores() + " / " + BB_ScoreSystem.instance.GetMapDisplayName(Application.loadedLevel));
					}
					else
					{
						ExampleScript.norronor.theSaveHighScores(Global.instance.roundtotalScores, Application.loadedLevel, "");
						Debug.Log("scores: " + Global.instance.roundtotalScores + " / " + BB_ScoreSystem.instance.GetMapDisplayName(Application.loadedLevel));
					}
				}
				

				
				Debug.Log("Saved");
			}
		}
		// Runs even when nothing was sent, such as with no BB_GameMode instance, so saving is
		// offered only once per HUD.
		sended = true;
		saveButton.enabled = false;
		saveButton2.enabled = false;
	}
	public void CallNextLevel()
	{
		// Hands over to SpawnSystem to advance.
		SpawnSystem.instance.NextStep();
	}
}
