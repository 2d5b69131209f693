/*
 * Runs the item store. LoadAllItems rebuilds the grid from Global.instance.itemGlobalList, keeping
 * market items whose type equals SortBy, and marks owned and equipped rows. SelectItem decides
 * which of the buy button, no-money label and equip button show. BuyItem unlocks, rebuilds,
 * reselects and equips the item, then spends the price and saves. UI_StoreItem rows call back
 * through the static instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Store : MonoBehaviour
{
    public static UI_Store instance;
    public List<GameObject> itemList;
    public UI_StoreItem SelectedItem;
    public UIPanel Store;
    public UILabel myMoney;
    public UILabel noMoney;
    public UIGrid List;
    public UIScrollBar Scroll;
    public UIButton BuyButton;
    public UIButton EquipButton;
    public GameObject PowerBar;
    public UIToggle[] PowerBox;
    public GameObject ItemPrefab;

    /// <summary>
    /// The current category, one of "Weapon", "Ship" or "Missile" as set by the Sort methods.
    /// </summary>
    public string SortBy = "Weapon";
    public AudioClip SelectSound;
    public AudioClip EquipSound;
    public AudioClip BuySound;

    /// <summary>
    /// The item GameObject bought most recently; EquipItem compares against it once and then clears
    /// it.
    /// </summary>
    public GameObject lastUnlockedItem;

    // Use this for initialization
    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this);
    }

    void Start()
    {
        LoadAllItems();
    }

    void OnEnable()
    {
        LoadAllItems();
    }
    /// <summary>
    /// The selection is cleared first so no row about to be destroyed stays selected. dropSlider
    /// false keeps the scroll position, as BuyItem uses.
    /// </summary>
    private void LoadAllItems(bool clearList = true, bool dropSlider = true)
    {
        SelectItem(null);
        int count = 0;
        if (clearList) ClearList();

        if (Global.instance != null && Global.instance.GetGlobalPlayer() != null)
            myMoney.text = Global.instance.GetGlobalPlayer().GetComponent<PropScoring>().GetScores().ToString();
        // The panel stays hidden while rows are built and is shown again before the grid
        // repositions.
        NGUITools.SetActive(Store.gameObject, false);
        if (Global.instance.itemGlobalList.Count > 0)
        {
            foreach (GameObject i in Global.instance.itemGlobalList)
            {
                BB_Item item = i.GetComponent<BB_Item>();
                if (!item.inMarket)
                { continue; }
                if (item.type != SortBy) continue;

                GameObject newItem = Instantiate(ItemPrefab, List.transform.position, List.transform.rotation) as GameObject;
                newItem.transform.parent = List.transform;
                newItem.transform.localScale = new Vector3(1, 1, 1);

                UI_StoreItem ui_item = newItem.GetComponent<UI_StoreItem>(); 
                if (ui_item != null)
                {
                    ui_item.SetItemRef(item);

                    if (item != null)
                    {
                        ui_item.Title.text = item.itemName;
                        ui_item.Price.text = "$ " + item.price.ToString();

                        if (item.icon != null)
                        {
                            ui_item.SetIcon(item.icon);
                        }

                        // A price above the player's current scores turns red; an equal price
                        // counts as affordable.
                        bool richCheck = Global.instance.GetGlobalPlayer().GetComponent<PropScoring>().GetScores() >= ui_item.GetItemRef().price;

                        if (!richCheck)
                        {
                            ui_item.Price.color = new Color(1f, 0f, 0f);
                        }
                    }

                    ui_item.SetBuyed(Global.instance.GetByedStatus(i));
                }
                count++;

                itemList.Add(newItem);
            }

        }

        if (dropSlider) Scroll.value = 0;
        NGUITools.SetActive(Store.gameObject, true);
        List.repositionNow = true;
        // Equipped markers are set once the rows exist, by comparing each item with Global's three
        // primary slots.
        MarkAllUsedItems();
    }
    public void Sort()
    {
        List.repositionNow = true;
    }
    public void ClearList()
    {
        if (itemList.Count > 0)
        {
            foreach (GameObject go in itemList)
            {
                if (go != null)
                {
                    Destroy(go.gameObject);
                }
            }
            itemList.Clear();
        }
    }
    /// <summary>
    /// Each Sort method returns early when its category is already active, so repeating a tab does
    /// not rebuild.
    /// </summary>
    public void SortShips()
    {
        if (SortBy == "Ship") return;

        SortBy = "Ship";
        LoadAllItems();
    }
    public void SortGuns()
    {
        if (SortBy == "Weapon") return;

        SortBy = "Weapon";
        LoadAllItems();
    }
    public void SortMissiles()
    {
        if (SortBy == "Missile") return;

        SortBy = "Missile";
        LoadAllItems();
    }
    public void DeequipAllItems()
    {
        if (itemList.Count > 0)
        {
            foreach (GameObject i in itemList)
            {
                UI_StoreItem item = i.GetComponent<UI_StoreItem>();
                if (item != null)
                {
                    item.DeequipItem();
                }
            }
        }
    }
    public void DeselectAllItems()
    {
        if (itemList.Count > 0)
        {
            foreach (GameObject i in itemList)
            {
                UI_StoreItem item = i.GetComponent<UI_StoreItem>();
                if (item != null)
                {
                    item.Deselect();
                }
            }
        }
    }
    /// <summary>
    /// Buy shows when the item is affordable and not owned. The no-money label shows when it is
    /// unaffordable and not owned, and Equip when it is owned and not equipped. E.g. scores 500 and
    /// price 800 on an unowned item show only the no-money label. Null hides the buy button and
    /// power bar.
    /// </summary>
    public void SelectItem(UI_StoreItem item, bool snd = true)
    {
        int power = 0;
        BuyButton.gameObject.SetActive(false);
        DeselectAllItems();
        SelectedItem = item;
        if (item != null)
        {
            item.Select();
            power = item.GetItemRef().stars;
            if (SelectSound != null && snd)
            {
                BB_AudioSys.instance.Play(SelectSound, Camera.main.transform, 1f, 1f, true, false, false);
            }

            bool richCheck = false;
            if (item != null)
            {
                richCheck = Global.instance.GetGlobalPlayer().GetComponent<PropScoring>().GetScores() >= item.GetItemRef().price;
            }


            BuyButton.gameObject.SetActive(richCheck && !item.GetBuyStatus() && !item.GetItemRef().alreadyBuyed);
            noMoney.gameObject.SetActive(!richCheck && !item.GetBuyStatus() && !item.GetItemRef().alreadyBuyed);
            EquipButton.gameObject.SetActive((item.GetBuyStatus() || item.GetItemRef().alreadyBuyed) && !ItemIsEquiped(item));
        }

        SetPowerBar(item != null, power);

    }
    /// <summary>
    /// Clears the equipped marker on every row first. needUnequip is true only on the equip right
    /// after buying that item; the field is then cleared, so later equips pass false.
    /// </summary>
    public void EquipItem()
    {
        DeequipAllItems();
        if (SelectedItem != null)
        {
            SelectedItem.EquipItem();

            bool needUnequip = lastUnlockedItem == SelectedItem.ItemRef.gameObject;
            if (needUnequip)
            {
                Debug.Log("Change HP");
                lastUnlockedItem = null;
            }

            Global.instance.UseItem(SelectedItem.ItemRef, needUnequip);

            Player player = Global.instance.GetGlobalPlayer();
            PropScoring p = player.GetComponent<PropScoring>();
            if (EquipSound != null)
            {
                BB_AudioSys.instance.Play(EquipSound, Camera.main.transform, 1f, 1f, true, false, false);
            }
            BB_ScoreSystem.instance.SaveScoreSystem(p, true);


            // Reselecting without sound refreshes the buttons, hiding Equip now that the item is
            // equipped.
            SelectItem(SelectedItem, false);
        }
    }
    /// <summary>
    /// The row and its BB_Item are captured first because LoadAllItems destroys the rows; the new
    /// row is found again by its BB_Item. The price is spent only after unlocking and equipping.
    /// </summary>
    public void BuyItem()
    {
        UI_StoreItem new_Item = SelectedItem; BB_Item newItemRef = new_Item.GetItemRef();
        if (SelectedItem != null)
        {
            Global.instance.UnlockItem(new_Item.GetItemRef().gameObject);
            lastUnlockedItem = new_Item.GetItemRef().gameObject;
            LoadAllItems(true, false);
            SelectByReference(newItemRef).SelectItem();

            EquipItem();
            // This runs only for items flagged UnlockGold and only when that static hook on
            // ExampleScript is set.
            if (new_Item.GetItemRef().UnlockGold && ExampleScript.miniclip != null) ExampleScript.miniclip.UnlockGoldAward();

            if (BuySound != null)
            {
                BB_AudioSys.instance.Play(BuySound, Camera.main.transform, 1f, 1f, true, false, false);
            }

            Player player = Global.instance.GetGlobalPlayer();
            PropScoring p = player.GetComponent<PropScoring>();
            p.ProcessSpendScores(new_Item.GetItemRef().price);
            BB_ScoreSystem.instance.SaveScoreSystem(p, true);
            myMoney.text = p.GetScores().ToString();
        }
    }

    public void MarkAllUsedItems()
    {
        foreach (GameObject i in itemList)
        {
            UI_StoreItem item = i.GetComponent<UI_StoreItem>();
            if (item != null && ItemIsEquiped(item))
            {
                item.EquipItem();
            }
        }
    }

    public Boolean ItemIsEquiped(UI_StoreItem item)
    {
        return item.GetItemRef().gameObject == Global.instance.itemPrimaryShip ||
               item.GetItemRef().gameObject == Global.instance.itemPrimaryWeapon ||
               item.GetItemRef().gameObject == Global.instance.itemPrimaryMissile;
    }
    /// <summary>
    /// Returns null when no row in the current category holds Reference.
    /// </summary>
    public UI_StoreItem SelectByReference(BB_Item Reference)
    {
        foreach (GameObject i in itemList)
        {
            UI_StoreItem item = i.GetComponent<UI_StoreItem>();
            if (item != null && item.GetItemRef() == Reference)
            {
                return item;
            }
        }

        return null;
    }
    /// <summary>
    /// Unchecks every box, then checks the first stars boxes, e.g. 3 stars checks boxes 0 to 2.
    /// stars must not exceed PowerBox.Length.
    /// </summary>
    public void SetPowerBar(Boolean isTrue, Int32 stars)
    {
        PowerBar.SetActive(isTrue);

        if (isTrue)
        {
            for (int c = 0; c < PowerBox.Length; c++)
                PowerBox[c].isChecked = false;

            for (int c = 0; c < stars; c++)
                PowerBox[c].isChecked = true;
        }
    }
}
