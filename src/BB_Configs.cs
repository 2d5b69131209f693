/*
 * Keeps one settings object alive across scene loads, holding the graphics preset name and the
 * music and effects switches. Other systems read the switches through the getters. Each setter
 * calls OnSettingsChanged, which applies the matching quality level, toggles two camera post
 * effects and sends the music switch to the audio system. Each newly loaded scene gets the
 * post-effect settings applied to its own camera.
 */
using UnityEngine;

public class BB_Configs : MonoBehaviour {

	public static BB_Configs instance;
	
	public string graphicsSettings = "HIGH";
	public bool soundMusic = true;
	public bool soundFX = true;
	
	void Awake () {
		if (instance == null) {
			// The first instance survives scene loads; any later copy destroys its own object.
			DontDestroyOnLoad(transform.gameObject);
			instance = this;
		} else {
			Destroy(this.gameObject);	
		}
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	void OnLevelWasLoaded() {
		// A copy that destroyed itself in Awake is still there until the end of the frame.
		if (instance == this)
        TakeASettings();
	}
	
	void TakeASettings() {
		AntialiasingAsPostEffect angtialisingPE = Camera.main.GetComponent<AntialiasingAsPostEffect>();
		ContrastEnhance contrastPE = Camera.main.GetComponent<ContrastEnhance>();
		// Any value other than "LOW" turns both effects on.
		if (graphicsSettings == "LOW") {
			if (angtialisingPE != null)
				angtialisingPE.enabled = false;
			if (contrastPE != null)
				contrastPE.enabled = false;
		}
		else {
			if (angtialisingPE != null)
				angtialisingPE.enabled = true;
			if (contrastPE != null)
				contrastPE.enabled = true;
		}
	}
	
	// Sound Settings
	public void ToogleMusicEnaled(bool value) {
		soundMusic = value;
		OnSettingsChanged();
	}
	public void ToogleSound() {
		// Both switches follow the inverted music state, so music on with effects off turns both
		// off.
		bool value = !soundMusic;
		soundMusic = value;
		soundFX = value;
		OnSettingsChanged();
	}
	public void ToogleSFXEnaled(bool value) {
		soundFX = value;
		OnSettingsChanged();
	}
	
	public bool GetMusicEnabled() {
		return soundMusic;
	}
	public bool GetSoundFXEnabled() {
		return soundFX;
	}
	
	//Graphics Settings
	public void GraphicsSettingsChange(string settings) {
		graphicsSettings = settings;
		OnSettingsChanged();
	}
	
	public void OnSettingsChanged() {
		string[] qualityNames = QualitySettings.names;
		for (int i = 0; i < qualityNames.Length; i++) {
			// Names must match exactly; with no match the quality level stays as it was.
			if (qualityNames[i] == graphicsSettings) {
				QualitySettings.SetQualityLevel(i, true);
				break;
			}
		}
    	TakeASettings();
		// Needs BB_AudioSys.instance. Enabling music that is already on only sets the flag.
		BB_AudioSys.instance.EnableSoundTrack(GetMusicEnabled());
	}
	
	public void ToogleFullScreen() {
		Screen.fullScreen = !Screen.fullScreen;
		// The new mode takes effect at the end of the frame, so the check reads the mode before the toggle.
		if (Screen.fullScreen)
			Screen.SetResolution(950,540,false);
		else
			Screen.SetResolution(Screen.currentResolution.width,Screen.currentResolution.height,true);
	}
}
