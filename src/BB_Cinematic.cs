/*
 * Runs a timed intro sequence. It plays a camera animation, locks player controls, draws black
 * letterbox bars and can fade in an author texture, then restores everything when the timer runs
 * out or a skip key is pressed. Cinematic(bool) is the single switch. It pushes the on/off state
 * to the audio system, spawn system, camera controller and HUD so they all agree. Start may
 * shorten the sequence before _maxTime is captured.
 */
using UnityEngine;
using System.Collections;

public class BB_Cinematic : MonoBehaviour {
	
	// The BB Titan Cinematic System
	
	public static BB_Cinematic instance;
	
	/// <summary>
	/// Public switch. Update compares it with _cinemaTrue and calls Cinematic when another script
	/// flips it.
	/// </summary>
	public bool _bB_Cinematic = true;
	public string bb_CinematicName;
	public int cinemaRectHeight = 10;
	public float _cinemaTime = 14;
	public bool _drawAuthors = true;
	/// <summary>
	/// Lets the audio system start the soundtrack while the cinematic runs.
	/// </summary>
	public bool CanPlayMusic;
	
	private float _maxTime;
	private bool _cinemaTrue;
	private Texture2D rgb_texture;
	private int _alphastate;
	private float _alpha = 0f;
	public Texture _theText;
	public UIinGameHUD _hudObject;
	
	public AudioClip cineMusic;
	private AudioSource cineMusicSource;
	
	// Object Reset
	public ArrayList _blockControlled;
	
	// Only one item restricted 
	public GameObject SkipByItem;
	
	void Awake () {
		instance = this;
		_blockControlled = new ArrayList();
	}
	
	void Start () {
		// Owning the SkipByItem ship swaps in a 5-second LevelStart animation with no music and no
		// author text.
		if(Global.instance.itemPrimaryShip == SkipByItem)
		{ 
			bb_CinematicName = "LevelStart";
			_cinemaTime = 5;
			cineMusic = null;
			_drawAuthors = false;
			CanPlayMusic = true;
		}
		
		//Not Skipped
		Time.timeScale = 1f;
		// Captured after the override so StartCinematic restarts from the chosen length.
		_maxTime = _cinemaTime;
		GenRectangle();
		if (_bB_Cinematic)
			StartCinematic(bb_CinematicName, _drawAuthors);
	}
	
	public void StartCinematic (string name, bool authors = false) {
		bb_CinematicName = name;
		Cinematic(true);
		_cinemaTime = _maxTime;
		_drawAuthors = authors;
	}
	
