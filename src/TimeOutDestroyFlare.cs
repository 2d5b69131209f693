/*
 * Destroys its object after _delaytime seconds and, while flare is set, fades the attached
 * LensFlare's brightness toward zero.
 */
using UnityEngine;

[AddComponentMenu("Black Bird/Helper/DestructorFx")]
public class TimeOutDestroyFlare : MonoBehaviour
{
    public float _delaytime;
	public bool flare = true;
	public float brithnessSpeed = 0.01f;
	LensFlare flr;
    // Use this for initialization
    void Start()
    {
	    // When flare is true, the object needs a LensFlare, because Update reads it every frame.
	    if(flare) flr = GetComponent<LensFlare>();
    }
   
    // Update is called once per frame
    void Update()
    {
		_delaytime -= Time.deltaTime;
        if (_delaytime <= 0)
        {
            Destroy(gameObject);
        }
		
		// Brightness drops by a fixed amount per frame, not per second, so the fade speed follows
		// the frame rate. The last step can take it slightly below zero.
		if(flare && flr.brightness > 0f){
			flr.brightness -= brithnessSpeed;
		}
    }
}
