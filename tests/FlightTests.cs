/*
 * Xunit tests that drive the game frame by frame through World's Type command strings and then
 * check scene state: the intro, flight and camera, weapons, enemies and markers, death, pause, the
 * tutorial, pickups, collisions, the boss fight and sound. Most tests start from the StartCompany
 * click or from Play with a level number. They then advance with "frames N" and press inputs with
 * hold, up, key, mouse and click. The checks read game singletons, GUI.drawn and panel labels, so
 * the order of the Type calls and the frame counts decide what each check sees.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests : World {
	/// <summary>
	/// Places a copy of the prefab `ahead` units along the player's forward axis, turned to face
	/// back toward the player. An `ahead` of 0 puts it on the player's own position, so the two
	/// overlap at once.
	/// </summary>
	GameObject Spawn (GameObject prefab, float ahead) {
		Transform p = Player.transform;
		return (GameObject)Object.Instantiate(prefab, p.position + p.forward * ahead, Quaternion.LookRotation(-p.forward, Vector3.up));
	}

	[Fact]
	public void TheIntroDrawsItsBarsAndBlocksControlUntilSkipped () {
		Type("click BB_MainMenu StartCompany", "frames 2", "hold W", "frames 20");
		Assert.True(BB_Cinematic.instance.InCinematic());
		Assert.Equal("LevelIntro", Camera.main.animation.playing);
		// The cinematic bars are the only Box draws expected: exactly two while it runs, and none
		// after the skip.
		Assert.Equal(2, GUI.drawn.Count(d => d.kind == "Box"));
		Assert.Contains(GUI.drawn, d => d.texture == BB_Cinematic.instance._theText);
		Assert.Equal(0f, Player.transform.position.z);
		// Escape skips the intro while W stays held, so the z rising above 0 shows that control is
		// handed back.
		Type("key Escape", "frames 20");
		Assert.False(BB_Cinematic.instance.InCinematic());
		Assert.True(Player.transform.position.z > 0f);
		Assert.DoesNotContain(GUI.drawn, d => d.kind == "Box");
	}

	[Fact]
	public void TheSkipByItemShipGetsTheShortIntroThatEndsByItself () {
		SavedShip("Raven");
		Type("click BB_MainMenu StartCompany", "frames 2");
		Assert.Equal("LevelStart", Camera.main.animation.playing);
		// No key is pressed. The short intro is still running 242 frames after the click and has
		// ended by 262, so it ends by itself.
		Type("frames 240");
		Assert.True(BB_Cinematic.instance.InCinematic());
		Type("frames 20");
		Assert.False(BB_Cinematic.instance.InCinematic());
		Assert.True(Player._enableControl);
	}

	[Fact]
	public void TheShipFliesTurnsTowardTheMouseAndTheCameraFollows () {
		Play(3);
		// On the 960 by 540 screen that Screen.Reset sets, (900, 270) is right of centre at mid
		// height, so the ship yaws right into the 20 to 180 degree range.
		Type("mouse 900 270", "hold W", "frames 50");
		Transform ship = Player.transform;
		Assert.True(ship.position.z > 5f);
		Assert.InRange(ship.rotation.eulerAngles.y, 20f, 180f);
		Vector3 behind = Camera.main.transform.position - ship.position;
		// The offset is compared in world axes even though the ship has turned, so the camera
		// keeps 60 above and 25 behind on z whatever the heading.
		Assert.Equal(60f, behind.y, 2);
		Assert.Equal(-25f, behind.z, 2);
	}

	[Fact]
	public void GunsFireAtTheirRateMissilesSpendAmmoAndKillsPay () {
		Play(3);
		Hull.SetUnverable(true);
		// x 480 is the centre of the 960-wide screen. Thirteen held frames give exactly one bolt
		// and the fourteenth adds a second, which fixes the firing interval.
		Type("mouse 480 400", "hold Mouse0", "frames 13");
		Assert.Single(Object.FindObjectsOfType(typeof(Projectile)), p => p.name == "Bolt(Clone)");
		Type("frames 1", "up Mouse0");
		Projectile[] bolts = ((Projectile[])Object.FindObjectsOfType(typeof(Projectile))).Where(p => p.name == "Bolt(Clone)").ToArray();
		Assert.Equal(2, bolts.Length);
		// The product of the two bolts' local x is negative only when one lies left of the ship
		// and the other right.
		Assert.True(Player.transform.InverseTransformPoint(bolts[0].transform.position).x * Player.transform.InverseTransformPoint(bolts[1].transform.position).x < 0);
		Type("hold Mouse1", "frames 35", "up Mouse1");
		Assert.Contains("Missiles: 8", Labels("PlayerPanel"));
		// With no firing for 150 frames the count climbs from 8 to 9, so missiles refill over
		// time.
		Type("frames 150");
		Assert.Contains("Missiles: 9", Labels("PlayerPanel"));
		ShootDown(NextEnemy());
		Assert.Contains("Money: " + Scores.GetScores(), Labels("PlayerPanel"));
		Assert.True(Scores.GetScores() >= 20);
		Assert.Equal(Scores.GetKills().ToString(), UIinGameHUD.instance.KillCount.text);
		Assert.True(UIinGameHUD.instance.ExpirienceBar.value > 0f);
	}

	[Fact]
	public void EnemiesArriveChaseShootAndAreMarked () {
		Play(3);
		GameObject enemy = NextEnemy();
		// A new enemy appears 45 units away, to a whole unit, and closes to under 40 within 60
		// frames.
		Assert.Equal(45f, Vector3.Distance(enemy.transform.position, Player.transform.position), 0);
		Type("frames 60");
		Assert.True(Vector3.Distance(enemy.transform.position, Player.transform.position) < 40f);
		Target3DArrow arrow = GameObject.Find("Arrow").GetComponent<Target3DArrow>();
		Assert.Equal(enemy, arrow.target);
		Assert.True(arrow.mesh.enabled);
		// An enemy 20 units straight ahead becomes the vehicle's target within a frame, and the
		// current-target marker is drawn with partial alpha.
		enemy.transform.position = Player.transform.position + Player.transform.forward * 20;
		Type("frames 1");
		Assert.Equal(enemy.GetComponent<Vehicle>(), Player.vehicle.GetTarget());
		Assert.Contains(GUI.drawn, d => d.texture == UIinGameHUD.instance.curTargetElement && d.color.a < 1f);
		// With the HUD's vehicle cleared, the HUD draws the mouse cursor and the secondary-target
		// marker.
		UIinGameHUD.instance.vehicle = null;
		Type("frames 1");
		Assert.Contains(GUI.drawn, d => d.texture == UIinGameHUD.instance.mouse);
		Assert.Contains(GUI.drawn, d => d.texture == UIinGameHUD.instance.secTargetElement);
		Color blue = new Color(0, 0, 1);
		// The filled call draws one texture whose pixel holds the colour, and the outline call
		// draws four lines, so the last five draws are Texture followed by four Lines.
		UIinGameHUD.DrawRectangle(new Rect(10, 20, 30, 40), blue, true);
		UIinGameHUD.DrawRectangle(new Rect(10, 20, 30, 40), blue);
		Assert.Equal(new[] { "Texture", "Line", "Line", "Line", "Line" }, GUI.drawn.Skip(GUI.drawn.Count - 5).Select(d => d.kind));
		Assert.Equal(blue, ((Texture2D)GUI.drawn[GUI.drawn.Count - 5].texture).GetPixel(0, 0));
		Type("frames 200");
		Assert.True(Hull.health < 100);
		arrow.mesh = arrow.gameObject.AddComponent<MeshRenderer>();
		// With every enemy dead, the arrow hides its mesh. The next enemy becomes its target and
		// shows the mesh again a frame later.
		foreach (GameObject e in Enemies) e.GetComponent<FireableObject>().Damage(1000);
		Type("frames 1");
		Assert.False(arrow.mesh.enabled);
		GameObject next = NextEnemy();
		Type("frames 1");
		Assert.Equal(next, arrow.target);
		Assert.True(arrow.mesh.enabled);
	}

	[Fact]
	public void ThePlayersDeathShowsTheLossAndItsScoreboardAndReturnRestarts () {
		Play(3);
		ShootDown(NextEnemy());
		// Kills are read before the death so that the dead panel's scoreboard can be checked
		// against them.
		int kills = Scores.GetKillsOnLevel();
		Hull.Damage(1000);
		Type("frames 2");
		Assert.True(Player == null);
		Assert.True(Active("DeadPanel"));
		Assert.True(Active("ScoreboardDeadPanel"));
		Type("frames 5");
		Assert.Contains("objectsDestroyedLeb: " + kills, Labels("ScoreboardDeadPanel"));
		// Return restarts the same level: level 3 loads again and a new player exists.
		Type("key Return", "frames 2");
		Assert.Equal(3, Application.loadedLevel);
		Assert.NotNull(Player);
	}

	[Fact]
	public void PauseStopsTimeWithTheMenuAndItsButtonsWork () {
		Play(3);
		Type("key Escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Active("MainMenuPanel"));
		Type("click UIinGameHUD CallContinue");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Active("MainMenuPanel"));
		Type("key P");
		Assert.Equal(0f, Time.timeScale);
		Type("key P");
		Assert.Equal(1f, Time.timeScale);
		Type("key Escape", "click UIinGameHUD CallShowOption", "frames 1");
		Assert.Equal(3, Application.loadedLevel);
		Assert.True(Active("OptionsPanel"));
		Type("key Escape", "key Escape");
		Assert.False(Active("OptionsPanel"));
		Type("click UIinGameHUD CallRestartGame", "frames 1");
		Assert.Equal(3, Application.loadedLevel);
		// A restart reloads level 3, and timeSinceLevelLoad near 0 shows a real reload rather than
		// a resumed pause.
		Assert.Equal(0f, Time.timeSinceLevelLoad, 2);
		// Exit is clicked while paused, so the menu must come up with timeScale back at 1.
		Type("frames 1", "key Escape", "click UIinGameHUD CallExitGame", "frames 1");
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheTutorialPausesUntilReturn () {
		// The tutorial is absent 90 frames after the skip and showing by 110. It holds timeScale
		// at 0 until Return.
		Type("click BB_MainMenu StartCompany", "frames 2", "key Escape", "frames 90");
		Assert.False(Active("tutorialPanel"));
		Type("frames 20");
		Assert.True(Active("tutorialPanel"));
		Assert.Equal(0f, Time.timeScale);
		Type("key Return");
		Assert.False(Active("tutorialPanel"));
		Assert.Equal(1f, Time.timeScale);
	}

	// itemFarmList: ammo, money, damage, health, explosion, random, spewer, time slow, weapon.
	[Fact]
	public void EachPickupAppliesItsEffectWhenFlownInto () {
		Play(3);
		GameObject[] drop = Global.instance.itemFarmList;
		// Forty frames of missile fire spend ammo first, so the ammo pickup's refill to 10 can be
		// seen.
		Type("hold Mouse1", "frames 40", "up Mouse1");
		Spawn(drop[0], 0);
		Type("frames 2");
		Assert.Equal(10, Player.vehicle.GetMissilesAmmo());
		Spawn(drop[1], 0);
		Type("frames 2");
		// The money pickup alone gives a score of 100. The damage pickup leaves 70 health and the
		// health pickup restores 100.
		Assert.Equal(100, Scores.GetScores());
		Spawn(drop[2], 0);
		Type("frames 2");
		Assert.Equal(70, Hull.health);
		Spawn(drop[3], 0);
		Type("frames 2");
		Assert.Equal(100, Hull.health);
		Assert.Equal(4, Scores.GetPowersOnLevel());
		GameObject enemy = NextEnemy();
		// An enemy 20 units to the side is within the explosion's reach. It is destroyed and
		// counted as a kill.
		enemy.transform.position = Player.transform.position + new Vector3(20, 0, 0);
		Spawn(drop[4], 0);
		Type("frames 2");
		Assert.True(enemy == null);
		Assert.Equal(1, Scores.GetKillsOnLevel());
		// The random pickup is placed 30 ahead and the player is then moved onto it. After that,
		// the powers count (4 after the first four pickups) must reach at least 7.
		Spawn(drop[5], 30);
		Type("frames 1");
		Player.transform.position += Player.transform.forward * 30;
		Type("frames 2");
		Assert.True(Scores.GetPowersOnLevel() >= 7);
		Spawn(drop[6], 0);
		Type("frames 1");
		Assert.Equal(12, Object.FindObjectsOfType(typeof(Projectile)).Count(p => p.name == "Bolt(Clone)"));
		enemy = NextEnemy();
		Spawn(drop[7], 0);
		Type("frames 2");
		Assert.NotNull(enemy.GetComponent<Buff_Freeze>());
		// The time-slow buff holds the enemy in place for 100 frames.
		Vector3 held = enemy.transform.position;
		Type("frames 100");
		Assert.Equal(held, enemy.transform.position);
		// Counted from this second pickup, the enemy is still without control at 200 frames, and
		// is free with the buff gone by 300.
		Spawn(drop[7], 0);
		Type("frames 200");
		Assert.False(enemy.GetComponent<Player>()._enableControl);
		Type("frames 100");
		Assert.Null(enemy.GetComponent<Buff_Freeze>());
		Assert.True(enemy.GetComponent<Player>()._enableControl);
		Spawn(drop[8], 0);
		Type("frames 2");
		Assert.Equal("LaserGun(Clone)", Player.vehicle.vehicleWeaponList[0].name);
	}

	[Fact]
	public void PickupsShowTheirNameAndExpire () {
		Play(3);
		// The nuke sits 30 ahead so that it is not collected. Its mesh rotation changing within a
		// frame shows that it spins.
		GameObject nuke = Spawn(Global.instance.itemFarmList[4], 30);
		Quaternion spin = nuke.GetComponent<Pickups_Base>().pickupMesh.transform.rotation;
		GameObject enemy = NextEnemy();
		Type("frames 1");
		Assert.NotEqual(spin, nuke.GetComponent<Pickups_Base>().pickupMesh.transform.rotation);
		enemy.transform.position = nuke.transform.position + new Vector3(10, 0, 0);
		Type("frames 1");
		Assert.Contains(GUI.drawn, d => d.text == "NUKE");
		// 75 damage followed by invulnerability leaves the player hurt but alive, so the
		// uncollected health pickup gets a green marker.
		Hull.Damage(75);
		Hull.SetUnverable(true);
		GameObject health = Spawn(Global.instance.itemFarmList[3], 30);
		Type("frames 1");
		Assert.Contains(GUI.drawn, d => d.texture == UIinGameHUD.instance.curTargetElement && d.color.g == 1f && d.color.r == 0f);
		// After 620 frames both uncollected pickups have expired and the enemy is gone.
		Type("frames 620");
		Assert.True(nuke == null);
		Assert.True(health == null);
		Assert.True(enemy == null);
		Spawn(Global.instance.itemFarmList[0], 0);
		Type("frames 2");
		Assert.Contains("AMMO", Labels("ProjectionPanel"));
		// With the player still hurt from the 75 damage, FarmItem is expected to drop the health
		// pickup.
		Global.instance.FarmItem(Player.transform);
		Assert.Equal("PickupHealth(Clone)", ((Pickups_Base)Object.FindObjectsOfType(typeof(Pickups_Base)).Last()).name);
	}

	[Fact]
	public void RammersSplittersAndTheLevelEdgeCollide () {
		Play(5);
		// Enemies and shots are cleared and pickup drops are turned off, so the health and counts
		// below come from the objects placed here.
		foreach (GameObject e in Enemies) Object.Destroy(e);
		Type("frames 1");
		foreach (Projectile shot in Object.FindObjectsOfType(typeof(Projectile))) Object.Destroy(shot.gameObject);
		SpawnSystem.instance.isCinematic = true;
		Global.instance.pickUpsEnabled = false;
		// The rammer, spawned 25 ahead, drops its collider after a frame, is gone within 150
		// frames and leaves health at 80.
		GameObject rammer = Spawn(SpawnSystem.instance.WaveList[1].GetSpawnList()[1], 25);
		Type("frames 1");
		Assert.False(rammer.collider.enabled);
		Type("frames 150");
		Assert.True(rammer == null);
		Assert.Equal(80, Hull.health);
		GameObject kamikaze = Spawn(SpawnSystem.instance.WaveList[1].GetSpawnList()[2], 8);
		Type("frames 60");
		Assert.True(kamikaze.GetComponent<Veh_CollisionActivate>().isActivated);
		Assert.False(kamikaze.collider.enabled);
		Quaternion spin = kamikaze.transform.rotation;
		Type("frames 10");
		Assert.NotEqual(spin, kamikaze.transform.rotation);
		Type("frames 100");
		Assert.True(kamikaze == null);
		// Destroying the splitter fills OtherList with shards. The HUD marks them, and all of them
		// are gone 450 frames later.
		GameObject splitter = Spawn(SpawnSystem.instance.WaveList[2].GetSpawnList()[0], 20);
		Type("frames 1");
		splitter.GetComponent<FireableObject>().Damage(1000);
		Type("frames 1");
		GameObject[] shards = SpawnSystem.instance.OtherList.Where(o => o != null).ToArray();
		Assert.NotEmpty(shards);
		Assert.Contains(GUI.drawn, d => d.texture == UIinGameHUD.instance.curTargetElement);
		Type("frames 450");
		Assert.All(shards, s => Assert.True(s == null));
		// The splitter's first collision spawn object, with fakeDestroy set and a 0.1 s timer,
		// must leave exactly one Explosion clone.
		Vehicle timed = Spawn(SpawnSystem.instance.WaveList[2].GetSpawnList()[0].GetComponent<Vehicle>().vehicleCollisionSpawnObjects[0], 20).GetComponent<Vehicle>();
		timed.fakeDestroy = true;
		timed.vehicleAutoDestroyTimer = 0.1f;
		Type("frames 20");
		Assert.Equal(1, Object.FindObjectsOfType(typeof(TimeOutDestroy)).Count(e => e.name == "Explosion(Clone)"));
		// At x 246 the ship gets a negative x velocity within two frames, and holding D for 150
		// frames still leaves it between 240 and 249.
		Player.transform.position = new Vector3(246, 0, 0);
		Type("frames 2");
		Assert.True(Player.rigidbody.velocity.x < -1f);
		Type("hold D", "frames 150");
		Assert.InRange(Player.transform.position.x, 240f, 249f);
	}

	[Fact]
	public void TheBossFightPlacesThePlayerAndEndsWithTheBoss () {
		Play(9);
		Hull.SetUnverable(true);
		foreach (GameObject e in Enemies) e.GetComponent<FireableObject>().Damage(1000);
		SpawnSystem.instance.StartWave(3);
		Type("frames 1");
		GameObject boss = NextEnemy();
		Type("frames 2");
		Assert.True(CameraControl.instance._threeView);
		// The player is placed 40 units from the boss, to one decimal.
		Assert.Equal(40f, Vector3.Distance(boss.transform.position, Player.transform.position), 1);
		Assert.True(Active("BossFightPanel"));
		Assert.Contains("BossName: MOTHERSHIP", Labels("BossPanel"));
		boss.GetComponent<FireableObject>().Damage(600);
		// Halving the bar with 600 damage implies 1200 boss health. The further 590 leaves 10,
		// which the held missiles finish inside the 300-frame loop; the loop stops once the boss
		// is destroyed.
		Assert.Equal(0.5f, UIinGameHUD.instance.healthBossBar.value, 2);
		boss.GetComponent<FireableObject>().Damage(590);
		Type("hold Mouse1");
		for (int i = 0; i < 300 && boss != null; i++) Type("frames 1");
		Type("frames 1");
		Assert.True(BB_GameMode.instance.gameIsWinned);
		Assert.Equal(1, Scores.GetBoss());
		Assert.True(CameraControl.instance._threeView);
		Type("frames 150");
		// _threeView stays set right after the win and clears within 150 frames, when the start
		// panel returns.
		Assert.False(CameraControl.instance._threeView);
		Assert.False(Active("BossFightPanel"));
		Assert.True(Active("StartPanel"));
		Assert.True(SpawnSystem.instance.gameIsWin);
	}

	[Fact]
	public void ASkipBossFightShipSkipsTheFight () {
		// With the Phantom save the boss still spawns, but _threeView stays off.
		SavedShip("Phantom");
		Play(9);
		foreach (GameObject e in Enemies) e.GetComponent<FireableObject>().Damage(1000);
		SpawnSystem.instance.StartWave(3);
		Type("frames 1");
		Assert.Equal("Boss(Clone)", NextEnemy().name);
		Type("frames 2");
		Assert.False(CameraControl.instance._threeView);
	}

	[Fact]
	public void SoundFollowsTheMenusTheIntroTheVoicesAndTheSettings () {
		Type("frames 2");
		Assert.Contains(BB_AudioSys.instance._soundTrackCurrent.clip, BB_AudioSys.instance._soundTrack);
		// Starting the campaign stops the menu soundtrack for the intro music, and skipping the
		// intro brings a soundtrack back.
		Type("click BB_MainMenu StartCompany", "frames 20");
		Assert.True(BB_AudioSys.instance._soundTrackCurrent == null);
		Assert.NotNull(GameObject.Find("Audio: IntroMusic"));
		Type("key Escape", "frames 2");
		Assert.NotNull(BB_AudioSys.instance._soundTrackCurrent);
		BB_AudioSys audio = BB_AudioSys.instance;
		// The tutorial shows between 90 and 110 frames after the skip, so at 112 frames Return can
		// close it.
		Type("frames 110", "key Return");
		GameObject enemy = NextEnemy();
		SpawnSystem.instance.isCinematic = true;
		foreach (GameObject e in Enemies) e.GetComponent<Player>().SetEnableControl(false);
		Type("frames 150");
		ShootDown(enemy);
		Type("frames 1");
		Assert.NotNull(GameObject.Find("Audio: EnemyDown"));
		Vehicle gun = Enemies[0].GetComponent<Vehicle>();
		((Projectile)Object.Instantiate(gun.vehicleWeaponList[0].projectile, Player.transform.position, Quaternion.identity)).Projectile_SetProps(gun);
		Type("frames 2");
		Assert.True(GameObject.Find("Audio: Hit") == null);
		Type("frames 50");
		Assert.NotNull(GameObject.Find("Audio: Hit"));
		SpawnSystem.instance.isCinematic = false;
		Hull.Damage(1000);
		Type("frames 2");
		Assert.Equal("ShopTrack", Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Last().clip.name);
		// MuteAllSounds toggles: the first call makes Play return null, and the second restores
		// playback so PlayRandom returns a source.
		audio.MuteAllSounds();
		Assert.True(audio.Play(audio._soundTrackShop, Camera.main.transform) == null);
		audio.MuteAllSounds();
		Assert.NotNull(audio.PlayRandom(audio._soundTrack, Camera.main.transform));
	}
}
