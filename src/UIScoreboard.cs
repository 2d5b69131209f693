/*
 * Animates the round scoreboard every frame. It reads the round's numbers, writes them as labels
 * along with the formatted round time, and eases three sliders up toward each value's share of its
 * maximum.
 */
using UnityEngine;

public class UIScoreboard : MonoBehaviour 
{

	public UILabel totalReward;
	public UILabel roundTimer;

	public UILabel scoresGetedLeb;
	public UILabel objectsDestroyedLeb;
	public UILabel pickupsUppedLeb;

	public UISlider scoresGeted;
	public UISlider objectsDestroyed;
	public UISlider pickupsUpped;


	// Use this for initialization
	void Start () {
	}

	void OnEnable () {
	}
	
	// Update is called once per frame
	void Update () {
		CalculateProps();
	}

	private void CalculateProps () {


		Player player			= Global.instance.GetGlobalPlayer();
		PropScoring p			= null;

		if(player != null){
			p					= player.GetComponent<PropScoring>();
		}

		// The score slider is measured against a fixed 10000, so 2500 scores fill a quarter of it.
		int max_totalReward		= 10000;
		int max_objectKills		= SpawnSystem.instance.GetKIllMaximumOnRound();
		int max_powersup		= Global.instance.GetPickUpOnround();

		int tr					= 0;
		int sG					= 0;
		int oD					= 0;
		int pU					= 0;

		if(Global.instance.roundReleased) {
			tr					= Global.instance.roundtotalScores;
			sG					= Global.instance.roundScores;
			oD					= Global.instance.roundKills;
			pU					= Global.instance.roundPickups;	
		}

		// The player's PropScoring values take precedence over the stored round values; with
		// neither source, every value is 0.
		if(p != null){
			tr					= p.GetScores();
			sG					= p.GetOnLevelScores();
			oD					= p.GetKillsOnLevel();
			pU					= p.GetPowersOnLevel();
		}

		float Timer				= Global.instance.GetRoundTimer();
		roundTimer.text			= ConvertTimer(Timer);
		// Marks the round timer expired on every frame the scoreboard updates.
		Global.instance.SetRoundTimerExpired(true);

		if(BB_ScoreSystem.instance != null){
			totalReward.text		=  tr.ToString();
		}

		scoresGetedLeb.text		=  sG.ToString();
		objectsDestroyedLeb.text=  oD.ToString();
		pickupsUppedLeb.text	=  pU.ToString();
		
		SetProgressBar(scoresGeted, 			Procental(sG, max_totalReward));
		SetProgressBar(objectsDestroyed,		Procental(oD, max_objectKills));
		SetProgressBar(pickupsUpped,			Procental(pU, max_powersup));
	}

	public float Procental (int x, int max) {
		// For example, x of 30 against a max of 120 gives 0.25.
		float p					=  ( 1.0f / max ) * x;
		return p;
	}


	public void SetProgressBar (UISlider bar, float fvalue) {
		
		// A bar only grows, at 0.85 per second, so filling it takes about 1.2 seconds; it never
		// moves down toward a lower target.
		if(bar.value < fvalue) {
			bar.value		+= 0.85f * Time.deltaTime;
		}
		
		bar.ForceUpdate();
	}

	/// <summary>
	/// Formats whole seconds as HH:MM:SS; 3725.6 becomes 3725 seconds and then 01:02:05. Hours
	/// don't wrap, so 100 hours or more gives three digits.
	/// </summary>
	private string ConvertTimer (float time) {

		int secs				= (int)time;
		int mins				= secs / 60;
		int hours				= mins / 60;

		string sec				= (secs % 60).ToString();
		if(sec.Length == 1) {
			sec					= "0" + sec;
		}

		string min				= (mins % 60).ToString();
		if(min.Length ==1 ){
			min					= "0" + min;
		}
		
		string hour				= hours.ToString();
		if(hour.Length == 1){
			hour				= "0" + hour;
		}

		string final			= hour + ":" + min + ":" + sec;

		return final;
	}

	public void RestartLevel () {

		Global.instance.RepeatLevel();

	}


}
