/*
 * Drives the single-player map selection screen from BB_ScoreSystem.instance.Maps, showing the
 * current map's name, icon, records, challenges and reward. Start jumps to the last unlocked map.
 * Each Switch method changes currentMap, calls LoadMapInfo to refill the widgets, and then
 * rewrites the progress label that LoadMapInfo sets. OnEnable copies the game's difficulty into
 * the popup, and ChangeScoreGain maps the popup text to one of four score-gain labels.
 */
using System;
using UnityEngine;

public class UISinglePlayer : MonoBehaviour
{
    /// <summary>
    /// Awake keeps the first instance alive across scene loads and destroys the GameObject of any
    /// later copy.
    /// </summary>
    public static UISinglePlayer instance;
    public UILabel MapProgressLabel;
    public UILabel MapNameLabel;
    public UILabel ScoreRecordLabel;
    public UILabel TimeRecordLabel;
    public UITexture MapIco;
    public UIPopupList DiffPopup;
    public UILabel[] ScoreGain;
    public UIToggle[] Toogles;
    public UILabel[] TooglesLabel;
    public GameObject RewardGO;
    public UILabel rewardItemName;
    public UITexture rewardItemIco;
    public UILabel rewardUnlocked;
    public UIButton continueButton;
    /// <summary>
    /// Index into Maps of the shown map; the Switch methods set it and StartSelectedLevel reads it.
    /// </summary>
    [HideInInspector]
    public Int32 currentMap;

    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(transform.gameObject);
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        SwitchToEndMap();
    }

    void OnEnable()
    {
        if (BB_GameMode.instance != null)
        {
            // Each mode maps to the string ChangeScoreGain switches on; any other mode leaves the
            // popup unchanged.
            switch (BB_GameMode.instance.GetDifficluMode())
            {
                case (BB_GameMode.modes.hell):
                    DiffPopup.value = "HELL";
                    break;
                case (BB_GameMode.modes.hard):
                    DiffPopup.value = "HARD";
                    break;
                case (BB_GameMode.modes.normal):
                    DiffPopup.value = "NORMAL";
                    break;
                case (BB_GameMode.modes.easy):
                    DiffPopup.value = "EASY";
                    break;
            }
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Does nothing without a score system. map must be a valid index, and the map may have no more
    /// challenges than Toogles and TooglesLabel have entries.
    /// </summary>
    public void LoadMapInfo(int map = 0)
    {
        var mapSys = BB_ScoreSystem.instance;
        if (mapSys != null)
        {
            int curMapsCount = 0;
            for (int i = 0; i < mapSys.Maps.Length; i++)
                if (mapSys.Maps[i].GetUnlocked())
                    curMapsCount++;
            // Continue is offered only when at least two maps are unlocked.
            continueButton.gameObject.SetActive(curMapsCount > 1);

            // The numerator is fixed at 1 here; every Switch method overwrites this label with the
            // real position right after the call. The denominator is the scene count minus 3.
            MapProgressLabel.text = "1 / " + (Application.levelCount - 3).ToString();

            MapNameLabel.text = mapSys.Maps[map].Name;

            if (mapSys.Maps[map].ico != null)
            {
                NGUITools.SetActive(MapIco.gameObject, false);
                MapIco.mainTexture = mapSys.Maps[map].ico;
                NGUITools.SetActive(MapIco.gameObject, true);
            }

            String recScore = mapSys.Maps[map].scoreRecord.ToString();
            if (recScore == String.Empty) recScore = "0";

            ScoreRecordLabel.text = "[ffff00]$[ffffff]" + recScore;

            String recTime = mapSys.Maps[map].timeRecord.ToString();
            // A record of exactly 0 shows dashes; anything else goes through ConvertTimer.
            if (recTime == "0") recTime = "-- : -- : --"; else recTime = ConvertTimer(mapSys.Maps[map].timeRecord);
            TimeRecordLabel.text = recTime;

            // Only the first two toggles are hidden up front; the loop below re-shows one toggle
            // per challenge.
            for (int i = 0; i < 2; i++)
                Toogles[i].gameObject.SetActive(false);

            // Both start hidden, so a map without challenges or without a reward item shows
            // neither.
            RewardGO.SetActive(false);
            rewardUnlocked.gameObject.SetActive(false);
            if (mapSys.Maps[map].challenges.Length > 0)
            {
                int completeChallengesCount = 0;
                RewardGO.SetActive(false);
                for (int i = 0; i < mapSys.Maps[map].challenges.Length; i++)
                {
                    Toogles[i].gameObject.SetActive(true);
                    TooglesLabel[i].text = " - " + mapSys.Maps[map].challenges[i].name;
                    Toogles[i].value = mapSys.Maps[map].challenges[i].completed;
                    if (mapSys.Maps[map].challengesRewardItem != null)
                    {
                        RewardGO.SetActive(true);
                        rewardItemName.text = mapSys.Maps[map].challengesRewardItem.itemName;
                        if (mapSys.Maps[map].challengesRewardItem != null)
                        {
                            NGUITools.SetActive(rewardItemIco.gameObject, false);
                            rewardItemIco.mainTexture = mapSys.Maps[map].challengesRewardItem.icon;
                            NGUITools.SetActive(rewardItemIco.gameObject, true);
                        }
                    }

                    if (mapSys.Maps[map].challenges[i].completed) completeChallengesCount++;
                }
                // The badge shows only when every challenge is complete, e.g. 2 of 2 but not 1 of
                // 2.
                rewardUnlocked.gameObject.SetActive(completeChallengesCount == mapSys.Maps[map].challenges.Length);
            }
        }
    }

    public void StartSelectedLevel()
    {
        BB_MainMenu.instance.StartCustomLevel(BB_ScoreSystem.instance.Maps[currentMap].levelIndex);
    }

    /// <summary>
    /// Scans Maps from the end and returns the levelIndex of the last unlocked map minus one. It
    /// returns 1 when there is no score system or no map is unlocked.
    /// </summary>
    public int GetLastUnlockedMapIndex()
    {
        var mapSys = BB_ScoreSystem.instance;
        if (mapSys != null)
        {
            for (int i = mapSys.Maps.Length - 1; i >= 0; i--)
            {
                if (mapSys.Maps[i].GetUnlocked())
                {
                    return mapSys.Maps[i].levelIndex - 1;
                }
            }
        }
        else
        {
            return 1;
        }
        return 1;
    }
    /// <summary>
    /// Steps forward and wraps to 0 after the last map. A locked next map also falls back to 0,
    /// e.g. from 2 with map 3 locked lands on 0.
    /// </summary>
    public void SwitchNextMap()
    {
        var mapSys = BB_ScoreSystem.instance;
        if (mapSys != null)
        {
            int i = currentMap + 1;
            if (mapSys.Maps.Length == i) i = 0;
            if (!mapSys.Maps[i].GetUnlocked()) i = 0;

            currentMap = i;
            LoadMapInfo(currentMap);
            MapProgressLabel.text = (currentMap + 1).ToString() + " / " + (Application.levelCount - 3).ToString();
        }
    }
    /// <summary>
    /// Subtracts one more, so levelIndex 4 gives currentMap 2 and a label of "3 / ..."; with no
    /// score system currentMap is 1 - 1 = 0.
    /// </summary>
    public void SwitchToEndMap()
    {
        currentMap = GetLastUnlockedMapIndex() - 1;
        LoadMapInfo(currentMap);
        MapProgressLabel.text = (currentMap + 1).ToString() + " / " + (Application.levelCount - 3).ToString();
    }
    /// <summary>
    /// Steps back and wraps from 0 to the last map. If that map is locked, it jumps to the map
    /// SwitchToEndMap would choose.
    /// </summary>
    public void SwitchPrevMap()
    {
        var mapSys = BB_ScoreSystem.instance;
        if (mapSys != null)
        {
            int i = currentMap - 1;
            if (i < 0) i = mapSys.Maps.Length - 1;
            if (!mapSys.Maps[i].GetUnlocked()) i = GetLastUnlockedMapIndex() - 1;

            currentMap = i;
            LoadMapInfo(currentMap);
            MapProgressLabel.text = (currentMap + 1).ToString() + " / " + (Application.levelCount - 3).ToString();
        }
    }

    /// <summary>
    /// Shows the label for the popup's difficulty, EASY to HELL at indices 0 to 3, and replays its
    /// tweens; an unknown value leaves all labels hidden.
    /// </summary>
    public void ChangeScoreGain()
    {
        foreach (UILabel l in ScoreGain)
            l.gameObject.SetActive(false);

        if (DiffPopup != null)
        {
            switch (DiffPopup.value)
            {
                case "HELL":
                    ScoreGain[3].gameObject.SetActive(true);
                    ActivatePanel(ScoreGain[3].gameObject);
                    break;
                case "HARD":
                    ScoreGain[2].gameObject.SetActive(true);
                    ActivatePanel(ScoreGain[2].gameObject);
                    break;
                case "NORMAL":
                    ScoreGain[1].gameObject.SetActive(true);
                    ActivatePanel(ScoreGain[1].gameObject);
                    break;
                case "EASY":
                    ScoreGain[0].gameObject.SetActive(true);
                    ActivatePanel(ScoreGain[0].gameObject);
                    break;
            }
        }
    }

    /// <summary>
    /// Each tween is reset to its start before playing, so the effect reruns on every call; a
    /// missing tween is skipped.
    /// </summary>
    public void ActivatePanel(GameObject panel)
    {
        var tweenA = panel.GetComponent<TweenAlpha>();
        if (tweenA != null)
        {
            tweenA.Reset();
            tweenA.Play();
        }

        var tweenS = panel.GetComponent<TweenScale>();
        if (tweenS != null)
        {
            tweenS.Reset();
            tweenS.Play();
        }
    }

    /// <summary>
    /// Truncates to whole seconds and pads each field to two digits, e.g. 3725.9 gives minutes 62,
    /// hours 1 and "01:02:05". Hours are not wrapped, so 100 hours prints "100".
    /// </summary>
    string ConvertTimer(float time)
    {
        int intTime = (int)time;
        int minutes = intTime / 60;
        int hours = minutes / 60;

        String seconds = (intTime % 60).ToString();
        if (seconds.Length == 1) seconds = "0" + seconds;

        String outMinutes = (minutes % 60).ToString();
        if (outMinutes.Length == 1) outMinutes = "0" + outMinutes;

        String outHours = hours.ToString();
        if (outHours.Length == 1) outHours = "0" + outHours;

        String outTime = outHours + ":" + outMinutes + ":" + seconds;
        return outTime;
    }
}
