using UnityEngine;
using System.Collections.Generic;

public enum PlayerTag {
	Player1,
	Player2
}

/// <summary>
/// A candidate spawn spot holding one position per player.
/// </summary>
public class BaseLocation : MonoBehaviour {
	public Transform p1Position;
	public Transform p2Position;

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}

/// <summary>
/// PlayerTag matches Collectable.PlayerTag; items carry that tag to their owner's base.
/// </summary>
public class Base : MonoBehaviour {

	public PlayerTag PlayerTag;
	protected List<Collectable> Itens;
	
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
