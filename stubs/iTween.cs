// Stand-in for the iTween library: MoveTo moves an object's world position in a straight line
// toward the given "x" and/or "y" at "speed" units per second, and removes itself on arrival.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		linear
	}

	float? x, y;
	float speed;

	public static Hashtable Hash(params object[] args) {
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>Replaces a move that the object already has.</summary>
	public static void MoveTo(GameObject target, Hashtable args) {
		foreach (iTween old in target.components.OfType<iTween>().ToList()) {
			DestroyImmediate(old);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.x = args.ContainsKey("x") ? Convert.ToSingle(args["x"]) : (float?)null;
		tween.y = args.ContainsKey("y") ? Convert.ToSingle(args["y"]) : (float?)null;
		tween.speed = Convert.ToSingle(args["speed"]);
	}

	void Update() {
		Vector3 from = transform.position, to = new Vector3(x ?? from.x, y ?? from.y, from.z);
		float step = speed * Time.deltaTime, distance = Vector3.Distance(from, to);
		if (distance <= step) {
			transform.position = to;
			Destroy(this);
		} else {
			transform.position = from + (to - from) * (step / distance);
		}
	}
}
