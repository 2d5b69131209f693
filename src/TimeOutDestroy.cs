/*
 * Destroys its object once _delaytime seconds of scaled time have run out, and exposes the
 * remaining time as seconds or as a fraction.
 */
using UnityEngine;

[AddComponentMenu("Black Bird/Helper/Destructor")]
public class TimeOutDestroy : MonoBehaviour
{
    public float _delaytime;
    float _delayTimeMax;
   
    // Use this for initialization
    void Start()
    {
	    // Remembers the starting delay so GetProcent can divide by it.
	    _delayTimeMax = _delaytime;
    }
   
    // Update is called once per frame
    void Update()
    {
		_delaytime -= Time.deltaTime;
        if (_delaytime <= 0)
        {
            Destroy(gameObject);
        }
    }
	public float GetTimer(){
		return _delaytime;
	}
	public float GetProcent(){
		// Goes from 1 down to 0. For example, 4 s left of 5 gives 0.8.
		return (_delaytime / _delayTimeMax);
	}
}
