using System;
using System.IO;
using UnityEngine;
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

	/// <summary>Builds the scene and runs its first frame.</summary>
	protected void Launch() {
		scene = Scene.Build();
		Host.Step(Frame);
	}

	protected static void Wait(float seconds) {
		for (float t = Frame / 2; t < seconds; t += Frame) {
			Host.Step(Frame);
		}
	}

	protected static bool Active(Transform t) {
		return t.gameObject.activeSelf;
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
