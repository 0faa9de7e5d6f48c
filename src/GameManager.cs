/*
 * Runs the round loop. On the first Awake it registers itself as the shared Data instance, gathers
 * the tagged collectables and base locations, and scatters them. A coroutine then counts Seconds
 * down by one each second. At zero, FinalTime damages each player by the share of its base's
 * capacity left empty, clears the collectors, reshuffles everything and restarts the count.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public static GameManager Data;
	public GameObject Player1;
	public GameObject Base1;
	public GameObject Player2;
	public GameObject Base2;
	public List<Collectable> Collectables;
	public List<BaseLocation> BaseLocations;
	
	protected float _seconds;
	public float Seconds = 120;
	public float minItensDistance = 5;

	void Awake () {
		// A later GameManager that finds Data already set does nothing in Awake, so only the first
		// one shuffles the scene.
		if (Data == null) {
			UpdateCollectables();
			RandomizeCollectables();
			UpdateBaseLocations();
			RandomizeBaseLocations();
			Data = this;
		}
	}

	// Use this for initialization
	void Start () {
		Recount();
	}

	private void Recount () {
		_seconds = Seconds;
		StartCoroutine("CountTime");
	}
	
	private void FinalTime () {
		// The damage fraction is 1 minus filled/capacity: a base holding 1 of 4 gives 0.75, so 75
		// of 100 hit points are removed; the float cast avoids integer division.
		Player1.GetComponent<Entity>().ApplyHitPointsPercentage(1- ( (float) Base1.GetComponent<Collector>().Itens.Count / Base1.GetComponent<Collector>().Capacity) );
		Player2.GetComponent<Entity>().ApplyHitPointsPercentage(1- ( (float) Base2.GetComponent<Collector>().Itens.Count / Base2.GetComponent<Collector>().Capacity) );

		AnimationFinalTime();

		Player1.GetComponent<Player>().ResetCollector();
		Player2.GetComponent<Player>().ResetCollector();

		UpdateCollectables();
		RandomizeCollectables();
		UpdateBaseLocations();
		RandomizeBaseLocations();
		Recount();
	}

	private void AnimationFinalTime () {}

	// Update is called once per frame
	void Update () {}

	IEnumerator CountTime () {
		while (_seconds > 0) {
			yield return new WaitForSeconds(1);
			_seconds--;
		}

		FinalTime();
	}

	protected void UpdateCollectables () {

		GameObject[] ItensObj = GameObject.FindGameObjectsWithTag("collectable");
		Collectables = new List<Collectable>();
		foreach(GameObject o in ItensObj) {
			Collectables.Add(o.GetComponent<Collectable>());
		}

	}

	protected void RandomizeCollectables () {
		List<Vector3> occupied = new List<Vector3>();
		Collider2D background = GameObject.FindGameObjectWithTag("Background").GetComponent<Collider2D>();

		foreach(Collectable c in Collectables) {
			// After 100 rejected draws, the next position is accepted even if it lies within
			// minItensDistance of another item.
			int maxTentatives = 100;
			int tentatives = 0;

			do {
				Debug.Log(tentatives);
				// Clearing Parent releases any held item and shows its sprite again before it is
				// moved.
				c.Parent = null;
				float x = UnityEngine.Random.Range(background.bounds.min.x, background.bounds.max.x);
				float y = UnityEngine.Random.Range(background.bounds.min.y, background.bounds.max.y);
				// Spacing is checked at z 0, while the item keeps its own z.
				Vector3 pos = new Vector3(x, y, 0);

				bool occupiedDetected = false;
				foreach(Vector3 v in occupied) {
					if (Vector3.Distance(v, pos) < minItensDistance) {
						occupiedDetected = true;
						break;
					}
				}

				if (occupiedDetected) {
					if (tentatives++ < maxTentatives) {continue;}
				}

				c.transform.position = new Vector3(x, y, c.transform.position.z);
				occupied.Add(pos);
				break;
			} while (true);


		}
	}

	protected void UpdateBaseLocations () {

		GameObject[] ItensObj = GameObject.FindGameObjectsWithTag("BaseLocation");
		BaseLocations = new List<BaseLocation>();
		foreach(GameObject o in ItensObj) {
			BaseLocations.Add(o.GetComponent<BaseLocation>());
		}
	
	}

	protected void RandomizeBaseLocations () {

		if (BaseLocations.Count == 0) {return;}

		// Each player's location is drawn independently, so both may draw the same BaseLocation
		// and use its p1 and p2 transforms respectively.
		BaseLocation p1Location = BaseLocations[UnityEngine.Random.Range(0, BaseLocations.Count)];
		Transform p1 = Player1.transform;
		Vector3 p1Position = p1Location.p1Position.transform.position;
		Base1.transform.position = p1Position;
		p1.position = p1Position;

		BaseLocation p2Location = BaseLocations[UnityEngine.Random.Range(0, BaseLocations.Count)];
		Transform p2 = Player2.transform;
		Vector3 p2Position = p2Location.p2Position.transform.position;
		Base2.transform.position = p2Position;
		p2.position = p2Position;
	}
}
