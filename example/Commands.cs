/*
 * Runs typed commands that stand in for the keyboard, the mouse and the buttons. Run splits a line
 * into words and switches on the first word. Input commands go to Engine. click and set first
 * resolve an object with Find, then send a message or set a widget's value. labels and state write
 * reports to Out. Any exception from a command is caught and printed, and Run returns false only
 * for quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The typed commands, one a line: what the keyboard, the mouse and the buttons would do.
public static class Commands {
	/// <summary>
	/// A public field, so output can be sent to any TextWriter instead of the console.
	/// </summary>
	public static TextWriter Out = Console.Out;

	// False on quit.
	public static bool Run (string line) {
		// Runs of spaces and tabs count as one separator, so "  key   W " becomes ["key", "W"].
		string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try {
			switch (w[0]) {
			case "frames": Engine.Frames(int.Parse(w[1])); break;
			case "key":
				// The key is held across one Engine.Frame and then released, so it reads as down
				// for that single frame.
				Engine.SetKey(Key(w[1]), true);
				Engine.Frame();
				Engine.SetKey(Key(w[1]), false);
				break;
			case "hold": Engine.SetKey(Key(w[1]), true); break;
			case "up": Engine.SetKey(Key(w[1]), false); break;
			case "mouse": Engine.SetMouse(Number(w[1]), Number(w[2])); break;
			// A missing OBJECT or METHOD word throws an index error, which the catch below
			// reports.
			case "click": Click(Find(w[1]), w[2], w.Length > 3 ? w[3] : null); break;
			// Every word after OBJECT is joined back with single spaces, so a value may contain
			// spaces but repeated spaces collapse to one.
			case "set": Set(Find(w[1]), string.Join(" ", w.Skip(2))); break;
			case "labels": Out.Write(Labels(w.Length > 1 ? Find(w[1]) : null)); break;
			case "state": Out.WriteLine(State()); break;
			case "quit": return false;
			default:
				Out.WriteLine("Commands: frames N | key K | hold K | up K | mouse X Y | click OBJECT METHOD [ARG] | set OBJECT VALUE | labels [OBJECT] | state | quit");
				break;
			}
		} catch (Exception e) {
			// Example: "frames" with no count prints "frames: " followed by the index error's
			// message.
			Out.WriteLine(w[0] + ": " + e.Message);
		}
		return true;
	}

	/// <summary>
	/// The name match ignores case, so "space" gives KeyCode.Space.
	/// </summary>
	static KeyCode Key (string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
	/// <summary>
	/// Invariant culture, so "1.5" parses the same in every locale.
	/// </summary>
	static float Number (string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// An active object by name (Name(Clone) too) or by one of its components' class; Name:2 is the second.
	public static GameObject Find (string name) {
		int nth = 1;
		// The last colon splits off the index. "a:b:3" looks for the third "a:b". A colon at
		// position 0 stays part of the name.
		int colon = name.LastIndexOf(':');
		if (colon > 0) {
			nth = int.Parse(name.Substring(colon + 1));
			name = name.Substring(0, colon);
		}
		GameObject[] all = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		List<GameObject> found = all.Where(g => g.name == name || g.name == name + "(Clone)").ToList();
		// Component class names are tried only when no object name matches.
		if (found.Count == 0) found = all.Where(g => g.GetComponent(name) != null).ToList();
		if (found.Count < nth) throw new ArgumentException("no active object " + name + (nth > 1 ? ":" + nth : ""));
		return found[nth - 1];
	}

	// What a button does: its message to the object, with the argument as a number when it is one.
	static void Click (GameObject target, string method, string arg) {
		int i;
		// "click Menu Load 3" sends the int 3. "1.5" or "abc" is sent as a string.
		if (arg == null) target.SendMessage(method);
		else if (int.TryParse(arg, out i)) target.SendMessage(method, i);
		else target.SendMessage(method, arg);
	}

	// What picking in a popup list or ticking a toggle does to its value.
	static void Set (GameObject target, string value) {
		// When an object has both components, the popup list wins. A toggle value goes through
		// bool.Parse, so "true" and "False" are accepted.
		UIPopupList list = target.GetComponent<UIPopupList>();
		UIToggle toggle = target.GetComponent<UIToggle>();
		if (list != null) list.value = value;
		else if (toggle != null) toggle.value = bool.Parse(value);
		else throw new ArgumentException(target.name + " is no popup list or toggle");
	}

	public static string Labels (GameObject under) {
		StringWriter s = new StringWriter();
		foreach (UILabel l in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			if (under == null || Below(l.transform, under.transform)) s.WriteLine(l.name + ": " + l.text);
		return s.ToString();
	}

	static bool Below (Transform t, Transform root) {
		// Walks up the parents starting at t itself, so the root's own label counts as below it.
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}

	public static string State () {
		string s = "level " + Application.loadedLevel + " " + Application.loadedLevelName + ", time scale " + Time.timeScale;
		Player p = Global.instance != null ? Global.instance.GetGlobalPlayer() : null;
		if (p == null) return s + ", no player";
		FireableObject f = p.GetComponent<FireableObject>();
		s += ", health " + f.GetHealth() + "/" + f.healthMax + ", missiles " + p.vehicle.GetMissilesAmmo() + ", money " + p.GetComponent<PropScoring>().GetScores();
		SpawnSystem spawn = SpawnSystem.instance;
		// The wave number is capped at the list's count. For example, waveIndex 3 with 3 waves
		// shows "3/3".
		if (spawn != null) s += ", enemies " + spawn.ObjectsList.Count + (spawn.SurvivalMode ? "" : ", wave " + Math.Min(spawn.waveIndex + 1, spawn.WaveList.Count) + "/" + spawn.WaveList.Count);
		return s;
	}
}
