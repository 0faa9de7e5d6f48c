/*
 * Builds the playable scene in code and then drives it from standard input. The scene holds a
 * background, four walls, two base locations, six collectables, a game manager with two players
 * and their bases, and a following camera. Main runs one frame so every script wakes and starts,
 * then prints the state. For each line of the form SECONDS [AXIS=VALUE ...] it holds those axes
 * for that many frames, sets them back to 0 and prints again. The tests call Scene in the same
 * way, so they get the same layout.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start program: does the host's part, what loading the scene and running the frame loop do
/// in Unity.
/// </summary>
public static class Program {

	/// <summary>
	/// Lays out the scene that the scripts expect, as a Unity scene would hold it; the first
	/// Engine.Frame wakes and starts it.
	/// </summary>
	public static void Scene () {
		// The background's Collider2D is 30 by 20 around the origin, so its bounds run from -15 to
		// 15 in x and from -10 to 10 in y; the tests expect scattered collectables to lie inside
		// them.
		Make("background", 0, 0, "Background").AddComponent<Collider2D>().size = new Vector3(30, 20, 0);
		// Walls just outside the background, where the Mover's raycasts stop the players.
		Wall("wall left", -16, 0, 2, 22);
		// Each side wall is 2 wide at x ±16, so its inner face lies at ±15, the background's edge;
		// the top and bottom walls are 34 wide so they reach over the side walls' ends.
		Wall("wall right", 16, 0, 2, 22);
		Wall("wall top", 0, 11, 34, 2);
		Wall("wall bottom", 0, -11, 34, 2);

		// Two base locations sit at y -7 and 7, each with a player 1 slot at x -12 and a player 2
		// slot at x 12, and both slots are made children of the location.
		foreach (float y in new float[] { -7, 7 }) {
			GameObject location = Make("location", 0, y, "BaseLocation");
			BaseLocation slots = location.AddComponent<BaseLocation>();
			slots.p1Position = Make("slot1", -12, y).transform;
			slots.p2Position = Make("slot2", 12, y).transform;
			slots.p1Position.parent = slots.p2Position.parent = location.transform;
		}

		// Tags alternate: i % 2 gives items 1, 3 and 5 PlayerTag 0, the tag Player gives player 1,
		// and items 2, 4 and 6 PlayerTag 1; all of them start at the origin.
		for (int i = 0; i < 6; i++) {
			GameObject item = Make("item" + (i + 1), 0, 0, "collectable");
			// position is a field, so its z can be set in place; a test checks that a carried item
			// keeps this z of -1.
			item.transform.position.z = -1;
			item.AddComponent<SpriteRenderer>();
			item.AddComponent<Collectable>().PlayerTag = (PlayerTag)(i % 2);
		}

		GameManager manager = Make("game", 0, 0).AddComponent<GameManager>();
		// Player writes each base straight into the manager's field through out.
		manager.Player1 = Player(1, out manager.Base1);
		manager.Player2 = Player(2, out manager.Base2);

		GameObject eye = Make("camera", 0, 0, "MainCamera");
		eye.transform.position.z = -10;
		SmoothCamera follow = eye.AddComponent<SmoothCamera>();
		follow.camera = eye.AddComponent<Camera>();
		follow.target = manager.Player1.transform;
	}

	static GameObject Make (string name, float x, float y, string tag = "Untagged") {
		GameObject o = new GameObject(name);
		o.tag = tag;
		o.transform.position = new Vector3(x, y, 0);
		return o;
	}

	static void Wall (string name, float x, float y, float width, float height) {
		// A depth of 2 gives each wall the z range -1 to 1, so a ray cast from z 0 meets it.
		Make(name, x, y).AddComponent<BoxCollider>().size = new Vector3(width, height, 2);
	}

	/// <summary>
	/// Player n walks with the axes Horizontal{n} and Vertical{n} and uses the button Fire{n}.
	/// </summary>
	static GameObject Player (int n, out GameObject baseObject) {
		// Player 1 gets PlayerTag 0 and player 2 PlayerTag 1, matching the collectables' tags.
		PlayerTag tag = (PlayerTag)(n - 1);
		baseObject = Make("base" + n, 0, 0);
		Base home = baseObject.AddComponent<Base>();
		home.PlayerTag = tag;
		// The base's Collector holds 3 and reaches 1.5; the player's own Collector holds 2 and
		// keeps its default Range.
		Collector store = baseObject.AddComponent<Collector>();
		store.Input = "";
		store.PlayerTag = tag;
		store.Capacity = 3;
		store.Range = 1.5f;

		GameObject player = Make("player" + n, 0, 0);
		player.AddComponent<Entity>();
		Mover mover = player.AddComponent<Mover>();
		mover.Horizontal = "Horizontal" + n;
		mover.Vertical = "Vertical" + n;
		mover.Speed = 4;
		Collector hands = player.AddComponent<Collector>();
		hands.Input = "Fire" + n;
		hands.PlayerTag = tag;
		hands.Capacity = 2;
		player.AddComponent<Player>().Base = home;
		Make("sprite", 0, 0).AddComponent<Animator>().transform.parent = player.transform;
		return player;
	}

	static void Main () {
		// Invariant culture makes float.Parse and the printed numbers use a dot, whatever the
		// machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene();
		Engine.Frame();
		Print();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// For "0.5 Horizontal1=1", seconds is 0.5 and axes is [["Horizontal1", "1"]].
			string[][] axes = words.Skip(1).Select(w => w.Split('=')).ToArray();
			float seconds = 0;
			// A line is refused when it is empty, when its first word is not a number, or when any
			// later word does not split into exactly a name and a number, so "a=b=c" fails;
			// nothing runs for it.
			if (words.Length == 0 || !float.TryParse(words[0], out seconds) || !axes.All(a => a.Length == 2 && float.TryParse(a[1], out _))) {
				Console.WriteLine("cannot read \"" + line + "\": expected SECONDS [AXIS=VALUE ...]");
				continue;
			}
			foreach (string[] axis in axes) {
				Input.SetAxis(axis[0], float.Parse(axis[1]));
			}
			// The frame count is seconds / deltaTime rounded: at 1/64 s a frame, 0.5 gives 32
			// frames, and 0 or a negative number gives none.
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
				Engine.Frame();
			}
			// Axes go back to 0 so that input lasts only for its own line.
			foreach (string[] axis in axes) {
				Input.SetAxis(axis[0], 0);
			}
			Print();
		}
	}

	static void Print () {
		GameManager game = GameManager.Data;
		foreach (GameObject player in new[] { game.Player1, game.Player2 }) {
			Console.WriteLine("{0} at {1} hp {2:0.##} carries {3} facing {4}", player.name, player.transform.position,
				player.GetComponent<Entity>().HitPoints, player.GetComponent<Collector>().Itens.Count, player.GetComponent<Mover>().myDirection);
		}
		foreach (GameObject home in new[] { game.Base1, game.Base2 }) {
			Console.WriteLine("{0} at {1} holds {2}", home.name, home.transform.position, home.GetComponent<Collector>().Itens.Count);
		}
		foreach (Collectable item in game.Collectables) {
			Console.WriteLine("{0} at {1} {2} for {3}", item.gameObject.name, item.transform.position, item.HasParent ? "held" : "shown", item.PlayerTag);
		}
		// The camera is found by its MainCamera tag.
		Console.WriteLine("camera at " + GameObject.FindGameObjectWithTag("MainCamera").transform.position);
		Console.WriteLine("time {0:0.00}", Time.time);
	}
}
