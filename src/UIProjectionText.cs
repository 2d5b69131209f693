using UnityEngine;

public class UIProjectionText : MonoBehaviour {

	private Vector3 position;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Sets the props.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="p">Position.</param>
	public void SetProps(string text, Vector3 p) {
		// The position is only stored here.
		GetComponent<UILabel>().text		= text;
		position							= p;
	}
}
