/*
 * Turns the object about its own up axis at 40 degrees per second.
 */
using UnityEngine;

public class Lighthouse : MonoBehaviour {
	private Transform tr;
	
	void Awake () {
		tr = transform;
	}
	
	void LateUpdate () {
		tr.Rotate (Vector3.up, Time.deltaTime * 40, Space.Self);
	}
}
