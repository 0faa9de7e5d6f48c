/*
 * Picks up nearby free collectables on an input axis and hands them to a target Collector, such as
 * a base, with a Delay cooldown after each action. Each frame that the axis is nonzero and no
 * cooldown is running, it grabs the nearest free item within Range, or drops its oldest item when
 * nothing is near or it is full. When a target is set and it holds items, it instead moves its
 * same-player items to the target. Player sets the target and GameManager supplies the item list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Collector : MonoBehaviour {
	public string Input;
	public PlayerTag PlayerTag;
	public List<Collectable> Itens;
	public float Delay = 1f;
	public int Capacity = 1;
	public float Range = 1f;

	protected bool HasCollected;
	protected Collector Target;

	// Use this for initialization
	void Start () {
		Itens = new List<Collectable>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.Equals(string.Empty))	return;

		if (UnityEngine.Input.GetAxis(Input) != 0 && HasCollected != true) {
			if (Target == null || Itens.Count == 0) {
				if (TestCapacity() == true) {

					Collectable nearest = null;
					float distance = 0;
					foreach(Collectable c in GameManager.Data.Collectables) {
						if (c.HasParent) {continue;} 
						float d = Vector2.Distance(this.transform.position, c.transform.position);
						if (d >= Range) {continue;}
						// Keeps the closer candidate, and ties go to the later item; with
						// distances 0.4 then 0.2, the second replaces the first.
						if (nearest != null && distance < d) {continue;}
						distance = d;
						nearest = c;
					}

					if (nearest != null) {
						AddItem(nearest);
					} else {
						ShiftItem();
					}

				} else {
					ShiftItem();
				}
			} else {
				// send to base
				Target.AddMultiple( Itens.Where(x=>x.PlayerTag == this.PlayerTag).ToList() );
				Itens.RemoveAll(x=>x.PlayerTag == this.PlayerTag);
				StartCoroutine("CollectMade");
			}
		}
	}

	IEnumerator CollectMade () {
		HasCollected = true;
		yield return new WaitForSeconds(Delay);
		HasCollected = false;
	}

	private Collectable ShiftItem (bool supressDelay = false) {
		if (Itens.Count == 0) return null;

		Collectable item = Itens[0];
		item.Parent = null;
		Itens.RemoveAt(0);

		if (!supressDelay) {
			StartCoroutine("CollectMade");
		}
		return item;
	}

	private void AddItem (Collectable item, bool supressDelay = false) {
		
		if (!TestCapacity()) {
			return;
		}

		item.Parent = this;
		Itens.Add(item);

		if (!supressDelay) {
			StartCoroutine("CollectMade");
		}
	}

	private void AddMultiple (List<Collectable> list) {
		foreach (Collectable item in list) {

			// Once the target is full, the remaining items are released to the ground, but the
			// sender has already removed them from its own list.
			if (!TestCapacity()) {
				item.Parent = null;
				continue;
			}

			AddItem(item, true);
		}

		StartCoroutine("CollectMade");
	}

	public void SetTarget (Collector target) {
		Target = target;
	}

	protected bool TestCapacity () {
		return Itens.Count < Capacity;
	}

	public void ResetCollector () {
		Itens.Clear();
	}
}
