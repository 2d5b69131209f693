/*
 * Builds the achievements list on Start and on each OnEnable. It destroys the previous rows,
 * instantiates one prefab row per achievement in BB_ScoreSystem.instance under the grid, and fills
 * its title, text, progress and icon. It then repositions the grid, scrolls to the top and writes
 * an "unlocked/total" count.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UI_AchievementsMenu : MonoBehaviour
{
    /// <summary>
    /// Holds the rows created by LoadAllAchievements; ClearList destroys them so repeated enables
    /// do not duplicate rows.
    /// </summary>
    public List<GameObject> achievementList;
    public UILabel Count;
    public UIGrid List;
    public UIScrollBar Scroll;
    public GameObject AchievementPrefab;

    // Use this for initialization
    void Start()
    {
        LoadAllAchievements();
    }

    void OnEnable()
    {
        LoadAllAchievements();
    }

    private void LoadAllAchievements(bool clearList = true)
    {
        Int32 maxCount = 0;
        Int32 unlockedCount = 0;

        if (clearList) ClearList();

        var mapSys = BB_ScoreSystem.instance;
        if (mapSys != null)
        {
            foreach (Achievements achv in mapSys.Achievements)
            {
                maxCount++;

                GameObject newItem = Instantiate(AchievementPrefab, List.transform.position, List.transform.rotation) as GameObject;
                newItem.transform.parent = List.transform;
                // Reparenting keeps the world scale, so local scale is reset to 1.
                newItem.transform.localScale = new Vector3(1, 1, 1);

                UIAchievementMenu_Item item = newItem.GetComponent<UIAchievementMenu_Item>();
                if (item != null)
                {
                    item.Title.text = achv.Name;
                    item.Text.text = achv.Text;

                    float prc = achv.CalculateProgress();
                    if (achv.GetUnlocked() == 0)
                    {
                        // Locked achievements show truncated progress, e.g. 0.456 becomes 45%.
                        item.Procent.text = ((int)(achv.CalculateProgress() * 100)).ToString() + "%";
                        item.ProgressBar.value = prc;
                    }
                    else
                    {
                        item.Procent.text = "100%";
                        item.ProgressBar.value = 1.0f;
                        // An achievement whose GetUnlocked() is non-zero always shows full
                        // progress, whatever CalculateProgress returns.
                        unlockedCount++;
                    }

                    NGUITools.SetActive(item.Icon.gameObject, false);
                    item.Icon.mainTexture = achv.ico;
                    NGUITools.SetActive(item.Icon.gameObject, true);

                    // Convert.ToBoolean treats any non-zero unlock value as true.
                    item.Unlocked.gameObject.SetActive(Convert.ToBoolean(achv.GetUnlocked()));
                    item.UnlockedLabel.gameObject.SetActive(Convert.ToBoolean(achv.GetUnlocked()));
                }

                achievementList.Add(newItem);
            }
        }

        List.repositionNow = true; Scroll.value = 0;
        // E.g. 3 unlocked of 10 gives "3/10"; without a score system it reads "0/0".
        Count.text = unlockedCount.ToString() + "/" + maxCount.ToString();
    }
    public void ClearList()
    {
        if (achievementList.Count > 0)
        {
            foreach (GameObject go in achievementList)
            {
                if (go != null)
                {
                    Destroy(go.gameObject);
                }
            }
            achievementList.Clear();
        }
    }
}
