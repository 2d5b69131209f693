/*
 * Xunit tests of the main menu and of the moves between menu and levels: panel switching, campaign
 * start and continue, the survival unlock, difficulty, options, full screen, portal links, the map
 * screen and the win screen. They drive the game through World's Type commands, then check panels
 * with Active and Labels. Results come from game singletons, Application.loadedLevel, Screen,
 * QualitySettings and the Engine log.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : World {
	/// <summary>
	/// Listing the menu panels lets panels.Where(Active) assert that exactly one of them is
	/// showing.
	/// </summary>
	static readonly string[] panels = { "MainPanel", "OptionsPanel", "CreditsPanel", "HelpPanel", "SinglePlayerMenu", "WinPanel" };

	[Fact]
	public void EachMenuButtonShowsOnlyItsPanelAndFadesItIn () {
		string[][] buttons = { new[] { "CallOptions", "OptionsPanel" }, new[] { "CallHelp", "HelpPanel" },
			new[] { "CallCredits", "CreditsPanel" }, new[] { "CallSinglePlayr", "SinglePlayerMenu" }, new[] { "CallBack", "MainPanel" } };
		foreach (string[] b in buttons) {
			// Each click must leave only its own panel active and restart its TweenAlpha from
			// factor 0.
			Type("frames 30", "click BB_MainMenu " + b[0]);
			Assert.Equal(new[] { b[1] }, panels.Where(Active));
			TweenAlpha fade = GameObject.Find(b[1]).GetComponent<TweenAlpha>();
			Assert.True(fade.enabled);
			Assert.Equal(0f, fade.factor);
		}
	}

	[Fact]
	public void StartingTheCampaignShowsTheLoadingScreenThenTheFirstMap () {
		BB_GameMode.instance.SetGameMode(1);
		// Application.LoadLevel only records Engine.pendingLevel, so the loading screen shows at
		// once and the level is checked a frame later.
		Type("click BB_MainMenu StartCompany");
		Assert.True(Active("LoadingScreen"));
		Assert.False(Active("MainPanel"));
		Type("frames 1");
		Assert.Equal(BB_MainMenu.instance.companyStartLevel, Application.loadedLevel);
		Assert.Equal(BB_GameModeList.Campaign, BB_GameMode.instance.GetGameMode());
	}

	[Fact]
	public void ContinueStartsTheLastMapBeforeTheFirstLockedOne () {
		// With the first map locked, Continue stays in the menu. Unlocking 3, 4 and 6 leaves 5
		// locked, so Continue loads 4. With 2 through 9 unlocked it loads 9.
		BB_ScoreSystem.instance.Maps[0].DefaultUnlocked = false;
		Type("click BB_MainMenu ContinueGame", "frames 1");
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		BB_ScoreSystem.instance.Maps[0].DefaultUnlocked = true;
		BB_ScoreSystem.instance.UnlockLevel(3, false);
		BB_ScoreSystem.instance.UnlockLevel(4, false);
		BB_ScoreSystem.instance.UnlockLevel(6, false);
		Type("click BB_MainMenu ContinueGame", "frames 1");
		Assert.Equal(4, Application.loadedLevel);
		Type("click UIinGameHUD CallExitGame", "frames 1");
		for (int level = 2; level <= 9; level++) BB_ScoreSystem.instance.UnlockLevel(level, false);
		Type("click BB_MainMenu ContinueGame", "frames 1");
		Assert.Equal(9, Application.loadedLevel);
	}

	[Fact]
	public void SurvivalStaysLockedUntilACampaignWin () {
		Type("frames 1");
		Assert.False(BB_MainMenu.instance.SurvivalMode.isEnabled);
		// A campaign win on level 2 enables the Survival button, and survival runs on level 10.
		Play(2);
		Win();
		Type("click UIinGameHUD CallExitGame", "frames 1");
		Assert.True(BB_MainMenu.instance.SurvivalMode.isEnabled);
		Type("click BB_MainMenu StartSurvival", "frames 1");
		Assert.Equal(10, Application.loadedLevel);
		Assert.Equal(BB_GameModeList.Survival, BB_GameMode.instance.GetGameMode());
	}

	[Fact]
	public void DifficultyScalesHealthAndKillMoney () {
		SavedShip("Hawk");
		Type("click BB_MainMenu CallSinglePlayr", "frames 1", "set DifficultSettings HARD", "click BB_MainMenu TriggerDiffSettings");
		Assert.Equal(BB_GameMode.modes.hard, BB_GameMode.instance.GetDifficluMode());
		Play(2);
		// On hard the Hawk's hull has 112 maximum health and an enemy has 60. Each kill pays 24,
		// so the score equals 24 times the kills.
		Assert.Equal(112, Hull.healthMax);
		GameObject enemy = NextEnemy();
		Type("frames 1");
		Assert.Equal(60, enemy.GetComponent<FireableObject>().healthMax);
		ShootDown(enemy);
		Assert.True(Scores.GetKills() > 0);
		Assert.Equal(24 * Scores.GetKills(), Scores.GetScores());
	}

	[Fact]
	public void OptionsSetQualityEffectsAndSoundAndShowThemAgain () {
		Type("frames 2");
		Assert.Equal(1, QualitySettings.level);
		Assert.NotNull(BB_AudioSys.instance._soundTrackCurrent);
		// LOW graphics with music and effects off set quality level 0, turn off both camera
		// effects, drop the soundtrack and make Play return null.
		Type("click BB_MainMenu CallOptions", "frames 1", "set GraphicsSettings LOW", "set MusicCheckBox false", "set SfxCheckBox false",
			"click UIOptions OnSettingChanged", "frames 2");
		Assert.Equal(0, QualitySettings.level);
		Assert.False(Camera.main.GetComponent<AntialiasingAsPostEffect>().enabled);
		Assert.False(Camera.main.GetComponent<ContrastEnhance>().enabled);
		Assert.Null(BB_AudioSys.instance._soundTrackCurrent);
		Assert.Null(BB_AudioSys.instance.Play(new AudioClip("Click", 1), Camera.main.transform));
		// The settings survive a level and show again in the options panel. ToogleSound turns
		// effects back on and the soundtrack returns.
		Type("click BB_MainMenu StartCompany", "frames 2", "click UIinGameHUD CallExitGame", "frames 1");
		Assert.False(Camera.main.GetComponent<ContrastEnhance>().enabled);
		Type("click BB_MainMenu CallOptions");
		Assert.Equal("LOW", BB_MainMenu.instance.OptionsPanel.GetComponent<UIOptions>().GraphicsSettings.value);
		Assert.False(BB_MainMenu.instance.OptionsPanel.GetComponent<UIOptions>().MusicCheckBox.value);
		Type("click BB_Configs ToogleSound", "frames 2");
		Assert.True(BB_Configs.instance.GetSoundFXEnabled());
		Assert.NotNull(BB_AudioSys.instance._soundTrackCurrent);
	}

	[Fact]
	public void FullScreenTogglesWithTheResolution () {
		// Each check waits a frame because Screen holds the request until Apply runs. Full screen
		// takes 1920, the fixed currentResolution width. Windowed mode comes back at 950, not the
		// 960 that Screen.Reset starts with.
		Type("click BB_MainMenu ToogleFullScreen", "frames 1");
		Assert.True(Screen.fullScreen);
		Assert.Equal(1920, Screen.width);
		Type("click BB_MainMenu ToogleFullScreen", "frames 1");
		Assert.False(Screen.fullScreen);
		Assert.Equal(950, Screen.width);
	}

	[Fact]
	public void PortalLinksOpenTheGamesPageShowTheScoresSentAndGiveAwards () {
		Play(3);
		// The 120 given to ProcessAwarding is what the last log line reports for board 3. The
		// checks read the third-last and last lines, so they depend on how many lines each later
		// click writes.
		Scores.ProcessAwarding(120, 0, 0, 0, 0, true);
		Hull.Damage(1000);
		Type("frames 2", "click UIinGameHUD SaveNorronorStatsCompany", "click UIinGameHUD CallExitGame", "frames 1",
			"click BB_MainMenu CallMoreGames", "click BB_MainMenu UnlockBronzeAward2", "click BB_MainMenu CallLeaders");
		Assert.StartsWith("OpenURL: http", Engine.Log[Engine.Log.Count - 3]);
		Assert.Contains(4638, ExampleScript.miniclip.awards);
		Assert.Equal("High scores, board 3: 120", Engine.Log.Last());
	}

	[Fact]
	public void MapScreenMovesOverUnlockedMapsAndShowsTheirRecords () {
		BB_ScoreSystem s = BB_ScoreSystem.instance;
		s.UnlockLevel(3, false);
		// 250 money and 75 seconds for map 3 appear as $250 and 00:01:15, since 75 s is 1 min 15
		// s.
		s.OnMapLogic(3, 250, 75);
		s.Maps[1].challenges[0].completed = true;
		Type("click BB_MainMenu CallSinglePlayr", "frames 1");
		string map = Labels("UISinglePlayer");
		Assert.Contains("MapNameLabel: Asteroid Belt", map);
		Assert.Contains("MapProgressLabel: 2 / 8", map);
		Assert.Contains("ScoreRecordLabel: [ffff00]$[ffffff]250", map);
		Assert.Contains("TimeRecordLabel: 00:01:15", map);
		Assert.Contains("RewardName: Swarm", map);
		UIToggle[] done = BB_MainMenu.instance.SinglePlayerMenu.GetComponent<UISinglePlayer>().Toogles;
		Assert.True(done[0].value);
		Assert.False(done[1].value);
		Type("click UISinglePlayer SwitchNextMap");
		Assert.Contains("MapNameLabel: Outpost", Labels("UISinglePlayer"));
		Type("click UISinglePlayer SwitchPrevMap");
		Assert.Contains("MapNameLabel: Asteroid Belt", Labels("UISinglePlayer"));
		// HELL shows its money bonus at once. After a level played on HELL, ScoreGain3 is active
		// again, so the choice is kept.
		Type("set DifficultSettings HELL");
		Assert.Contains("ScoreGain3: HELL: money x1.5", Labels("UISinglePlayer"));
		Assert.False(Active("ScoreGain1"));
		Type("click BB_MainMenu TriggerDiffSettings", "click UISinglePlayer StartSelectedLevel", "frames 1");
		Assert.Equal(3, Application.loadedLevel);
		Type("click UIinGameHUD CallExitGame", "frames 1", "click BB_MainMenu CallSinglePlayr");
		Assert.True(Active("ScoreGain3"));
	}

	[Fact]
	public void BeatingTheLastBossOpensTheMenuOnTheWinPanelOnce () {
		Play(9);
		Win();
		Assert.True(BB_GameMode.instance.gameIsWinned);
		// Two Returns after the last boss restore timeScale 1. The menu opens on the win panel
		// alone once, and after another campaign run it opens on the main panel.
		Type("key Return", "key Return");
		Assert.Equal(1f, Time.timeScale);
		Type("frames 1");
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Assert.Equal(new[] { "WinPanel" }, panels.Where(Active));
		Type("click BB_MainMenu StartCompany", "frames 2", "click UIinGameHUD CallExitGame", "frames 1");
		Assert.Equal(new[] { "MainPanel" }, panels.Where(Active));
	}
}
