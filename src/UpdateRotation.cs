using UnityEngine;

public class UpdateRotation : MonoBehaviour
{
	public Vector3 rotateForces = new Vector3(1f, 1f, 1f);
    // Use this for initialization
    void Start()
    {
	    
    }
   
    // Update is called once per frame
    void FixedUpdate()
    {
		// Per physics step, 1.5 degrees on each axis for the default forces.
		transform.Rotate(rotateForces * 1.5f);
	}
}
