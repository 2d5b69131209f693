/*
 * Holds inspector data for one shop item: name, price, icon, stars and ownership and market flags,
 * plus its linked game object.
 */
using UnityEngine;

public class BB_Item : MonoBehaviour {
	
	// The BB Titan Item System
	public string type;
	public string itemName;
	public int price;
	public Texture icon;
	public Object gameItem;
	public bool alreadyBuyed;
	public int stars;
	
	public bool inMarket = true;
	public bool UnlockGold;
	
	public Object GetGameItem() {
		return gameItem;
	}
}
