using UnityEngine;

public class Target3DArrow : MonoBehaviour {

	public MeshRenderer		mesh;
	public SpawnSystem		spawnSystem;
	public Vehicle			vehicle;
	public GameObject		target;

	// Use this for initialization
	void Start () {
	
	}	
	
	// Update is called once per frame
	void Update () {

		// The target is cleared every frame so the arrow always points at whichever enemy is
		// nearest right now, not at an earlier pick.
		FlushTarget();
		ProcessArray(spawnSystem.ObjectsList.ToArray());
		UpdateArrow();
	}

	/// <summary>
	/// Processes the array.
	/// </summary>
	/// <param name="t">T.</param>
	public void ProcessArray (GameObject[] t) {

		// The start distance of 32000 is the search limit; enemies farther away are never picked.
		if((target == null) && t.Length > 0)
		{
			GameObject GOtarget 	= null;
			float distance	= 32000f;

			foreach(GameObject trg in t)
			{
				if(trg != null) {
					float dist		= Vector3.Distance(trg.transform.position, transform.position);
					if(trg != null && dist < distance) {
						GOtarget	= trg;
						distance	= dist;
					}
				}
			}

			target					= GOtarget;
		}
	}

	/// <summary>
	/// Flushs the target.
	/// </summary>
	void FlushTarget () {
			target		= null;
	}

	/// <summary>
	/// Updates the arrow.
	/// </summary>
	void UpdateArrow () {
		// With no enemy alive the arrow mesh is hidden.
		mesh.enabled = (target != null);

		if(target != null) {
			transform.LookAt(target.transform);
		}
	}
}
