/*
 * Switches a player window between its shop, stats and achievements panels. Each Open method
 * activates one panel, deactivates the other two and replays the shown panel's alpha tween from
 * the start, skipping any panel left unassigned. Next just hides the whole window.
 */
using UnityEngine;

public class UIPlayerWindow : MonoBehaviour {

	public UIButton AchivmentsBut;

	public UIPanel PanelShop;
	public UIPanel PanelStats;
	public UIPanel PanelAchiv;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OpenAchievements () {
		if(PanelShop != null){
			PanelShop.gameObject.SetActive(false);
		}

		if(PanelStats != null){
			PanelStats.gameObject.SetActive(false);
		}

		if(PanelAchiv != null){
			PanelAchiv.gameObject.SetActive(true);
			ReloadAnim(PanelAchiv.gameObject);
		}
	}

	public void OpenShop () {
		if(PanelShop != null){
			PanelShop.gameObject.SetActive(true);
			ReloadAnim(PanelShop.gameObject);
		}

		if(PanelStats != null){
			PanelStats.gameObject.SetActive(false);
		}

		if(PanelAchiv != null){
			PanelAchiv.gameObject.SetActive(false);
		}
	}

	public void OpenStats () {

		if(PanelShop != null){
			PanelShop.gameObject.SetActive(false);
		}

		if(PanelStats != null){
			PanelStats.gameObject.SetActive(true);
			ReloadAnim(PanelStats.gameObject);
		}

		if(PanelAchiv != null){
			PanelAchiv.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reset followed by Play restarts the fade from its beginning even if it had finished; objects
	/// without a TweenAlpha are left as they are.
	/// </summary>
	public void ReloadAnim (GameObject obj) {

		TweenAlpha tweenAlpha		= obj.GetComponent<TweenAlpha>();

		if(tweenAlpha != null) {
			tweenAlpha.Reset();
			tweenAlpha.Play();
		}

	}

	public void Next () {
		
		gameObject.SetActive(false);
	}

}
