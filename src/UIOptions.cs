/*
 * Copies the stored configs into the options widgets whenever the menu is enabled, and writes the
 * widget values back to BB_Configs on a change.
 */
using UnityEngine;

public class UIOptions : MonoBehaviour 
{

	public UIPopupList GraphicsSettings;

	public UIToggle MusicCheckBox;
	public UIToggle SfxCheckBox;

	 void Update () {
	
	}


	void OnEnable () {
		GraphicsSettings.value 	= BB_Configs.instance.graphicsSettings;
		MusicCheckBox.value		= BB_Configs.instance.GetMusicEnabled();
		SfxCheckBox.value		= BB_Configs.instance.GetSoundFXEnabled();
	}

	/// <summary>
	/// All three values are pushed together, so toggling one also re-applies the other two.
	/// </summary>
	public void OnSettingChanged () {

		BB_Configs.instance.GraphicsSettingsChange(GraphicsSettings.value);
		BB_Configs.instance.ToogleMusicEnaled(MusicCheckBox.value);
		BB_Configs.instance.ToogleSFXEnaled(SfxCheckBox.value);
	}
}
