/*
 * Each test gets a fresh scene. The constructor clears the engine, resets GameManager.Data, calls
 * Program.Scene and runs one frame, then keeps the players, player 1's hands and base 1's store.
 * Tests walk and press buttons by setting input axes and advancing Engine.Frame at 1/64 s a frame.
 * They place collectables by hand to set up each case.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the stand-in's one scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	readonly GameManager game;
	readonly GameObject player1;
	readonly GameObject player2;
	readonly Collector hands1;
	readonly Collector store1;

	public GameTests () {
		Engine.Clear();
		// GameManager.Data is static and would still hold an earlier test's manager, so it is
		// nulled before the new scene is built.
		GameManager.Data = null;
		Program.Scene();
		// The first frame runs Awake and Start of every script.
		Engine.Frame();
		game = GameManager.Data;
		player1 = game.Player1;
		player2 = game.Player2;
		hands1 = player1.GetComponent<Collector>();
		store1 = game.Base1.GetComponent<Collector>();
	}

	static void Run (float seconds) {
		// The loop runs while i < seconds / deltaTime, so a fraction rounds up: 0.5 s is 32
		// frames, 1/64 s is one frame, and 0.1 s (6.4) is seven.
		for (int i = 0; i < seconds / Time.deltaTime; i++) {
			Engine.Frame();
		}
	}

	static void Hold (string axis, float value, float seconds) {
		Input.SetAxis(axis, value);
		Run(seconds);
		// Resetting the axis keeps this input out of later frames.
		Input.SetAxis(axis, 0);
	}

	/// <summary>
	/// The button held for one frame, then its Delay waited out.
	/// </summary>
	static void Press (string button) {
		Hold(button, 1, Time.deltaTime);
		Run(1);
	}

	/// <summary>
	/// Moves every collectable out of everyone's reach.
	/// </summary>
	void Park () {
		for (int i = 0; i < game.Collectables.Count; i++) {
			// Item i goes to (100 + 10i, 100), 10 apart and far beyond the walls, at z -1.
			game.Collectables[i].transform.position = new Vector3(100 + 10 * i, 100, -1);
		}
	}

	Collectable Item (PlayerTag tag, int which = 0) {
		// Picks the which-th collectable with that tag, in list order; Scene's six items give each
		// tag three.
		return game.Collectables.Where(c => c.PlayerTag == tag).ElementAt(which);
	}

	static Collectable PutAt (GameObject player, Collectable item, float dx = 0) {
		Vector3 p = player.transform.position;
		// Only x and y move, so the item keeps its own z.
		item.transform.position = new Vector3(p.x + dx, p.y, item.transform.position.z);
		return item;
	}

	/// <summary>
	/// Puts the item at player 1's feet and presses its button.
	/// </summary>
	Collectable PressAt (Collectable item) {
		PutAt(player1, item);
		Press("Fire1");
		return item;
	}

	static bool Shown (Collectable item) {
		return item.GetComponent<SpriteRenderer>().enabled;
	}

	/// <summary>
	/// A held item catches up with its holder in the next frame, whose Update may come first.
	/// </summary>
	static void AssertSameSpot (GameObject holder, Collectable item) {
		Engine.Frame();
		// Only x and y are compared, because a carried item keeps z -1 while the player stays at
		// 0.
		Assert.Equal(holder.transform.position.x, item.transform.position.x);
		Assert.Equal(holder.transform.position.y, item.transform.position.y);
	}

	void AssertScattered () {
		// From Scene these bounds are x -15 to 15 and y -10 to 10.
		Bounds area = GameObject.FindGameObjectWithTag("Background").GetComponent<Collider2D>().bounds;
		foreach (Collectable c in game.Collectables) {
			Assert.False(c.HasParent);
			Assert.True(Shown(c));
			Assert.InRange(c.transform.position.x, area.min.x, area.max.x);
			Assert.InRange(c.transform.position.y, area.min.y, area.max.y);
			// Every pair of collectables must be at least minItensDistance apart.
			Assert.All(game.Collectables.Where(o => o != c), o => Assert.True(Vector3.Distance(o.transform.position, c.transform.position) >= game.minItensDistance));
		}
	}

	[Fact]
	public void AMatchStartsWithItemsScatteredAndEachPlayerOnItsBase () {
		Assert.Equal(6, game.Collectables.Count);
		AssertScattered();
		Assert.Equal(game.Base1.transform.position, player1.transform.position);
		Assert.Equal(game.Base2.transform.position, player2.transform.position);
		Assert.Contains(player1.transform.position, game.BaseLocations.Select(l => l.p1Position.position));
		Assert.Contains(player2.transform.position, game.BaseLocations.Select(l => l.p2Position.position));
	}

	[Fact]
	public void APlayerWalksWithItsAxesFacesThatWayAndStopsShortOfAWall () {
		Mover mover = player1.GetComponent<Mover>();
		float start = player1.transform.position.x;
		Input.SetAxis("Horizontal1", 1);
		Run(0.5f);
		// Speed 4 for 32 frames is expected to add exactly 2; steps of 1/16 add up without
		// rounding in binary floats.
		Assert.Equal(start + 2, player1.transform.position.x);
		Assert.Equal(Vector3.right, mover.myDirection);
		// The axis is still 1, and the right wall's inner face is at 15, so the player should stop
		// just short of it.
		Run(10);
		Assert.InRange(player1.transform.position.x, 14.9f, 15f);
		// Where no wall lies, as beyond the map's edge, the way is open.
		GameObject walker = new GameObject("walker");
		// At y 30 the walker is above the top wall, which spans y 10 to 12, so an upward ray meets
		// no box and 0.5 s at speed 4 brings it to 32.
		walker.transform.position = new Vector3(0, 30, 0);
		// The walker gets the same sprite child with an Animator that Scene gives the players.
		new GameObject("sprite").AddComponent<Animator>().transform.parent = walker.transform;
		Mover free = walker.AddComponent<Mover>();
		free.Horizontal = "Horizontal3";
		free.Vertical = "Vertical3";
		free.Speed = 4;
		Hold("Vertical3", 1, 0.5f);
		Assert.Equal(32, walker.transform.position.y);
	}

	[Fact]
	public void TheButtonPicksUpTheNearestFreeCollectableInRange () {
		Park();
		// Both items stand to the right of player 1, at 0.6 and 0.3, and the press should take the
		// nearer one.
		Collectable far = PutAt(player1, game.Collectables[0], 0.6f);
		Collectable near = PutAt(player1, game.Collectables[1], 0.3f);
		Press("Fire1");
		Assert.Same(near, hands1.Itens.Single());
		Assert.False(Shown(near));
		Assert.False(far.HasParent);
		// The held item should follow player 1 through a second's walk down.
		Hold("Vertical1", -1, 1);
		AssertSameSpot(player1, near);
	}

	[Fact]
	public void TheButtonWithNothingInRangeDropsTheOldestItemWherePlayerStands () {
		Park();
		// A capacity of 3 keeps two items from filling the hands.
		hands1.Capacity = 3;
		// The presses then happen one second's walk away from base 1.
		Hold("Horizontal1", 1, 1);
		Collectable oldest = PressAt(game.Collectables[0]);
		Collectable newer = PressAt(game.Collectables[1]);
		// Walking down leaves nothing in range, so the press drops the first item picked up.
		Hold("Vertical1", -1, 1);
		Press("Fire1");
		Assert.False(oldest.HasParent);
		Assert.True(Shown(oldest));
		AssertSameSpot(player1, oldest);
		Assert.Same(newer, hands1.Itens.Single());
	}

	[Fact]
	public void AtItsBaseTheButtonHandsOverItsOwnItemsAndReleasesWhatDoesNotFit () {
		Park();
		hands1.Capacity = 3;
		// Base 1 takes one item, so one of player 1's two own items does not fit.
		store1.Capacity = 1;
		Hold("Horizontal1", 1, 1);
		foreach (Collectable c in new[] { Item(PlayerTag.Player1), Item(PlayerTag.Player1, 1), Item(PlayerTag.Player2) }) {
			PressAt(c);
		}
		// Walking back for the same time returns player 1 to its base.
		Hold("Horizontal1", -1, 1);
		Press("Fire1");
		Assert.Same(Item(PlayerTag.Player1), store1.Itens.Single());
		// The other player's item stays in the hands, while the own item that did not fit is set
		// free and shown.
		Assert.Same(Item(PlayerTag.Player2), hands1.Itens.Single());
		Assert.False(Item(PlayerTag.Player1, 1).HasParent);
		Assert.True(Shown(Item(PlayerTag.Player1, 1)));
	}

	[Fact]
	public void TheRoundsEndHurtsEachPlayerByHowEmptyItsBaseIsAndStartsANewRound () {
		Park();
		PressAt(Item(PlayerTag.Player1));
		Press("Fire1");
		PutAt(player2, Item(PlayerTag.Player2));
		// Player 2 only picks its item up, so base 2 stays empty.
		Press("Fire2");
		Assert.Single(store1.Itens);
		Run(120);
		Entity entity1 = player1.GetComponent<Entity>();
		// Base 1 holds 1 of 3, so player 1 is expected to keep 100/3 of its 100 points, and player
		// 2, whose base is empty, none.
		Assert.Equal(100f / 3, entity1.HitPoints, 3);
		Assert.Equal(0, player2.GetComponent<Entity>().HitPoints);
		Assert.All(new[] { player1, player2, game.Base1, game.Base2 }, o => Assert.Empty(o.GetComponent<Collector>().Itens));
		AssertScattered();
		// The bases were emptied at the round's end, so the next round takes player 1 down to 0 as
		// well.
		Run(120);
		Assert.Equal(0, entity1.HitPoints);
	}

	[Fact]
	public void TheCameraEasesOntoItsTarget () {
		Transform eye = GameObject.FindGameObjectWithTag("MainCamera").transform;
		float before = Vector2.Distance(eye.position, player1.transform.position);
		// 0.1 s is seven frames; the camera should close between 10% and 90% of its 2D distance,
		// neither jumping nor standing still.
		Run(0.1f);
		Assert.InRange(Vector2.Distance(eye.position, player1.transform.position), before * 0.1f, before * 0.9f);
		Run(3);
		// After three more seconds the camera matches the player to two decimals in x and y and
		// keeps z at -10.
		Assert.Equal(player1.transform.position.x, eye.position.x, 2);
		Assert.Equal(player1.transform.position.y, eye.position.y, 2);
		Assert.Equal(-10, eye.position.z);
	}

	[Fact]
	public void TheDelayBlocksASecondPress () {
		Park();
		Hold("Horizontal1", 1, 1);
		PutAt(player1, game.Collectables[0]);
		PutAt(player1, game.Collectables[1]);
		// Holding the button for 0.5 s takes only one of the two items at the player's feet; a
		// further second takes the other.
		Hold("Fire1", 1, 0.5f);
		Assert.Single(hands1.Itens);
		Hold("Fire1", 1, 1);
		Assert.Equal(2, hands1.Itens.Count);
	}

	[Fact]
	public void AFullPlayerDropsInsteadOfPickingUp () {
		Park();
		// With a capacity of 1, the second press drops the carried item instead of taking the
		// other one, which leaves both free.
		hands1.Capacity = 1;
		Hold("Horizontal1", 1, 1);
		Collectable carried = PressAt(game.Collectables[0]);
		Collectable other = PressAt(game.Collectables[1]);
		Assert.Empty(hands1.Itens);
		Assert.False(carried.HasParent);
		Assert.False(other.HasParent);
	}

	[Fact]
	public void ACarriedItemKeepsItsOwnZ () {
		Park();
		Collectable item = PressAt(game.Collectables[0]);
		Hold("Horizontal1", 1, 1);
		AssertSameSpot(player1, item);
		Assert.Equal(-1, item.transform.position.z);
	}

	[Fact]
	public void APlayerAtZeroHealthStopsWhileOneWhoseBaseWasFullPlaysOn () {
		Park();
		// With a capacity of 1, one stored item fills base 1, which spares player 1 at the round's
		// end while player 2 drops to 0.
		store1.Capacity = 1;
		PressAt(Item(PlayerTag.Player1));
		Press("Fire1");
		Run(120);
		Assert.Equal(100, player1.GetComponent<Entity>().HitPoints);
		Assert.Equal(0, player2.GetComponent<Entity>().HitPoints);
		Park();
		Vector3 stand = player2.transform.position;
		// At 0 hit points player 2 neither walks nor picks up, while player 1 still does both.
		Hold("Horizontal2", -1, 1);
		Assert.Equal(stand, player2.transform.position);
		PutAt(player2, game.Collectables[0]);
		Press("Fire2");
		Assert.Empty(player2.GetComponent<Collector>().Itens);
		PressAt(game.Collectables[1]);
		Assert.Single(hands1.Itens);
		Hold("Horizontal1", 1, 1);
		Assert.NotEqual(game.Base1.transform.position, player1.transform.position);
	}
}
