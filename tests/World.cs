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

	// A campaign map, past its intro and tutorial.
	protected void Play (int level) {
		Type("click BB_MainMenu StartCustomLevel " + level, "frames 2", "key Escape");
		if (Global.instance.TutorialEnabled()) Type("frames 110", "key Return");
	}

	protected Player Player { get { return Global.instance.GetGlobalPlayer(); } }
}
