/*
 * Fills the statistics panel from the global player's PropScoring on Start and on each OnEnable:
 * level and its icon, experience label and slider, and kill, boss and power-up counts. The
 * game-progress label and slider are always set to 0%.
 */
using UnityEngine;

public class UI_StaticticMenu : MonoBehaviour
{
    public UITexture LevelIco;
    public UILabel LevelLabel;
    public UILabel ExpiriencesLabel;
    public UILabel DestroyedLabel;
    public UILabel BossLabel;
    public UILabel PowerUpsLabel;
    public UILabel PGameProgressLabel;
    public UISlider ExpiriencesSlider;
    public UISlider ProgressSlider;

    // Use this for initialization
    void Start()
    {
        ReloadStatistic();
    }

    void OnEnable()
    {
        ReloadStatistic();
    }

    public void ReloadStatistic()
    {
        PropScoring p = null;
        Player player = Global.instance.GetGlobalPlayer();
        // Nothing is updated when the player or its PropScoring is missing.
        if (player != null)
        {
            p = player.GetComponent<PropScoring>();
            if (p != null)
            {
                // Element 1 of PropScoring.level is shown and also picks the icon through
                // GetLevelIcon.
                int playerLvl = p.level[1];
                LevelLabel.text = playerLvl.ToString();

                if (BB_ScoreSystem.instance != null)
                {
                    var tex = BB_ScoreSystem.instance.GetLevelIcon(playerLvl);
                    // Without a score system or an icon, the previous texture stays.
                    if (tex != null)
                    {
                        NGUITools.SetActive(LevelIco.gameObject, false);
                        LevelIco.mainTexture = tex;
                        NGUITools.SetActive(LevelIco.gameObject, true);
                    }
                }


                ExpiriencesLabel.text = p.recExpirineces.ToString();
                ExpiriencesSlider.value = p.GetLevelProcent();

                DestroyedLabel.text = p.GetKills().ToString();
                BossLabel.text = p.GetBoss().ToString();
                PowerUpsLabel.text = p.GetPowers().ToString();


                PGameProgressLabel.text = "0%";
                ProgressSlider.value = 0f;
            }
        }
    }
}
