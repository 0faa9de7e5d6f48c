using UnityEngine;

public class GameConfig : MonoBehaviour {
	/// <summary>
	/// Not used by the shown scripts.
	/// </summary>
	public const string P1 = "player1";
}
