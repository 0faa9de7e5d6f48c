/*
 * Marks a pickup that follows whichever Collector holds it: assigning Parent hides or shows the
 * sprite, and each frame a held item copies its holder's x and y while keeping its own z.
 */
using UnityEngine;

public enum CollectableType {
	Ritual,
	Bonus
}

public class Collectable : MonoBehaviour {
	public PlayerTag PlayerTag;
	public CollectableType Type;

	protected Collector parent;
	protected SpriteRenderer spriteRenderer;

	public Collector Parent {
		set {
			parent = value;
			UpdateParent();
		}
	}

	public bool HasParent {
		get {
			return parent != null;
		}
	}

	/// <summary>
	/// Looks up the SpriteRenderer on first use and caches it; if the object has none, the lookup
	/// repeats on every access.
	/// </summary>
	protected SpriteRenderer Renderer {
		get {
			if (spriteRenderer != null) {
				return spriteRenderer;
			}

			spriteRenderer = GetComponent<SpriteRenderer>();
			return spriteRenderer;
		}
	}

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
		if (!HasParent) return;

		transform.position = new Vector3(parent.transform.position.x, parent.transform.position.y, transform.position.z);
	}

	protected void UpdateParent () {
		if (!HasParent) {
			Renderer.enabled = true;
			return;
		} else {
			Renderer.enabled = false;
		}

		switch (Type) {
		case CollectableType.Bonus:
			break;
			
		case CollectableType.Ritual:
			break;
		}
		
	}
}
