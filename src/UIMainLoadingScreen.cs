/*
 * Sets the loading slider and forces it to redraw immediately.
 */
using UnityEngine;

public class UIMainLoadingScreen : MonoBehaviour 
{

	public UISlider ProgressBar;

	void Start () {
	
	}

	
	 void Update () {
	
	}

	public void SetProgressBar (float value) {

		ProgressBar.value			= value;
		ProgressBar.ForceUpdate();
	}
}
