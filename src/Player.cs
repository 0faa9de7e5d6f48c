/*
 * Each frame sets its own Collector's target to its base's Collector while within that base's
 * Range and clears it otherwise, so items are delivered only near home.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public Base Base;
	protected Collector BaseCollector;
	protected Collector PlayerCollector;

	// Use this for initialization
	void Start () {
		PlayerCollector = GetComponent<Collector>();
		BaseCollector = Base.GetComponent<Collector>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Vector2.Distance(this.transform.position, Base.transform.position) <= BaseCollector.Range) {
			PlayerCollector.SetTarget(BaseCollector);
		} else {
			PlayerCollector.SetTarget(null);
		}
	}

	public void ResetCollector () {
		BaseCollector.ResetCollector();
		PlayerCollector.ResetCollector();
	}
}
