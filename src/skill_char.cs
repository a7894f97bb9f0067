/*
 * Drives one player projectile. genkidama flies right by iTween, kamehameha casts a line to a
 * border and moves there, and multihit runs a curved hop coroutine. Against an enemy projectile
 * the two damn values cancel out. After a border contact or destruction, the projectile hides its
 * first child, waits 0.8 s and returns inactive to its pool. id_skill records which launch ran, so
 * teardown can reset GameStatus after kamehameha and stop the hop after multihit.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Spine.Unity.Examples;
using System.Collections;

public class skill_char : MonoBehaviour {
	[HideInInspector] public float damn;
	public float speed;
	GameObject poolStart;
	[HideInInspector] public Vector3 target;
	Vector2 endPoint;
	RaycastHit2D[] hit;
	int id_skill;
	public GameObject Exp;
	float distCovered;
	/// <summary>
	/// Indexed by the multihit id, so only ids 0 to 4 are valid. Each entry is the curve time of an
	/// extra height key.
	/// </summary>
	float[] riseKeyTimes = { 0.00f, 0.02f, 0.03f, -0.02f, -0.03f };

	// Use this for initialization
	void Start () {
		// The pool parent is the pool with this same tag, and finished skills are reparented to
		// it.
		poolStart = pool.findPool (tag);
	}

	public void genkidama(){
		id_skill = 2;
		// Moves toward x = 1000 at speed; the border trigger ends the flight.
		iTween.MoveTo (gameObject, iTween.Hash ("x", 1000, "speed", speed));
	}

	public void kamehameha(){
		id_skill = 1;
		StartCoroutine (kame ());

	}

	public void multihit(int id){
		id_skill = 3;
		StartCoroutine (singleHit (id));
	

	}

	/// <summary>
	/// X moves 20 units right by curve time 0.5, while Y gets a random rise of up to 2 units at
	/// riseKeyTimes[id]. distCovered climbs by speed per second, so speed 2 ends the loop after 0.5
	/// s.
	/// </summary>
	IEnumerator singleHit(int id){
		Keyframe[] keysX = new Keyframe[]{new Keyframe(0f, transform.position.x), new Keyframe(0.5f, transform.position.x + 20)};
		Keyframe[] keysY = new Keyframe[]{new Keyframe(0f, transform.position.y), new Keyframe(0.35f, transform.position.y)};
		AnimationCurve curveX = new AnimationCurve (keysX);
		AnimationCurve curveY = new AnimationCurve (keysY);
		curveY.AddKey (riseKeyTimes[id], transform.position.y + 2 * UnityEngine.Random.value);
		float startTime = Time.time;
		distCovered = 0f;
		// DestroySkill sets distCovered to 2 while this coroutine waits, so the loop test fails on
		// resume and the hop stops.
		while (distCovered < 1) {
			distCovered = (Time.time - startTime) * speed;
			transform.position = new Vector3 (curveX.Evaluate (distCovered), curveY.Evaluate (distCovered), 0f);

			yield return new WaitForEndOfFrame ();
		}
	}

	IEnumerator kame(){
		// Casts a 30-unit line from here toward target; the movement then heads for the first
		// collider tagged border among the hits.
		RaycastHit2D[] hit = Physics2D.LinecastAll ((Vector2) transform.position, (Vector2)transform.position + ((Vector2)target - (Vector2)transform.position).normalized * 30);
		yield return new WaitForSeconds (0.01f);
		foreach (RaycastHit2D h in hit) {
			if (h.collider.gameObject.tag == "border") {
				endPoint = h.point;
				// Linear move to the border point. If no border lies within 30 units, no movement
				// starts.
				iTween.MoveTo (gameObject, iTween.Hash ("x", endPoint.x, "y", endPoint.y, "speed", speed, "easetype", iTween.EaseType.linear));
				break;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other){
		// Only the side whose own tag has 9 characters and whose partner's has 10 settles the
		// exchange, so a colliding pair is settled once; the partner must carry skill_enemy. Equal
		// damn destroys both. Otherwise the weaker is destroyed and the stronger loses the
		// weaker's value: 5 against 3 leaves this one with 2.
		if (tag.Length == 9 && other.gameObject.tag.Length == 10) {
			if (damn == other.gameObject.GetComponent<skill_enemy> ().damn) {
				destroyObj ();
				other.gameObject.GetComponent<skill_enemy> ().destroyObj ();
			} else if (damn < other.gameObject.GetComponent<skill_enemy> ().damn) {
				other.gameObject.GetComponent<skill_enemy> ().damn -= damn;
				destroyObj ();
			} else {
				damn -= other.gameObject.GetComponent<skill_enemy> ().damn;
				other.gameObject.GetComponent<skill_enemy> ().destroyObj ();
			}
		}
		if (other.gameObject.tag == "border") {
			removeobj ();
		}
	}

	void removeobj(){
		StartCoroutine ("RemoveSkill");
	}

	public void destroyObj(){
		StartCoroutine ("DestroySkill");
	}

	/// <summary>
	/// Runs after a border contact and shows no explosion. Setting GameStatus back to Playing ends
	/// the kamehameha phase once the beam is gone.
	/// </summary>
	IEnumerator RemoveSkill(){
		if (id_skill == 1) {
			game_controller.current.GameStatus = GameState.Playing;
			id_skill = 0;
		}
		// Removing the iTween component stops any move still running on the object.
		Destroy (GetComponent<iTween> ());
		gameObject.transform.GetChild (0).gameObject.SetActive (false);
		yield return new WaitForSeconds (0.8f);
		// Child 0 is re-enabled before deactivation, so the pooled object shows it again when
		// reused.
		gameObject.transform.GetChild (0).gameObject.SetActive (true);
		gameObject.SetActive (false);
		// Reparenting under the pool lets that pool's getObject hand it out again.
		gameObject.transform.SetParent (poolStart.transform);
	}

	IEnumerator DestroySkill(){
		Exp.SetActive (true);
		if (id_skill == 1) {
			game_controller.current.GameStatus = GameState.Playing;
			id_skill = 0;
		}
		// A multihit hop runs through singleHit rather than iTween, so it is stopped through
		// distCovered instead.
		if (id_skill == 3) {
			distCovered = 2f;
		} else {
			Destroy (GetComponent<iTween> ());
		}
		gameObject.transform.GetChild (0).gameObject.SetActive (false);
		yield return new WaitForSeconds (0.8f);
		Exp.SetActive (false);
		gameObject.transform.GetChild (0).gameObject.SetActive (true);
		gameObject.SetActive (false);
		gameObject.transform.SetParent (poolStart.transform);
	}
}
