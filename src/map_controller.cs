/*
 * Scrolls a level map into view after a round, then reveals the result panel and buttons. OnEnable
 * picks the fail or win path from game_controller's GameStatus unless fullactive is set. Each path
 * places scroll at the old level's slot, waits a second, plays the gate sound and moves it frame
 * by frame to a new slot. When it lands, Invoke calls showpanel_2 and a button reveal after fixed
 * delays. resetMap undoes those changes, and onclicklevel uses the same reveal after a level is
 * picked directly.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using UnityEngine.UI;

public class map_controller : MonoBehaviour {

	public Image Char;
	public GameObject scroll, GroupBtn, Panel_1, Panel_2, fullEnemy;

	// Use this for initialization
	void OnEnable () {
		// With fullactive true, no positioning or reveal happens on enabling.
		if(game_controller.current.fullactive == false){
			setpos ();
		}
	}

	void setpos(){
		// Playing, PowerUP and Kamehameha match neither branch, so the map stays where it is.
		if (game_controller.current.GameStatus == GameState.Lose) {
			StartCoroutine (movemap_fail ());
		}
		if (game_controller.current.GameStatus == GameState.Win || game_controller.current.GameStatus == GameState.Start) {
			StartCoroutine (movemap_win ());
		}
	}

	IEnumerator movemap_win(){
		// Level slots are 430 units apart, with level 1 at y = -160; old_level 3 gives -160 -
		// 2*430 = -1020.
		scroll.transform.localPosition = new Vector3 (0f, -160 - (game_controller.current.old_level - 1) * 430, 0f);
		yield return new WaitForSeconds (1f);
		soundbase.current.opengate ();
		// A win always advances one slot down, e.g. from -1020 to -1450.
		Vector3 endPoint = scroll.transform.localPosition + new Vector3 (0, -430, 0);
		Keyframe[] keysX = new Keyframe[]{new Keyframe(0f, scroll.transform.localPosition.x), new Keyframe(0.5f, endPoint.x)};
		Keyframe[] keysY = new Keyframe[]{new Keyframe(0f, scroll.transform.localPosition.y), new Keyframe(0.5f, endPoint.y)};
		AnimationCurve curveX = new AnimationCurve (keysX);
		AnimationCurve curveY = new AnimationCurve (keysY);
		float startTime = Time.time;
		// Both curves end at time 0.5, and distCovered grows by 0.35 per second. The map therefore
		// arrives after about 1.43 s, and the loop's own cap of 1 is reached near 2.86 s.
		float speed = 0.35f;
		float distCovered = 0f;
		while(distCovered < 1){
			distCovered = (Time.time - startTime) * speed;
			scroll.transform.localPosition = new Vector3 (curveX.Evaluate (distCovered), curveY.Evaluate (distCovered), 0f);

			// The exact equality holds once distCovered passes 0.5, because each curve then holds
			// its last key's value.
			if (Vector3.Distance (scroll.transform.localPosition, endPoint) == 0) {
				// Level 69 shows the buttons with child 2 hidden and skips panel 2. Other levels
				// show panel 2 at 0.7 s and the buttons at 1.5 s.
				if (game_controller.current.current_level == 69) {
					Invoke ("showbtnend", 0.5f);
				} else {
					Invoke ("showbtn", 1.5f);
					Invoke ("showpanel_2", 0.7f);
				}
				break;
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	void showpanel_2(){
		Panel_2.SetActive (true);
		Panel_1.SetActive (false);
		soundbase.current.vs ();
	}

	/// <summary>
	/// Same reveal as showbtn, except child 2 of GroupBtn stays hidden.
	/// </summary>
	void showbtnend(){
		GroupBtn.SetActive (true);
		GroupBtn.transform.GetChild (2).gameObject.SetActive (false);
	}

	void showbtn(){
		GroupBtn.SetActive (true);
		GroupBtn.transform.GetChild (2).gameObject.SetActive (true);
	}

	public void resetMap(){
		StartCoroutine (delayreset());
	}

	/// <summary>
	/// After 0.38 s, restores the starting layout: Panel_1 shown, Panel_2 and the button group
	/// hidden.
	/// </summary>
	IEnumerator delayreset(){
		yield return new WaitForSeconds (0.38f);
		Panel_2.SetActive (false);
		Panel_1.SetActive (true);
		GroupBtn.SetActive (false);
	}

	IEnumerator movemap_fail(){
		Vector3 endPoint = Vector3.zero;
		// The end slot is two levels back, stopping at level 1. For example, old_level 4 moves
		// from -1450 to -590 (level 2), and old_level 2 moves from -590 to -160. Level 1 or below
		// starts above level 1 at 270 and moves down to -160.
		if (game_controller.current.old_level <= 1) {
			scroll.transform.localPosition = new Vector3 (0f, 270, 0f);
			endPoint = scroll.transform.localPosition + new Vector3 (0, -430, 0);
		} else if (game_controller.current.old_level == 2) {
			scroll.transform.localPosition = new Vector3 (0f, -160 - (game_controller.current.old_level - 1) * 430, 0f);
			endPoint = scroll.transform.localPosition + new Vector3 (0, 430, 0);
		} else if (game_controller.current.old_level > 2) {
			scroll.transform.localPosition = new Vector3 (0f, -160 - (game_controller.current.old_level - 1) * 430, 0f);
			endPoint = scroll.transform.localPosition + new Vector3 (0, 860, 0);
		}
		yield return new WaitForSeconds (1f);
		soundbase.current.opengate ();
		Keyframe[] keysX = new Keyframe[]{new Keyframe(0f, scroll.transform.localPosition.x), new Keyframe(0.5f, endPoint.x)};
		Keyframe[] keysY = new Keyframe[]{new Keyframe(0f, scroll.transform.localPosition.y), new Keyframe(0.5f, endPoint.y)};
		AnimationCurve curveX = new AnimationCurve (keysX);
		AnimationCurve curveY = new AnimationCurve (keysY);
		float startTime = Time.time;
		float speed = 0.35f;
		float distCovered = 0f;
		while(distCovered < 1){
			distCovered = (Time.time - startTime) * speed;
			scroll.transform.localPosition = new Vector3 (curveX.Evaluate (distCovered), curveY.Evaluate (distCovered), 0f);
			// Unlike the win path, this path has no level 69 case.
			if(Vector3.Distance(scroll.transform.localPosition, endPoint) == 0){
				Invoke ("showbtn", 1.5f);
				Invoke ("showpanel_2", 0.7f);
				break;
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// level counts from zero here: current_level is stored as level + 1. The enemy map is built
	/// under fullEnemy first, then the reveals use the same delays as a finished scroll.
	/// </summary>
	public void onclicklevel(int level){
		game_controller.current.setEnemyMap (fullEnemy.transform, level);
		game_controller.current.current_level = level + 1;
		Invoke ("showbtn", 1.5f);
		Invoke ("showpanel_2", 0.7f);

	}
}
