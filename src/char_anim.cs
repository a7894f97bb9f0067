/*
 * Drives a Spine character's skill and power-up animations, showing hand effects and playing
 * sounds. Each skill method shows both hands and starts a one-shot animation on track 0. Spine
 * events from the animation data then return the character to its looping Idle and hide the hands.
 * The "to_idle_p" event also applies the controller's current skin and sets play back to Playing.
 * Start must run before any skill call, because it caches the animation state and subscribes to
 * its events.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public class char_anim : MonoBehaviour {
	[SpineAnimation("","",true)]
	public string Idle;
	[SpineAnimation("", "", true)]
	public string skill_start;
	[SpineAnimation("", "", true)]
	public string skill_end;
	[SpineAnimation("", "", true)]
	public string skill_1;
	[SpineAnimation("", "", true)]
	public string skill_2;
	[SpineAnimation("", "", true)]
	public string Lose;
	[SpineAnimation("", "", true)]
	public string upPower;

	private SkeletonAnimation anim;
	private Spine.AnimationState state;

	public GameObject Hand_R, Hand_L, genki;
	// Use this for initialization
	void Start () {
		anim = GetComponent<SkeletonAnimation>();
		state = anim.state;

		state.Event += handleEvent;

	}
	void startKi()
	{
		Hand_R.SetActive(true);
		Hand_L.SetActive(true);
	}
	void endKi()
	{
		Hand_R.SetActive(false);
		Hand_L.SetActive(false);
	} 
	public void skill0()
	{
		startKi();
		state.SetAnimation(0, skill_start, false);
		StartCoroutine(endskill());
	}
	public void skill1()
	{
		startKi();
		soundbase.current.multil();
		state.SetAnimation(0,skill_1,false);
	}
	public void skill2()
	{
		startKi();
		soundbase.current.single();
		state.SetAnimation(0, skill_2, false);
	}
	/// <summary>
	/// Ending for skill 0: shows the energy effect, plays skill_end 2 seconds later, and hides the
	/// effect after another 0.7 seconds.
	/// </summary>
	IEnumerator endskill()
	{
		soundbase.current.kamehameha();
		genki.SetActive(true);
		yield return new WaitForSeconds(2f);
		state.SetAnimation(0, skill_end, false);
		yield return new WaitForSeconds(0.7f);
		genki.SetActive(false);
	}
	void handleEvent(TrackEntry entry, Spine.Event e) {
		// Get custom data from the Event:
		if (e.Data.Name == "to_idle")
		{
			state.SetAnimation(0, Idle, true);
			endKi();
		}
		if (e.Data.Name == "to_idle_p")
		{
			state.SetAnimation(0, Idle, true);
			anim.Skeleton.SetSkin(game_controller.current.cur_skin.ToString());
			game_controller.current.GameStatus = GameState.Playing;
			endKi();
		}
	}
	public void Power()
	{
		startKi();
		state.SetAnimation(0, upPower, false);
	}
}
