/*
 * Turns a vehicle into a spinning, uncontrollable object: SetActivated spawns an effect, disables
 * the collider and vehicle control, and starts WaitAndKill, which after timeToDestroy seconds
 * spawns the end effect and calls AppearOrKill.
 */
using UnityEngine;
using System.Collections;

public class Veh_CollisionActivate : MonoBehaviour 
{
	private Vehicle vehicle;
	public bool isActivated;
	public GameObject ActivateSfx;
	public GameObject EndSfx;
	public float timeToDestroy = 2.0f; 
	

	void Start()
	{
		vehicle = GetComponent<Vehicle>();
	}
	
	void Update()
	{
		if (isActivated)
		{
			// Spins 105 degrees per second around each axis.
			float angleSpeed = 105 * Time.deltaTime;
			transform.Rotate(angleSpeed, angleSpeed, angleSpeed);
		}
	
	}

	public void SetActivated(bool isT)
	{
		if (isT)
		{
			if (!isActivated)
			{
				GameObject sfx = Instantiate(ActivateSfx, transform.position, transform.rotation) as GameObject;
				sfx.transform.parent = transform;
				collider.enabled = false;
				vehicle.enableControl = false; 
				StartCoroutine(WaitAndKill(timeToDestroy));
			}
		}
		isActivated = isT;
		
	}


	IEnumerator WaitAndKill(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Instantiate(EndSfx, transform.position, transform.rotation);
		vehicle.AppearOrKill();
		


	}

}
