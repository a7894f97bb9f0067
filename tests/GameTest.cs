using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine and, behind the identifier check, builds the
/// scene and steps its frames itself.</summary>
public abstract class GameTest {
	protected const float Frame = 1f / 30;
	protected Scene scene;
	protected game_controller game { get { return game_controller.current; } }
	protected PlayerController player { get { return scene.player; } }

	protected GameTest() {
		Host.Reset();
		// No sale server unless a test serves one: a closed port on this machine.
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:9");
	}

	protected static void Prefs(params (string key, int value)[] prefs) {
		foreach (var (key, value) in prefs) {
			PlayerPrefs.SetInt(key, value);
		}
	}

	/// <summary>Builds the scene and runs its first frame.</summary>
	protected void Launch() {
		scene = Scene.Build();
		Host.Step(Frame);
	}

	/// <summary>Launches and starts a match; the boss is out after 2 s.</summary>
	protected void Play(float seconds = 2.1f) {
		Launch();
		game.PlayGame();
		Wait(seconds);
	}

	protected static void Wait(float seconds) {
		for (float t = Frame / 2; t < seconds; t += Frame) {
			Host.Step(Frame);
		}
	}

	protected static bool Active(Transform t) {
		return t.gameObject.activeSelf;
	}

	protected EnemyController Boss() {
		return game.poolEnemy.transform.GetChild(0).GetComponent<EnemyController>();
	}

	/// <summary>Moves the player above the bosses' line of fire.</summary>
	protected void Dodge() {
		game.Character.transform.localPosition = new Vector3(-400, 500, 0);
	}

	protected static Image Bar(PlayerController p, int index) {
		return p.char_menu.transform.GetChild(1).GetChild(index).GetChild(0).GetComponent<Image>();
	}

	/// <summary>A projectile taken from the pool tagged tag, out at a world point.</summary>
	protected GameObject Shot(string tag, Vector3 at) {
		GameObject shot = GameObject.FindGameObjectWithTag(tag).GetComponent<pool>().getObject();
		shot.transform.SetParent(scene.canvas.transform);
		shot.transform.position = at;
		shot.SetActive(true);
		return shot;
	}

	/// <summary>One of the player's projectiles touches target.</summary>
	protected void Hit(GameObject target, float damn) {
		Shot("char_hit2", target.transform.position).GetComponent<skill_char>().damn = damn;
		Host.Step(Frame);
	}

	/// <summary>The player picks up an item.</summary>
	protected void Pick(int id) {
		GameObject item = UnityEngine.Object.Instantiate(game.item_prefabs[id]);
		item.transform.SetParent(game.pool_items.transform);
		item.transform.position = player.transform.position;
		Host.Step(Frame);
	}

	/// <summary>The bosses of a line-up: sprite names, null where hidden.</summary>
	protected static string[] Shown(Transform lineUp) {
		return Enumerable.Range(0, 5).Select(i => lineUp.GetChild(i))
			.Select(c => Active(c) ? c.GetComponent<Image>().sprite.name : null).ToArray();
	}

	/// <summary>What the program logs while action runs.</summary>
	protected static string Logged(Action action) {
		TextWriter saved = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		} finally {
			Console.SetOut(saved);
		}
		return log.ToString();
	}
}
