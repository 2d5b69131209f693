/*
 * Drives the game through World's menu and input commands to check campaign progress end to end:
 * waves, winning, saving, survival mode, the store, statistics, achievements, challenges,
 * high-score sending, the player window and effect lifetimes. Each test starts at the menu that
 * World's constructor loads, enters a map with Play, often clears it with Win, and then reads
 * state through the singletons or the label text under a named object. Tests that check saved data
 * first point PlayerPrefs at a temp file, read it back and delete it. OpenShopAfterWinning is the
 * shared route into the store.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : World {
	[Fact]
	public void WavesSpawnTheirQuotaCappedShowTheirHintAndReloadWhenCleared () {
		// Scene 2 keeps its records in Maps[0] and scene 3 in Maps[1], so the map index is the
		// scene number minus two.
		Play(2);
		// Invulnerability keeps the player alive through the 300 idle frames and the shooting
		// loop.
		Hull.SetUnverable(true);
		Wave first = SpawnSystem.instance.WaveList[0];
		Assert.Contains("WaveNumber: 1", Labels("WaveStarted"));
		// After 300 frames the first wave must have stopped at its cap, counted both as live
		// enemies and in spawnedOnThisWave, with the first indicator at 2/3.
		Type("frames 300");
		Assert.Equal(first.GetSpawnMaximum(), Enemies.Length);
		Assert.Equal(first.GetSpawnMaximum(), SpawnSystem.instance.spawnedOnThisWave);
		Assert.Equal(2f / 3f, UIinGameHUD.instance.WaveIndicator[0].value, 3);
		Type("hold Mouse1", "frames 40", "up Mouse1");
		while (SpawnSystem.instance.waveIndex == 0) ShootDown(NextEnemy());
		Assert.Equal(10, Player.vehicle.GetMissilesAmmo());
		Assert.Equal(3, Scores.GetKillsOnLevel());
		// The next wave's start label appears only after two more frames.
		Type("frames 2");
		Assert.Contains("WaveNumber: 2", Labels("WaveStarted"));
	}

	[Fact]
	public void WinningAMapKeepsRecordsUnlocksAndSavesAndROrReturnGoOn () {
		// The temp file receives every save, so the text checked at the end comes from this run
		// only.
		string file = Path.GetTempFileName();
		PlayerPrefs.Open(file);
		Play(2);
		Win();
		int earned = Scores.GetOnLevelScores();
		// The total gets a fifth of the level score on top, using integer division: 503 earned
		// gives 503 + 100 = 603.
		Assert.Equal(earned + earned / 5, Scores.GetScores());
		Assert.True(Active("WinPanel"));
		Assert.NotNull(GameObject.Find("Audio: Win"));
		Map map = BB_ScoreSystem.instance.Maps[0];
		Assert.Equal(earned, map.scoreRecord);
		Assert.True(map.timeRecord > 0);
		Assert.True(BB_ScoreSystem.instance.Maps[1].GetUnlocked());
		Type("key Return", "frames 60");
		Assert.True(Active("ScoreboardPanel"));
		// Only the seconds of the round timer are formatted, as two digits, so a 7.9 second round
		// must read "00:00:07".
		Assert.Equal("00:00:" + ((int)Global.instance.GetRoundTimer()).ToString("00"), UIinGameHUD.instance.ScoreboardPanel.GetComponent<UIScoreboard>().roundTimer.text);
		Assert.InRange(UIinGameHUD.instance.ScoreboardPanel.GetComponent<UIScoreboard>().objectsDestroyed.value, 0.5f, 1.05f);
		// R reloads scene 2 and clears the level score while keeping the saved records.
		Type("key R", "frames 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(0, Scores.GetOnLevelScores());
		// Saved entries are key, tab, value: the next map's unlock flag, this map's score record
		// and the survival flag.
		string saved = File.ReadAllText(file);
		Assert.Contains("map3_unlocked\t1", saved);
		Assert.Contains("map2_score\t" + earned, saved);
		Assert.Contains("survival\t1", saved);
		File.Delete(file);
	}

	[Fact]
	public void SurvivalSpawnsWithoutEndFasterAndTougherAndFOpensThePlayerWindow () {
		// Survival uses the same route as Play: skip the intro, wait 110 frames for the tutorial,
		// confirm with Return.
		Type("click BB_MainMenu StartSurvival", "frames 2", "key Escape", "frames 110", "key Return");
		Hull.SetUnverable(true);
		var seen = new System.Collections.Generic.Dictionary<GameObject, float>();
		// Over 2500 frames each enemy is stored with the time it was first seen, so spawn rates
		// can be compared by time window.
		for (int i = 0; i < 2500; i++) {
			Type("frames 1");
			foreach (GameObject e in Enemies) if (!seen.ContainsKey(e)) seen[e] = Time.timeSinceLevelLoad;
		}
		// More enemies must appear between 40 and 50 seconds than in the first 10 seconds.
		Assert.True(seen.Values.Count(t => t >= 40f && t < 50f) > seen.Values.Count(t => t < 10f));
		Assert.True(seen.Keys.Last(e => e != null && e.name == "Fighter(Clone)").GetComponent<FireableObject>().healthMax > 32);
		// F opens the player window and stops time; pressing it again closes the window and
		// restores a time scale of 1.
		Type("key F");
		Assert.True(UIinGameHUD.instance.GetPlayerWindowStatus());
		Assert.Equal(0f, Time.timeScale);
		Type("key F");
		Assert.False(UIinGameHUD.instance.GetPlayerWindowStatus());
		Assert.Equal(1f, Time.timeScale);
		// After every enemy is killed, RemoveRange drops entries 2 to 6 of the survival list, and
		// within 200 frames only fighters and rammers may spawn again.
		foreach (GameObject e in Enemies) e.GetComponent<FireableObject>().Damage(1000);
		SpawnSystem.instance.SurvivalList.RemoveRange(2, 5);
		Type("frames 200");
		Assert.NotEmpty(Enemies);
		Assert.All(Enemies, e => Assert.Contains(e.name, new[] { "Fighter(Clone)", "Rammer(Clone)" }));
	}

	[Fact]
	public void TheCampaignShowsTheWaveIndicatorAndSurvivalTheKillBoard () {
		Play(3);
		Assert.True(Active("WaveIndicatorPanel"));
		Assert.False(Active("Killboard"));
		Assert.False(Active("TabTOShop"));
		// Leaving to the menu and starting survival swaps the wave indicator for the kill board
		// and shop hint.
		Type("click UIinGameHUD CallExitGame", "frames 1", "click BB_MainMenu StartSurvival", "frames 2");
		Assert.False(Active("WaveIndicatorPanel"));
		Assert.True(Active("Killboard"));
		Assert.True(Active("TabTOShop"));
	}

	[Fact]
	public void ProgressIsThereAfterTheProgramStartsAgain () {
		string file = Path.GetTempFileName();
		PlayerPrefs.Open(file);
		// The shop purchase below is saved, and the rest of the test replays World's start-up
		// steps on the same file to act as a second launch.
		OpenShopAfterWinning(1000);
		Type("click UI_Store SortGuns", "frames 1", "click UI_StoreItem:2 SelectItem", "click UI_Store BuyItem");
		int money = Scores.GetScores();
		Engine.Reset();
		PlayerPrefs.Open(file);
		Scenes.Register();
		Engine.LoadLevel(Scenes.Menu);
		Type("frames 1");
		Assert.True(BB_MainMenu.instance.SurvivalMode.isEnabled);
		Assert.True(BB_ScoreSystem.instance.Maps[1].GetUnlocked());
		Assert.True(BB_ScoreSystem.instance.Maps[0].challenges[0].GetCompleted());
		// Exactly one achievement must be unlocked after the reload.
		Assert.Equal(1, BB_ScoreSystem.instance.Achievements.Count(a => a.GetUnlocked() == 1));
		// Continue goes to scene 3, the map after the one won, with the money and the bought gun
		// restored.
		Type("click BB_MainMenu ContinueGame", "frames 2");
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(money, Scores.GetScores());
		Assert.Equal("LaserGun(Clone)", Player.vehicle.vehicleWeaponList[0].name);
		File.Delete(file);
	}

	/// <summary>
	/// Awards the given money after a win, then two Returns pass the win and scoreboard panels
	/// before the shop opens.
	/// </summary>
	void OpenShopAfterWinning (int money) {
		Play(2);
		Win();
		Scores.ProcessAwarding(money, 0, 0, 0, 0, true);
		Type("key Return", "key Return", "click UIPlayerWindow OpenShop");
	}

	[Fact]
	public void TheStoreSellsAndEquipsShipsGunsAndMissiles () {
		OpenShopAfterWinning(300);
		int money = Scores.GetScores();
		Type("click UI_Store SortShips", "frames 1");
		string ships = Labels("Store");
		// Carriage returns are stripped so the label text matches on any line-ending convention.
		Assert.Contains("Title: Hawk\nPrice: $ 200", ships.Replace("\r", ""));
		UI_Store store = UI_Store.instance;
		// Item 4 costs more than the player has, so the buy button is replaced by the no-money
		// notice and the price turns red.
		Type("click UI_StoreItem:4 SelectItem");
		Assert.True(Active("NoMoney"));
		Assert.False(Active("BuyButton"));
		Assert.Equal(new Color(1, 0, 0), store.SelectedItem.Price.color);
		Type("click UI_StoreItem:2 SelectItem");
		Assert.True(Active("BuyButton"));
		Assert.Equal(3, store.PowerBox.Count(b => b.value));
		// Buying the 200 ship equips it at once, sets hull health to 140 and records it as owned
		// and as the default ship.
		Type("click UI_Store BuyItem");
		Assert.Equal(money - 200, Scores.GetScores());
		Assert.Equal("HawkShip(Clone)", Player.vehicle.ship.name);
		Assert.Single(Player.vehicle.vehicleAddtiveWeaponList);
		Assert.Equal(140, Hull.health);
		Assert.Contains("Hawk", BB_ScoreSystem.instance.Scoring[0].itemList);
		Assert.Equal("Hawk", BB_ScoreSystem.instance.Scoring[0].defShip);
		// An owned ship shows Equip instead of Buy, and equipping it changes the default ship
		// without charging.
		Type("click UI_StoreItem:1 SelectItem");
		Assert.True(Active("EquipButton"));
		Type("click UI_Store EquipItem");
		Assert.Equal("FalconShip(Clone)", Player.vehicle.ship.name);
		Assert.Equal("Falcon", BB_ScoreSystem.instance.Scoring[0].defShip);
		Scores.ProcessAwarding(400, 0, 0, 0, 0, true);
		// Gun, missile and ship purchases together cost 850, checked against the starting money
		// plus the 400 top-up.
		Type("click UI_Store SortGuns", "frames 1", "click UI_StoreItem:2 SelectItem", "click UI_Store BuyItem",
			"click UI_Store SortMissiles", "frames 1", "click UI_StoreItem:2 SelectItem", "click UI_Store BuyItem",
			"click UI_Store SortShips", "frames 1", "click UI_StoreItem:3 SelectItem", "click UI_Store BuyItem");
		Assert.Equal("LaserGun(Clone)", Player.vehicle.vehicleWeaponList[0].name);
		Assert.Equal("SwarmPod(Clone)", Player.vehicle.vehicleWeaponList[1].name);
		Assert.Equal("RavenShip(Clone)", Player.vehicle.ship.name);
		Assert.True(ExampleScript.miniclip.gold);
		Assert.Equal(money + 400 - 850, Scores.GetScores());
		Assert.Equal("Swarm", BB_ScoreSystem.instance.Scoring[0].defMiss);
	}

	[Fact]
	public void TheLoadoutBoughtAndTheChallengeRewardComeBackOnTheNextMap () {
		OpenShopAfterWinning(300);
		// Return after the purchases leads straight to scene 3, where the bought ship and gun must
		// already be fitted.
		Type("click UI_Store SortShips", "frames 1", "click UI_StoreItem:2 SelectItem", "click UI_Store BuyItem",
			"click UI_Store SortGuns", "frames 1", "click UI_StoreItem:2 SelectItem", "click UI_Store BuyItem", "key Return", "frames 2");
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal("HawkShip(Clone)", Player.vehicle.ship.name);
		Assert.Equal("LaserGun(Clone)", Player.vehicle.vehicleWeaponList[0].name);
		Assert.Equal("RocketPod(Clone)", Player.vehicle.vehicleWeaponList[1].name);
		string[] owned = Global.instance.itemByedList.Select(i => i.name).ToArray();
		Assert.Equal(new[] { "Falcon", "Blaster", "Rockets", "Hawk", "Laser", "Phantom" }, owned);
	}

	[Fact]
	public void StatisticsShowLevelExperienceKillsBossesAndPickups () {
		Play(2);
		ShootDown(NextEnemy());
		// One kill plus 100 experience should show level 2, one destroyed and no bosses, with the
		// level 2 icon.
		Scores.ProcessAwarding(0, 100, 0, 0, 0, true);
		Type("key Escape", "key Escape");
		UIinGameHUD.instance.ShowPlayerWindow(true);
		Type("click UIPlayerWindow OpenStats");
		string stats = Labels("PanelStats");
		Assert.Contains("LevelLabel: 2", stats);
		Assert.Contains("ExpiriencesLabel: " + Scores.recExpirineces, stats);
		Assert.Contains("DestroyedLabel: 1", stats);
		Assert.Contains("BossLabel: 0", stats);
		Assert.Same(BB_ScoreSystem.instance.levelIcons[2], UIinGameHUD.instance.PlayerWindow.GetComponent<UIPlayerWindow>().PanelStats.GetComponent<UI_StaticticMenu>().LevelIco.mainTexture);
	}

	[Fact]
	public void AchievementsListTheirProgressAndPopUpWhenReached () {
		Play(2);
		// The first 500 is not enough for the popup; the second 500 reaches the threshold and
		// shows it with its sound.
		Scores.ProcessAwarding(500, 0, 0, 0, 0, true);
		Assert.False(Active("AchievementPopup"));
		Scores.ProcessAwarding(500, 0, 0, 0, 0, true);
		Assert.Contains("Title: Rich", Labels("AchievementPopup"));
		Assert.NotNull(GameObject.Find("Audio: Achievement"));
		UIinGameHUD.instance.ShowPlayerWindow(true);
		Type("click UIPlayerWindow OpenAchievements");
		// The panel counts 1 of 5 reached, with one achievement at 100% and another at 33%.
		Assert.Contains("Count: 1/5", Labels("PanelAchiv"));
		Assert.Contains("Procent: 100%", Labels("PanelAchiv"));
		Assert.Contains("Procent: 33%", Labels("PanelAchiv"));
	}

	[Fact]
	public void ChallengesAreCheckedOnWinningAndShownOnTheMapScreen () {
		Play(2);
		Win();
		Map map = BB_ScoreSystem.instance.Maps[0];
		Assert.True(map.challenges[0].GetCompleted());
		// The second challenge completes only when at least five kills were made on the map.
		Assert.Equal(Scores.GetKillsOnLevel() >= 5, map.challenges[1].GetCompleted());
		// SwitchPrevMap moves the map screen back to the first map so its challenge toggles and
		// reward can be compared with Maps[0].
		Type("click UIinGameHUD CallExitGame", "frames 1", "click BB_MainMenu CallSinglePlayr", "frames 1", "click UISinglePlayer SwitchPrevMap");
		UISinglePlayer screen = BB_MainMenu.instance.SinglePlayerMenu.GetComponent<UISinglePlayer>();
		Assert.Contains("MapNameLabel: Outpost", Labels("UISinglePlayer"));
		Assert.True(screen.Toogles[0].value);
		Assert.Equal(map.AllChallengesCompleteStatus(), screen.rewardUnlocked.active);
	}

	[Fact]
	public void HighScoresAreSentOnceToTheirBoard () {
		Play(2);
		Win();
		// The save is clicked twice, yet board 2 holds a single score and the button ends
		// disabled.
		Type("key Return", "click UIinGameHUD SaveNorronorStatsCompany", "click UIinGameHUD SaveNorronorStatsCompany");
		Assert.Equal(new[] { Scores.GetScores() }, ExampleScript.norronor.scores[2]);
		Assert.False(UIinGameHUD.instance.saveButton.enabled);
		// The survival money set here must be cleared to 0 once the player dies and the score is
		// sent to board 9.
		BB_ScoreSystem.instance.Scoring[1].money = 500;
		Type("click UIinGameHUD CallExitGame", "frames 1", "click BB_MainMenu StartSurvival", "frames 2");
		Hull.Damage(1000);
		Type("frames 2", "click UIinGameHUD SaveNorronorStatsCompany");
		Assert.Equal(new[] { 0 }, ExampleScript.norronor.scores[9]);
		Assert.Equal(0, BB_ScoreSystem.instance.Scoring[1].money);
	}

	[Fact]
	public void ThePlayerWindowShowsOnePanelAndClosesToTheNextStep () {
		Type("click BB_MainMenu StartSurvival", "frames 2", "key Escape", "frames 110", "key Return", "key F");
		string[] panels = { "PanelShop", "PanelStats", "PanelAchiv" };
		Type("click UIPlayerWindow OpenStats");
		// Each open button leaves only its own panel active out of the three.
		Assert.Equal(new[] { "PanelStats" }, panels.Where(Active));
		Type("click UIPlayerWindow OpenAchievements");
		Assert.Equal(new[] { "PanelAchiv" }, panels.Where(Active));
		Type("click UIPlayerWindow OpenShop");
		Assert.Equal(new[] { "PanelShop" }, panels.Where(Active));
		Type("click UIinGameHUD CloseStatWindow");
		Assert.False(Active("PlayerWindow"));
		Assert.Equal(1f, Time.timeScale);
		Type("key F", "click UIPlayerWindow Next");
		Assert.False(Active("PlayerWindow"));
		Type("click UIinGameHUD CallExitGame", "frames 1");
		Play(2);
		Win();
		// After a win, closing the window starts the loading panel, and one frame later scene 3 is
		// loaded.
		Type("key Return", "key Return", "click UIinGameHUD CloseStatWindow");
		Assert.True(Active("LoadingPanel"));
		Type("frames 1");
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void EffectsCleanThemselvesUpOnTheirTimers () {
		Play(3);
		GameObject enemy = NextEnemy();
		Type("frames 1");
		GameObject glow = GameObject.Find("Glow(Clone)");
		Quaternion turn = glow.transform.rotation;
		Type("frames 1");
		Assert.NotEqual(turn, glow.transform.rotation);
		enemy.GetComponent<FireableObject>().Damage(1000);
		Type("frames 1");
		GameObject blast = GameObject.Find("Explosion(Clone)");
		GameObject debris = GameObject.Find("Debris(Clone)");
		// The hit effect of the second weapon's projectile is spawned directly so its own timer
		// can be watched.
		GameObject smoke = (GameObject)Object.Instantiate(Player.vehicle.vehicleWeaponList[1].projectile.hitSfx);
		Type("frames 10");
		Assert.True(GameObject.Find("Flare").GetComponent<LensFlare>().brightness < 1f);
		// Timings from here: the hit effect is gone within 30 frames, glow and explosion within
		// 90, while debris lasts past 90 but is gone by 170.
		Type("frames 20");
		Assert.True(smoke == null);
		Type("frames 60");
		Assert.True(glow == null);
		Assert.True(blast == null);
		Assert.False(debris == null);
		Type("frames 80");
		Assert.True(debris == null);
	}
}
