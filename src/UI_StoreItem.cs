/*
 * A single store row that holds its BB_Item and shows its title, price, icon and owned, equipped
 * and selected markers. It forwards selection to UI_Store.instance.SelectItem, which reads its
 * item and owned flag back.
 */
using System;
using UnityEngine;

public class UI_StoreItem : MonoBehaviour
{
    public BB_Item ItemRef;
    public UILabel Title;
    public UILabel Price;
    public UISprite Selected;
    public UILabel ByedStatus;
    public UILabel EquippedStatus;
    public UITexture Icon;
    public Boolean BuyStatus;
    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    public void SetItemRef(BB_Item refer)
    {
        ItemRef = refer;
    }
    public BB_Item GetItemRef()
    {
        return ItemRef;
    }

    /// <summary>
    /// BuyStatus is always stored, but the owned label and price swap visibility only when
    /// ByedStatus is assigned.
    /// </summary>
    public void SetBuyed(Boolean isTrue)
    {
        if (ByedStatus != null)
        {
            ByedStatus.gameObject.SetActive(isTrue);
            Price.gameObject.SetActive(!isTrue);
        }

        BuyStatus = isTrue;
    }

    public Boolean GetBuyStatus()
    {
        return BuyStatus;
    }

    public void SetIcon(Texture ico)
    {
        NGUITools.SetActive(Icon.gameObject, false);
        Icon.mainTexture = ico;
        NGUITools.SetActive(Icon.gameObject, true);
    }
    
    /// <summary>
    /// Forwards to the store so it can clear the other rows' highlights and set its buttons for
    /// this row.
    /// </summary>
    public void SelectItem()
    {
        if (UI_Store.instance != null)
        {
            UI_Store.instance.SelectItem(this);
        }
    }

    public void DeequipItem()
    {
        EquippedStatus.gameObject.SetActive(false);
    }
    public void EquipItem()
    {
        EquippedStatus.gameObject.SetActive(true);
    }

    /// <summary>
    /// Select and Deselect only toggle the highlight sprite and do nothing when it is unassigned.
    /// </summary>
    public void Select()
    {
        if (Selected != null)
        {
            Selected.gameObject.SetActive(true);
        }
    }
    public void Deselect()
    {
        if (Selected != null)
        {
            Selected.gameObject.SetActive(false);
        }
    }
}
