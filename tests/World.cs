using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program as the start command does, then types its commands.
public abstract class World : IDisposable {
	protected StringWriter output = new StringWriter();

	protected World () {
		Engine.Reset();
		ExampleScript.miniclip = null;
		ExampleScript.norronor = null;
		Scenes.Register();
		Engine.LoadLevel(Scenes.Menu);
		Commands.Out = output;
	}

	public void Dispose () {
		Assert.Empty(Engine.Errors);
	}

	protected void Type (params string[] lines) {
		foreach (string line in lines) Commands.Run(line);
	}

	protected string Labels (string under) { return Commands.Labels(Commands.Find(under)); }
	protected bool Active (string name) { return GameObject.Find(name) != null; }
	protected Player Player { get { return Global.instance.GetGlobalPlayer(); } }
	protected PropScoring Scores { get { return Player.GetComponent<PropScoring>(); } }
	protected FireableObject Hull { get { return Player.GetComponent<FireableObject>(); } }
	protected GameObject[] Enemies { get { return SpawnSystem.instance.ObjectsList.Where(e => e != null).ToArray(); } }

	// A ship bought and equipped in an earlier session.
	protected void SavedShip (string ship) {
		BB_ScoreSystem.instance.Scoring[0].itemList.Add(ship);
		BB_ScoreSystem.instance.Scoring[0].defShip = ship;
	}

	// A map from the menu, past its intro and, where there is one, its tutorial.
	protected void Play (int level) {
		Type("click BB_MainMenu StartCustomLevel " + level, "frames 2", "key Escape");
		if (Global.instance.TutorialEnabled()) Type("frames 110", "key Return");
	}

	protected GameObject NextEnemy () {
		for (int i = 0; i < 500 && Enemies.Length == 0; i++) Engine.Frame();
		return Enemies[0];
	}

	protected void Aim (GameObject target) {
		Vector3 s = Camera.main.WorldToScreenPoint(target.transform.position);
		Engine.SetMouse(s.x, s.y);
	}

	// Puts the enemy ahead of the player and holds fire at it until it is gone.
	protected void ShootDown (GameObject enemy) {
		enemy.transform.position = Player.transform.position + Player.transform.forward * 15;
		Type("hold Mouse0");
		for (int i = 0; i < 400 && enemy != null; i++) {
			Aim(enemy);
			Engine.Frame();
		}
		Type("up Mouse0");
	}

	// Shoots down every wave of the map until it is won.
	protected void Win () {
		Hull.SetUnverable(true);
		for (int i = 0; i < 40 && !SpawnSystem.instance.gameIsWin; i++) {
			if (Enemies.Length > 0) ShootDown(Enemies[0]);
			else Engine.Frames(10);
		}
		Assert.True(SpawnSystem.instance.gameIsWin);
	}
}
