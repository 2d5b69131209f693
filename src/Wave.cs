using UnityEngine;

/// <summary>
/// One wave of SpawnSystem.WaveList: what it spawns, how many complete it, how many may be alive
/// at once and how long to wait between spawns.
/// </summary>
[System.Serializable]
public class Wave {
	public GameObject[] spawnList;
	public int spawnToComplete = 10;
	public int spawnMaximum = 5;
	public float spawnDelay = 1f;
	private float spawnTimer;
	private bool hintShown;

	public GameObject[] GetSpawnList() {
		return spawnList;
	}
	public int GetSpawnToComplete() {
		return spawnToComplete;
	}
	public int GetSpawnMaximum() {
		return spawnMaximum;
	}
	/// <summary>
	/// Counts the spawn delay down; true when the next spawn is due, and the delay starts again.
	/// </summary>
	public bool UpdateWave() {
		spawnTimer -= Time.deltaTime;
		if (spawnTimer <= 0) {
			spawnTimer = spawnDelay;
			return true;
		}
		return false;
	}
	/// <summary>
	/// True the first time only, so the wave's hint shows once.
	/// </summary>
	public bool CanShowHint() {
		if (hintShown)
			return false;
		hintShown = true;
		return true;
	}
}
