/*
 * Holds a unit's hit points and turns off its Mover and Collector when they reach zero; each
 * component is fetched on first use and cached.
 */
using UnityEngine;

public enum BonusType {
	Ritual,
	Bonus
}

public class Entity : MonoBehaviour {
	public float HitPoints;
	public float MaxHitPoints;
	
	public bool IsDead {
		get {
			return HitPoints <= 0;
		}
	}

	private Mover _mover;
	public Mover AMover {
		get {
			if (_mover == null) {
				_mover = GetComponent<Mover>();
			}

			return _mover;
		}
		set {
			_mover = value;
		}
	}

	public bool HasMover {
		get {
			return AMover != null;
		}
	}

	private Collector _collector;
	public Collector ACollector {
		get {
			if (_collector == null) {
				_collector = GetComponent<Collector>();
			}
			return _collector;
		}
		set {
			_collector = value;
		}
		
	}

	public bool HasCollector {
		get {
			return ACollector != null;
		}
	}

	// Use this for initialization
	void Start () {
		// Every entity starts at 100 whatever the inspector values are.
		MaxHitPoints = HitPoints = 100;

		AMover = GetComponent<Mover>();
		ACollector = GetComponent<Collector>();
	}
	
	// Update is called once per frame
	void Update () {}

	public void ApplyHitPoints (float value) {
		HitPoints -= value;
		
		if (HitPoints <= 0) {
			HitPoints = 0;
			
			if (IsDead) {
				OnDead();
			}
		}
	}
	
	/// <summary>
	/// percent is a fraction of MaxHitPoints: 0.25 with the default 100 removes 25.
	/// </summary>
	public void ApplyHitPointsPercentage (float percent) {
		ApplyHitPoints(MaxHitPoints * percent);
	}



	public void ApplyBonus () {
	}

	public void OnDead () {
		SetEnabled(false);
	}

	/// <summary>
	/// Components absent from the object are skipped; disabling them stops their Update, so a dead
	/// entity can neither move nor collect.
	/// </summary>
	public void SetEnabled (bool e) {
		if (HasMover) {
			AMover.enabled = e;
		}

		if (HasCollector) {
			ACollector.enabled = e;
		}
		
	}
}
