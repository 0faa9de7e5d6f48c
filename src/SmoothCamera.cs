/*
 * Eases the camera toward centring target in its viewport, using the world offset between target
 * and the viewport centre at the target's depth.
 */
using UnityEngine;

public class SmoothCamera : MonoBehaviour {
	
	public Transform target;
	public Camera camera;
	public float Speed;
	
	public float dampTime = 0.15f;
	private Vector3 velocity = Vector3.zero;
	
	void Update (){
		Vector3 point = camera.WorldToViewportPoint(target.position);
		Vector3 delta = target.position - camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
		Vector3 destination = transform.position + delta;
		transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
	}
	
}
