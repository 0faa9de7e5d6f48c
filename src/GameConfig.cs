using UnityEngine;

public class GameConfig : MonoBehaviour {
	/// <summary>
	/// Not used by any script.
	/// </summary>
	public const string P1 = "player1";
}
