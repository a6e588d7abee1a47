using UnityEngine;

/// <summary>
/// One wall of Game's pool: it moves along -z at speed, with a hole shaped like the player's cluster at
/// its level, turned a quarter turn for each generateCounter, and a trigger behind it that scores.
/// </summary>
public class WallScript : MonoBehaviour {

	public float speed = 20;
	public int level;
	public int generateCounter;
	public UILabel facebook;
	public UISprite logo;
	GameObject blocks;
	Vector3 start;
	// The cluster's cells in cube widths, in the order PlayerController.AddCube places the cubes, and
	// the number of cubes at each level.
	static int[,] cells = { {0, 0}, {0, 1}, {1, 1}, {1, 2}, {0, 2}, {2, 1}, {-1, 1}, {-2, 0}, {-2, 2} };
	static int[] cubes = { 2, 3, 4, 5, 6, 7, 9 };
	const float cubeSize = 0.4f;
	static Color solid = new Color(1, 1, 1, 1);
	static Color ghost = new Color(0.39607844f, 0.6509804f, 0.75686276f, 0.5f);

	void Start () {
		start = transform.position;
	}

	// Update is called once per frame
	void Update () {
		rigidbody.velocity = new Vector3(0, 0, -speed);
		if (transform.position.z < Camera.main.transform.position.z) {
			transform.position = start;
			gameObject.SetActive(false);
		}
	}

	public void AddSpeed (int amount) {
		speed += amount;
	}

	/// <summary>
	/// A 9 by 9 grid of cubes' cells, walled in runs along each row that stop at the hole's cells.
	/// </summary>
	public void GenerateWall () {
		if (blocks != null)
			Destroy(blocks);
		blocks = new GameObject("Blocks");
		blocks.transform.parent = transform;
		blocks.transform.localPosition = Vector3.zero;
		blocks.transform.localRotation = Quaternion.Euler(0, 0, 90 * generateCounter);
		for (int y = -4; y <= 4; y++) {
			int from = -4;
			for (int x = -4; x <= 5; x++) {
				if (x == 5 || InHole(x, y)) {
					if (x > from)
						AddBox("Block", new Vector3((from + x - 1) * cubeSize / 2, y * cubeSize, 0), new Vector3((x - from) * cubeSize, cubeSize, cubeSize), false);
					from = x + 1;
				}
			}
		}
		AddBox("Trigger", new Vector3(0, 0, 1), new Vector3(9 * cubeSize, 9 * cubeSize, 0.2f), true).tag = "WallTrigger";
	}

	bool InHole (int x, int y) {
		for (int i = 0; i < cubes[level]; i++) {
			if (cells[i, 0] == x && cells[i, 1] == y)
				return true;
		}
		return false;
	}

	GameObject AddBox (string name, Vector3 position, Vector3 size, bool isTrigger) {
		var go = new GameObject(name);
		go.transform.parent = blocks.transform;
		go.transform.localPosition = position;
		go.transform.localRotation = Quaternion.identity;
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = isTrigger;
		go.AddComponent<MeshRenderer>();
		return go;
	}

	// The blocks let the player through, tinted; the trigger still scores.
	public void GhostModeOn () {
		SetWall(false, true, ghost);
	}

	public void GhostModeOff () {
		SetWall(true, true, solid);
	}

	// The whole wall lets the player through.
	public void DisableAll () {
		SetWall(false, false, solid);
	}

	void SetWall (bool blocksOn, bool triggerOn, Color color) {
		foreach (Transform t in blocks.transform) {
			var box = t.GetComponent<BoxCollider>();
			box.enabled = box.isTrigger ? triggerOn : blocksOn;
			t.renderer.material.color = color;
		}
	}
}
