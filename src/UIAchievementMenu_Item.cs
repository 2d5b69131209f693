using UnityEngine;

/// <summary>
/// Holds the widget references for one row of the achievements menu; it has no behaviour of its
/// own.
/// </summary>
public class UIAchievementMenu_Item : MonoBehaviour 
{

	public UILabel Title;
	public UILabel Text;
	public UILabel Procent;
	public UILabel UnlockedLabel;

	public UISlider ProgressBar;

	public UITexture Icon;
	public UISprite Unlocked;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
