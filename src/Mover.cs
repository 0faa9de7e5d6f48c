/*
 * Moves the object from two named input axes and blocks a direction when a raycast finds something
 * closer than 0.1 units. It records the facing in myDirection and fires walk or idle triggers on
 * the Animator of the child named sprite.
 */
using UnityEngine;

public class Mover : MonoBehaviour {

	public string Horizontal;
	public string Vertical;
	public float Speed;
	public Vector3 myDirection;

	/// <summary>
	/// This frame's hit distance in each direction; with no hit that direction is open.
	/// </summary>
	float distanceToLeft;
	float distanceToRight;
	float distanceToUp;
	float distanceToDown;

	Transform child;

	void Start () {
		myDirection = Vector3.down;
		child = transform.FindChild("sprite");
	}
	
	void Update () {
		RaycastHit hit;
		// Resetting to infinity each frame lets a missed raycast pass the 0.1 check below.
		distanceToLeft = distanceToRight = distanceToUp = distanceToDown = float.PositiveInfinity;

		if (Physics.Raycast(transform.position, Vector3.left*1000, out hit)) {
			distanceToLeft = hit.distance;
		}

		if (Physics.Raycast(transform.position, Vector3.right*1000, out hit)) {
			distanceToRight = hit.distance;
		}

		if (Physics.Raycast(transform.position, Vector3.up*1000, out hit)) {
			distanceToUp = hit.distance;
		}

		if (Physics.Raycast(transform.position, Vector3.down*1000, out hit)) {
			distanceToDown = hit.distance;
		}

		// Translate uses the axis value itself, so speed scales with how far the axis is pushed;
		// the checks run in order, so with both axes active the later trigger and myDirection win.
		if (distanceToLeft >= 0.1f && Input.GetAxis(Horizontal) < 0) {
			transform.Translate(Input.GetAxis(Horizontal) * Speed * Time.deltaTime, 0, 0);
			myDirection = Vector3.left;
			child.GetComponent<Animator>().SetTrigger("WalkLeft");	
		}

		if (distanceToRight >= 0.1f && Input.GetAxis(Horizontal) > 0) {
			transform.Translate(Input.GetAxis(Horizontal) * Speed * Time.deltaTime, 0, 0);
			myDirection = Vector3.right;
			child.GetComponent<Animator>().SetTrigger("WalkRight");	
		}

		if (distanceToUp >= 0.1f && Input.GetAxis(Vertical) > 0) {
			transform.Translate(0, Input.GetAxis(Vertical) * Speed * Time.deltaTime, 0);
			myDirection = Vector3.up;
			child.GetComponent<Animator>().SetTrigger("WalkUp");	
		}

		if (distanceToDown >= 0.1f && Input.GetAxis(Vertical) < 0) {
			transform.Translate(0, Input.GetAxis(Vertical) * Speed * Time.deltaTime, 0);
			myDirection = Vector3.down;	
			child.GetComponent<Animator>().SetTrigger("WalkDown");	
		}
			

		
		// This runs only when both axes are exactly zero, and the zero direction then marks
		// standing still.
		if (Input.GetAxis(Vertical)==0 && Input.GetAxis(Horizontal) == 0) {
			myDirection = Vector3.zero;
			child.GetComponent<Animator>().SetTrigger("Idle");
		}
		
	}
}