	void Update () {
		// Demo Auto-Cinematic Flag
		if (_cinemaTrue != _bB_Cinematic) {
			Cinematic (_bB_Cinematic);	
		}
		
		if (_cinemaTrue) { // Update Timelight
			// Example: 14 seconds at 60 frames per second ends after about 840 frames.
			_cinemaTime -= Time.deltaTime;
			if (_cinemaTime <= 0f) {
				Cinematic (false);
			}	
			if (Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.Space)||Input.GetKeyDown(KeyCode.Return)||Input.GetKeyDown(KeyCode.Backspace))
				SkipCinematic();
		}
	}
	
	private void Cinematic (bool isStatus) {
		
		if (isStatus) { // Play
			Camera.main.animation.Play(bb_CinematicName);
			StateObjects(false);
			if (cineMusic != null)
				if (BB_Configs.instance != null)
					if (BB_Configs.instance.GetMusicEnabled()) {
						// Forced past the SFX setting, but only when music is enabled. It is not
						// looped, so Play removes it after the clip length.
						cineMusicSource = BB_AudioSys.instance.Play(cineMusic,Camera.main.transform,BB_AudioSys.instance._soundTrackVolume,1f,true,false,true);
					}
		}
		else { // Stop
			Camera.main.animation.Stop();
			StateObjects(true);
			if (cineMusicSource != null) {
				// Destroying the source early cuts the music when the cinematic is skipped.
				GameObject.Destroy(cineMusicSource.gameObject);
				cineMusicSource = null;
			}
		}
		
		// While this is true, the audio system's FixedUpdate does nothing unless CanPlayMusic is
		// set, so queued voices wait too.
		BB_AudioSys.instance.isCinematic = isStatus;
		
		if (SpawnSystem.instance != null) 
			SpawnSystem.instance.isCinematic = isStatus;
		
		Camera.main.camera.GetComponent<CameraControl>()._cinimatic = isStatus;
		_hudObject.SetSinematic(isStatus);
		_cinemaTrue = isStatus;
		_bB_Cinematic = isStatus;
		Screen.showCursor = isStatus;
	}
	
	void OnGUI() {
		if(!_bB_Cinematic)
			return;
	   	// Bar sizes use integer division. At a screen height of 1080 px the top bar is 108 px; the
	   	// bottom one starts at 972 px and is 120 px tall.
	   	Render_Colored_Rectangle(0,0,Screen.width,Screen.height/cinemaRectHeight,0f,0f,0f);
		Render_Colored_Rectangle(0,Screen.height-Screen.height/cinemaRectHeight,Screen.width,Screen.height/9,0f,0f,0f);
		
		if (_drawAuthors) {
			// Text
			if (_alphastate==0) {
				// Alpha rises by deltaTime/10, reaching full in about ten seconds, then falls over
				// about five. State -1 keeps it at zero, so the text fades in and out only once.
				if (_alpha<1f)
					_alpha+=Time.deltaTime/10f;
				else
					_alphastate = 1;
			}
			else {
				if (_alpha>0f)
					_alpha-=Time.deltaTime/5f;
				else
					_alphastate = -1;
			}
			UIinGameHUD.instance.SetCustomColor(1f,1f,1f,_alpha);
			UIinGameHUD.instance.DrawElement(
				_theText,(Screen.width/2),
				Screen.height-Screen.height/2,
				2.5f
				);	
		}
	}
	
	private void StateObjects (bool state) {
		
		if (!state) {
			// Only active player objects whose control is currently on are locked and recorded, so
			// restoring re-enables just those.
			Object[] objs = FindObjectsOfType(typeof(GameObject));
			foreach (GameObject obj in objs)
				if (obj.GetComponent<Player>() != null)
					if (obj.GetComponent<Player>()._enableControl)
						if (obj.GetComponent<Player>().isPlayer) {
							obj.GetComponent<Player>()._enableControl = state;
							if (obj.GetComponent<Vehicle>() != null)
								obj.GetComponent<Vehicle>().enableControl = state;
							_blockControlled.Add(obj);
						}
		}
		else {
			foreach (GameObject obj in _blockControlled)
				if (obj != null){
					obj.GetComponent<Player>()._enableControl = state;
					if (obj.GetComponent<Vehicle>() != null)
						obj.GetComponent<Vehicle>().enableControl = state;
				}
		}
	}
	
	// Little Support Code for Basic Render
	private void GenRectangle() {
		// Built once from the screen size in Start; GUI.Box stretches it to fill each bar.
		rgb_texture = new Texture2D(Screen.width,Screen.height/cinemaRectHeight);
		Color newcolor = new Color(0f,0f,0f);
		for(int x = 0; x < Screen.width; ++x)
			for(int y = 0; y < (Screen.height/cinemaRectHeight); ++y)
				rgb_texture.SetPixel(x, y, newcolor);
		rgb_texture.Apply();
	}
	
	// Hardcore Basic Render Style (Very dirty code tricks)
	private void Render_Colored_Rectangle(int x, int y, int w, int h,float r, float g, float b)  
	{  
	    GUIStyle tmpStyle = new GUIStyle();  
	    // This replaces the box style of the active skin, which affects every later GUI.Box call.
	    GUI.skin.box = tmpStyle;  
	    GUI.Box(new Rect(x, y, w, h), rgb_texture);  
	} 
	
	public bool InCinematic() {
		return _cinemaTrue;
	}
	
	public void SkipCinematic() {
		Cinematic (false);
	}
}
