using UnityEngine;

public class UIMethods : MonoBehaviour  
{
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	/// <summary>
	/// Every time the menu is shown its fade plays again from the start.
	/// </summary>
	void OnEnable () {
		ReserUIVidgets();
	}

	
	public void HideMenu () {

		ReserUIVidgets();
		gameObject.SetActive(false);
	}

	public void ShowMenu () {

		gameObject.SetActive(true);
		ReserUIVidgets();
	}

	public void ReserUIVidgets () {

		TweenAlpha al					= GetComponent<TweenAlpha>();

		if(al != null) {
			al.Reset();
			al.Play();
		}
	}


}
