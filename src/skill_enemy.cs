/*
 * Enemy counterpart of skill_char. Each time it is enabled it moves toward x = -1000. After a
 * border contact or a lost exchange, it returns to the pool sharing its tag, with or without the
 * Exp effect. The damn comparison mirrors skill_char's.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Spine.Unity.Examples;
using System.Collections;

public class skill_enemy : MonoBehaviour {
	public float damn;
	public float speed;
	GameObject poolStart;
	public GameObject Exp;
	
	// Use this for initialization
	void Start () {
		poolStart = pool.findPool (gameObject.tag);		
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Starting the move here means every reuse from the pool restarts movement without a separate
	/// call.
	/// </summary>
	void OnEnable(){
		move ();
	}

	void move(){
		iTween.MoveTo (gameObject, iTween.Hash ("x", -1000, "speed", speed));
	}

	/// <summary>
	/// Settles the exchange only when this object's tag has 9 characters and the other's has 10;
	/// the other must then carry skill_char.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other){
		if (gameObject.tag.Length == 9 && other.gameObject.tag.Length == 10) {
			if (damn == other.gameObject.GetComponent<skill_char> ().damn) {
				destroyObj ();
				other.gameObject.GetComponent<skill_char> ().destroyObj ();
			} else if (damn < other.gameObject.GetComponent<skill_char> ().damn) {
				other.gameObject.GetComponent<skill_char> ().damn -= damn;
				destroyObj ();
			} else {
				damn -= other.gameObject.GetComponent<skill_char> ().damn;
				other.gameObject.GetComponent<skill_char> ().destroyObj ();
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

	IEnumerator RemoveSkill(){
		Destroy (GetComponent<iTween> ());
		gameObject.transform.GetChild (0).gameObject.SetActive (false);
		yield return new WaitForSeconds (0.8f);
		gameObject.SetActive (false);
		gameObject.transform.GetChild (0).gameObject.SetActive (true);
		gameObject.transform.SetParent (poolStart.transform);
	}

	IEnumerator DestroySkill(){
		Exp.SetActive (true);
		gameObject.transform.GetChild (0).gameObject.SetActive (false);
		Destroy (GetComponent<iTween> ());
		yield return new WaitForSeconds (0.8f);
		Exp.SetActive (false);
		// Deactivates before restoring child 0, the reverse of skill_char's order; both leave
		// child 0 active for reuse.
		gameObject.SetActive (false);
		gameObject.transform.GetChild (0).gameObject.SetActive (true);
		gameObject.transform.SetParent (poolStart.transform);
	}
}
