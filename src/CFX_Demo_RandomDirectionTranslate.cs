/*
 * Picks one random direction at start, then moves the object along it every frame, optionally also
 * pulled by world gravity.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
	
	public bool gravity = false;
	public float speed = 30f;
	
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	
	// Translation direction
	private Vector3 dir;
	
	
	void Start () {
		// Normalized before scaling, so axis masks components and baseDir then offsets the result.
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
		dir.Scale(axis);
		dir += baseDir;
	}

	void Update () {
		transform.Translate(dir * speed * Time.deltaTime);
		
		if(gravity){
			transform.Translate(Physics.gravity * Time.deltaTime);
		}
	}
}
