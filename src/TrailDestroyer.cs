/*
 * Cuts the trail's time by a tenth each frame and destroys the object once it reaches 0.1 or less.
 */
using UnityEngine;

public class TrailDestroyer : MonoBehaviour {

	public TrailRenderer Trail;

	void Update () {

		Trail.time = (Trail.time * 0.9f);
		if(Trail.time <= 0.1) {
			Destroy(gameObject);
		}
	}
}
