/*
 * The base for collectible pickups. Each fixed step spins the mesh and counts down the
 * auto-destroy timer. PickUp plays the effects, counts one pickup for the collector, runs the
 * subclass PickUpEffect, shows the name and destroys the object. On timeout, Kill runs instead,
 * and it applies the effect to the global player only when useOnDestroy is set. OnGUI draws the
 * name under the pickup unless a menu or the tutorial is open.
 */
using UnityEngine;

public abstract class Pickups_Base : MonoBehaviour
{
    protected Pickups_Base() { }
    
	public GameObject pickupMesh;
	public GameObject pickupsSpawnSfx;
	public GameObject pickupsExplodeSfx;
	public AudioClip pickupSound;
    public string pickupName = "PickUp";
	public float pickupsAutoDestroyTimer = 10f;
	public bool useOnDestroy = false;
	/// <summary>
	/// Refreshed every fixed step from the HUD and read by OnGUI.
	/// </summary>
	bool canDraw = true;
	public bool highlight;
	//for every child change this function
    public virtual void PickUpEffect(Vehicle v)
    {
		
    }
	void Start(){
		
	}
	void FixedUpdate(){
		if(pickupMesh != null)
			pickupMesh.transform.Rotate(1f, 1f, 1f);
		CheckAutodestroy();
		
		canDraw = UIinGameHUD.instance.CanProject();
	}
	public void CheckAutodestroy(){
		// Inside FixedUpdate, deltaTime is the fixed step. Because fixed steps stop at timeScale
		// 0, the timer also stops during pause.
		pickupsAutoDestroyTimer -= Time.deltaTime;
		if(pickupsAutoDestroyTimer < 0) Kill();
	}
	public void Kill(){
		if(pickupsExplodeSfx != null){
			Instantiate(pickupsExplodeSfx, transform.position, transform.rotation);
		}
		if(useOnDestroy){
			Player player = Global.instance.GetGlobalPlayer();
			if(player != null){
				PickUpEffect(player.vehicle);
			}
		}
		Destroy(this.gameObject);
    }
	public void PickUp(Vehicle v)
    {
		if(pickupsSpawnSfx != null){
			Instantiate(pickupsSpawnSfx, transform.position, transform.rotation);
		}
		if(pickupSound != null){
			BB_AudioSys.instance.Play(pickupSound, Camera.main.transform, 1, 1, true,false,false);
		}
		//add Pickups
		PropScoring p = (PropScoring)v.GetComponent("PropScoring");
		if(p != null){
			
			// The fifth argument counts one pickup for the collector before the effect runs.
			p.ProcessAwarding(0, 0, 0, 0, 1, true);
		}
		
		PickUpEffect(v);
		if(!string.IsNullOrEmpty(pickupName)){
			UIinGameHUD.instance.ProjectionText(pickupName, transform.position);
		}
		
        // Destroy takes effect at the end of the frame, so the projected name label shown above
        // still gets its position.
        Destroy(this.gameObject);
    }
	Vector3 Projection( Transform p)
    {
        Vector3 targetPosition = Camera.main.WorldToScreenPoint(p.position);
        // Screen points have their origin at the bottom, while GUI rects have it at the top, so y
        // is flipped.
        targetPosition.y = Screen.height - targetPosition.y;
        return targetPosition;

    }
	public virtual void AddtionDrawn(){
		
	}
	void OnGUI()
    {
		if(!canDraw || UIinGameHUD.instance.MainMenuISOpened() || UIinGameHUD.instance.TutorialIsOpened()) return;//if pause menu opeened
		AddtionDrawn();
        Vector3 projection = Projection(this.transform);
		// The label is shifted left by 3.4 px per character, so a 6-letter name starts 20.4 px
		// left of the pickup, and 20 px below it.
		GUI.Label(new Rect(projection.x - (pickupName.Length * 3.4f), projection.y + 20, 100, 20), pickupName);
	}
}
