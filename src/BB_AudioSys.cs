/*
 * Plays music, sound effects and queued voice lines through one static instance that Awake sets.
 * Every sound goes through Play. Play spawns a temporary GameObject with an AudioSource parented
 * to an emitter, scales its volume by _soundVolume and removes non-looping sounds when their clip
 * ends. FixedUpdate starts one random looping soundtrack when none is playing, and plays the
 * five-slot voice queue one clip at a time, waiting for the length of the last clip between them.
 * Both steps are skipped during a cinematic without CanPlayMusic, and while the shared config has
 * music off.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Black Bird/Systems/BB_Audio")]
public class BB_AudioSys : MonoBehaviour {
	
	// Music/Sounds Manager
	
	public static BB_AudioSys instance;
	public const int BB_MAXTARGETLIST = 10;
	private const int BB_VOICESTACKMAX = 5; // Voice Stack Max
	public bool _soundTrackEnable;
	public bool _soundVoicesEnable;
	public float _soundVolume = 0.6f;
	public float _soundTrackVolume = 1f;
	public float _soundVoiceVolume = 0.4f;
	public bool _skipSound;
	public AudioClip[] _soundTrack; // Music Track Clip
	public AudioSource _soundTrackCurrent; // Source SoundTrack
	public AudioClip _soundTrackShop; // Music Track Clip v Shop Magaz
	public AudioClip[] _soundVoiceover; // Voices for Time stack
	/// <summary>
	/// Slots hold 1-based voice numbers and 0 marks a free slot, so a voice number of 0 is never
	/// queued or played.
	/// </summary>
	private int[] _voiceStack; // Stack for Voice our sys (Size for BB_VOICESTACKMAX = 5)
	/// <summary>
	/// Seconds left before the next queued voice may start; VoiceUpdate counts it down.
	/// </summary>
	private float _voiceDelay; // Voice delay for next sound
	public bool isCinematic;
	private bool muteAllSound;
	
	/*- Voices for base num
	- look at your in voice stack, EX:
	Start(1) > Out(2)
	-*/
	public int BB_VOICE_MISSILEALERT = 1;
	public int BB_VOICE_ENEMYDEATH = 2;
	public int BB_VOICE_PLAYERDEATH = 3;
	public int BB_VOICE_PLAYERDAMAGE = 4;
	
	void Awake () {
		instance = this; // Set Static instance
		_voiceStack = new int[BB_VOICESTACKMAX];
	}
	
	void FixedUpdate () {
		if (!_soundTrackEnable || (isCinematic == true && !BB_Cinematic.instance.CanPlayMusic))
			return; // Sound Track Off
		if (BB_Configs.instance != null)
			if (!BB_Configs.instance.GetMusicEnabled())
		    	return;
		
		// SoundTrack none UPDATE
		if (_soundTrackCurrent == null) {
			if (_soundTrack.Length > 0) {  // Started Stack
				int randomTrack = Random.Range(0,_soundTrack.Length);
				// Forced past the SFX setting and looped, so it is never auto-destroyed.
				// _soundTrackCurrent stays set, and no new track is picked until
				// EnableSoundTrack(false) clears it.
				_soundTrackCurrent = instance.Play(_soundTrack[randomTrack],Camera.main.transform,_soundTrackVolume,1f,true,true,true);
			}
		}
		if (_soundVoicesEnable)
			VoiceUpdate(); // Is Voices on - Update stack
	}
	
	public void PlayShopTrack() {
		// Turning the soundtrack flag off keeps FixedUpdate from starting a random track over the
		// shop music.
		_soundTrackEnable = false;
		AudioListener.pause = false;
		EnableSkipSound(false);
		if (_soundTrackCurrent != null) {
			_soundTrackCurrent.Stop();
	       	GameObject.Destroy(_soundTrackCurrent.gameObject);
	       	_soundTrackCurrent = null;
		}
		if (_soundTrackShop != null) {
			// force is left false, so whether this track plays depends on the SFX setting.
			instance.Play(_soundTrackShop,Camera.main.transform,_soundTrackVolume,1f,true,true);
		}
	}
	
	public AudioSource PlayRandom (AudioClip[] clip, Transform emitter, float volume = 1f, float pitch = 1f, bool play = true, bool loop = false) {
		if (BB_Configs.instance != null)
			if (!BB_Configs.instance.GetSoundFXEnabled())
		    	return null;
		
		if (clip.Length > 0) {
			int randomClip = Random.Range(0,clip.Length);
			// Random.Range with int bounds excludes the max, so each index from 0 to Length-1 is
			// equally likely. force is true because the SFX check already ran above.
			return Play(clip[randomClip],emitter,volume,pitch,play,loop,true);
		}
		else
			return null;
	}
	
	public AudioSource Play (AudioClip clip, Transform emitter, float volume = 1f, float pitch = 1f, bool play = true, bool loop = false, bool force = false) {
		if (BB_Configs.instance != null)
			if (!BB_Configs.instance.GetSoundFXEnabled() && !force)
		    	return null;
		// _skipSound returns null even when force is true.
		if (!_skipSound) {
    		GameObject go = new GameObject("Audio: " + clip.name);
			go.transform.position = emitter.position;
	   		// Parenting makes the sound follow the emitter, and it is destroyed together with the
	   		// emitter.
	   		go.transform.parent = emitter;
    		AudioSource source = go.AddComponent<AudioSource>();
    	            
	      	source.clip = clip;  
	      	// Example: a voice at 0.4 with _soundVolume 0.6 plays at 0.24.
	      	source.volume = volume * _soundVolume;
	      	source.pitch = pitch;
	      	
	      	if (play)
	      		source.Play();
	      	source.loop = loop;
	      	
	      	if (!loop)
	      		GameObject.Destroy(go,clip.length);
	      	  
     		return source;
		}
		else
			return null;
	}
	
	// ********** VOICES MANAGER ******************
	public void Voice (int pNum, bool hiPriority = false) {
		if (!_soundVoicesEnable)
			return;
		// Return if Voice not active
		if (hiPriority) { // Write in head
			// A high-priority voice overwrites slot 0 without the duplicate check. VoiceUpdate
			// scans from slot 0, so it plays next.
			_voiceStack[0] = pNum;
			return; // Return
		}
		
		//Check for twices
		for (int i=0; i< BB_VOICESTACKMAX; i++)
			if (_voiceStack[i] == pNum)
				return;
		
		// Write to null-stack
		for (int i=0; i< BB_VOICESTACKMAX; i++) {
			if (_voiceStack[i] == 0) {
				_voiceStack[i] = pNum;
				return;
			}
		}
	}
	
	public void VoiceFlushStack() {
		for (int i=0; i< BB_VOICESTACKMAX; i++)
			_voiceStack[i] = 0;
	}
	
	private void VoiceUpdate() {
		if (_voiceDelay <= 0f) {
			// Only the first non-empty slot plays per pass. Example: stack {0,3,2,0,0} plays clip
			// index 2 now, then clip index 1 once the delay runs out.
			for (int i=0; i < BB_VOICESTACKMAX; i++) {
				if (_voiceStack[i] > 0) {
					AudioSource source = Play(_soundVoiceover[_voiceStack[i]-1],Camera.main.transform,_soundVoiceVolume, 1f, true, false);
					// When Play returns null (sound skipped or SFX off), the delay stays at zero.
					// The slot is still cleared, so that voice is lost.
					if (source != null)
						_voiceDelay = source.clip.length;
					_voiceStack[i] = 0;	
					return;
				}
			}
		}
		else
			_voiceDelay -= Time.deltaTime;
	}
	
	// Audio Listener Behaviour
	public void EnableSound (bool state) {
		AudioListener.pause = !state;	
	}
	
	public void EnableSkipSound (bool state) {
		_skipSound = state;
	}
	
	public void EnableSoundTrack (bool state) {
		// Disable soundTrack - Stop Music 
		if (!state) {
			if (_soundTrackCurrent != null) {
				_soundTrackCurrent.Stop();
		       	GameObject.Destroy(_soundTrackCurrent.gameObject);
		       	_soundTrackCurrent = null;
			}
		}
		_soundTrackEnable = state;
	}
	
	public void EnableVoices (bool state) {
		// Flush Voice Stack if Disable
		if (!state)
			VoiceFlushStack();
		_soundVoicesEnable = state;
	}
	
	public void MuteAllSounds () {
		// Works as a toggle. Unmuting turns voices and soundtrack on whatever their state was
		// before the mute.
		muteAllSound = !muteAllSound;
		if (muteAllSound) {
			EnableVoices(false);
			EnableSoundTrack(false);
			_skipSound = true;	
		}
		else {
			EnableVoices(true);
			EnableSoundTrack(true);
			_skipSound = false;	
		}
	}
}
