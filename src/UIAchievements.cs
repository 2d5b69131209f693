/*
 * Fills an achievement popup through Unlock. Hide resets its alpha tween and deactivates it, so
 * the next showing starts the fade afresh.
 */
using UnityEngine;

public class UIAchievements : MonoBehaviour 
{
	public UILabel Title;
	public UILabel Text;
	public UILabel TargetText;
	public UISlider	TargetProgress;

	public UITexture Texture;

	void Start () {
	
	}

	
	void Update () {
	
	}

	public void Unlock (string title, string text,string targetText, Texture tex) 
	{

		Title.text		= title;
		Text.text		= text;
		TargetText.text	= targetText;

		// With no Texture widget the icon is skipped; otherwise the texture is assigned while its
		// object is inactive, and the object is then reactivated.
		if(Texture != null) {
			NGUITools.SetActive(Texture.gameObject, false);
			Texture.mainTexture		= tex;
			NGUITools.SetActive(Texture.gameObject, true);
		}
	}

	public void Hide () {

		GetComponent<TweenAlpha>().Reset();
		gameObject.SetActive(false);
	}
}
