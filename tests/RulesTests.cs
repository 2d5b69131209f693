/*
 * Checks single rules apart from full play: map record keeping, money per difficulty, the
 * experience levels, whose shots hurt whom, and enemies ceasing fire.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : World {
	[Fact]
	public void MapRecordsKeepTheBestScoreAndTheShortestTime () {
		BB_ScoreSystem s = BB_ScoreSystem.instance;
		// Scene 3 maps to Maps[1]; a lower score or longer time leaves the record as it is.
		s.OnMapLogic(3, 100, 60);
		s.OnMapLogic(3, 50, 90);
		Assert.Equal(100, s.Maps[1].scoreRecord);
		Assert.Equal(60, s.Maps[1].timeRecord);
		s.OnMapLogic(3, 150, 40);
		Assert.Equal(150, s.Maps[1].scoreRecord);
		Assert.Equal(40, s.Maps[1].timeRecord);
		// Unlocking with the menu scene must not add an unlocked map, leaving one.
		s.UnlockLevel(Scenes.Menu, false);
		Assert.Equal(1, s.Maps.Count(m => m.GetUnlocked()));
	}

	[Fact]
	public void KillMoneyFollowsTheDifficultyAndBonusesDoNot () {
		Play(3);
		int[] paid = new int[4];
		for (int mode = 0; mode < 4; mode++) {
			BB_GameMode.instance.difficluMode = mode;
			int before = Scores.GetScores();
			// Kill awards of 100 pay 80, 100, 120 and 150 for modes 0 to 3.
			Scores.ProcessAwarding(100, 0, 0, 1, 0, false);
			paid[mode] = Scores.GetScores() - before;
		}
		Assert.Equal(new[] { 80, 100, 120, 150 }, paid);
		// Both bonus awards add a flat 100 even at mode 3, so the total is 450 + 100 + 100 = 650.
		Scores.ProcessAwarding(100, 0, 0, 0, 1, true);
		// The level score is 550, so this call adds to the total only.
		Scores.ProcessAwarding(100, 0, 0, 0, 0, true, false);
		Assert.Equal(650, Scores.GetScores());
		Assert.Equal(550, Scores.GetOnLevelScores());
		Assert.Equal(1, Scores.GetPowersOnLevel());
	}

	[Fact]
	public void TheLevelAndItsShareFollowTheExperienceTable () {
		Play(3);
		Assert.Equal(1, Scores.level[1]);
		Scores.ProcessAwarding(0, 100, 0, 0, 0, true);
		Assert.Equal(2, Scores.level[1]);
		Assert.Equal(0f, Scores.GetLevelProcent());
		// Within level 2, 75 more points put the share at half, and the HUD bar mirrors it.
		Scores.ProcessAwarding(0, 75, 0, 0, 0, true);
		Assert.Equal(0.5f, Scores.GetLevelProcent());
		Assert.Equal(0.5f, UIinGameHUD.instance.ExpirienceBar.value);
		// A large award stops at level 7 with a full share.
		Scores.ProcessAwarding(0, 5000, 0, 0, 0, true);
		Assert.Equal(7, Scores.level[1]);
		Assert.Equal(1f, Scores.GetLevelProcent());
	}

	[Fact]
	public void ShotsSpareTheirOwnerAndTeamAndHurtTheOtherSide () {
		Play(3);
		GameObject enemy = NextEnemy();
		Type("frames 1");
		GameObject other = (GameObject)Object.Instantiate(SpawnSystem.instance.WaveList[0].GetSpawnList()[0], Player.transform.position + new Vector3(0, 0, 30), Quaternion.identity);
		Type("frames 1");
		// Shots: an enemy shot at another enemy, the player's shot at the player, and an enemy
		// shot at the player; only the last may hit, costing 8 health and being destroyed.
		Projectile[] shots = {
			(Projectile)Object.Instantiate(enemy.GetComponent<Vehicle>().vehicleWeaponList[0].projectile, other.transform.position, Quaternion.identity),
			(Projectile)Object.Instantiate(Player.vehicle.vehicleWeaponList[0].projectile, Player.transform.position, Quaternion.identity),
			(Projectile)Object.Instantiate(enemy.GetComponent<Vehicle>().vehicleWeaponList[0].projectile, Player.transform.position, Quaternion.identity) };
		shots[0].Projectile_SetProps(enemy.GetComponent<Vehicle>());
		shots[1].Projectile_SetProps(Player.vehicle);
		shots[2].Projectile_SetProps(enemy.GetComponent<Vehicle>());
		int health = Hull.health;
		Type("frames 1");
		Assert.Equal(other.GetComponent<FireableObject>().healthMax, other.GetComponent<FireableObject>().health);
		Assert.True(shots[0] != null && shots[1] != null);
		Assert.True(shots[2] == null);
		Assert.Equal(health - 8, Hull.health);
	}

	[Fact]
	public void EnemiesHoldFireOnceThePlayerIsGone () {
		Play(3);
		GameObject enemy = NextEnemy();
		Type("frames 1");
		Weapon gun = enemy.GetComponent<Vehicle>().vehicleWeaponList[0];
		enemy.transform.position = Player.transform.position + new Vector3(0, 0, 20);
		enemy.transform.LookAt(Player.transform);
		Type("frames 1");
		Assert.True(gun.openFire);
		Hull.Damage(1000);
		Type("frames 2");
		Assert.False(gun.openFire);
	}
}
