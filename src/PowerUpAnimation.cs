/*
 * Orbits this object around parent at a radius of 0.3 and 5 radians per second (about 1.26 s per
 * turn); rev places it on the opposite side of the circle.
 */
using UnityEngine;

public class PowerUpAnimation : MonoBehaviour {

	public bool rev;
	public GameObject parent;

	void Update () {
		if(rev){
			transform.position = parent.transform.position + new Vector3(-.3f * Mathf.Cos(Time.time * 5),-.3f * Mathf.Sin(Time.time * 5), transform.position.z); 
		} else {
			transform.position = parent.transform.position + new Vector3(.3f * Mathf.Cos(Time.time * 5),.3f * Mathf.Sin(Time.time * 5), transform.position.z); 
		}
	}
}
