/*
 * Runs a boss enemy driven by a Spine skeleton. After a 1.5 s delay it starts two loops: repeated
 * moves to one of six preset local positions, and an attack cycle. In the attack cycle,
 * delayAttack plays a random skill animation, and that animation's Spine events show the hands,
 * spawn pooled hit objects and hide the hands again. A "to_idle" event returns the boss to Idle
 * and schedules the next attack. Colliders tagged char_hit lower bold_max.x and report the ratio
 * to game_controller; at zero or below the boss loads the next boss and explodes. stopBoss halts
 * both loops.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public class EnemyController : MonoBehaviour
{
	public GameObject exp_prefab;

	public GameObject hand_l;
	public GameObject hand_r;

	/// <summary>
	/// Pool objects found by name in Start, one for each non-empty hit string; exp_hit1 to exp_hit3
	/// draw their hit objects from these.
	/// </summary>
	GameObject start_hit1;
	GameObject start_hit2;
	GameObject start_hit3;

	/// <summary>
	/// Found by tag only inside the hit1 branch of Start; all three exp_hit methods parent their
	/// spawned hits to it.
	/// </summary>
	GameObject target_hit;

	public string hit1;
	public string hit2;
    public string hit3;

    /// <summary>
    /// Minimum wait before each attack; delayAttack adds up to one more second, so 2 gives a wait
    /// between 2 and 3 s.
    /// </summary>
    public float speed_attack;

    /// <summary>
    /// Interval in seconds between autoPosi calls, each of which starts a new move toward a random
    /// position.
    /// </summary>
    public float speed_move;
	
	/// <summary>
	/// x is the current value and y the maximum; hits subtract from x, and x / y is sent to
	/// game_controller as the bar ratio.
	/// </summary>
	public Vector2 bold_max;

	[SpineAnimation]
	public string Idle;
	[SpineAnimation]
	public string skill_1;
	[SpineAnimation]
	public string skill_2;
	[SpineAnimation]
	public string skill_3;
	SkeletonAnimation anim;
	Spine.AnimationState state;

	// Use this for initialization
	void Start ()
    {
        anim = GetComponent<SkeletonAnimation>();
		state = anim.state;
		// Subscribing here routes every Spine event of this skeleton into handleEvent, which
		// drives the whole attack cycle.
		state.Event += handleEvent;

		transform.GetComponent<Animator>().enabled = true;

		// An empty name leaves that slot unset, so the matching exp_hit method must not be reached
		// for it.
		if (hit1 != string.Empty) {
			start_hit1 = pool.findPool (hit1);
			target_hit = GameObject.FindGameObjectWithTag ("enemy_hit_target");
		}

		if (hit2 != string.Empty) {
			start_hit2 = pool.findPool (hit2);
		}

		if (hit3 != string.Empty) {
			start_hit3 = pool.findPool (hit3);
		}
        Invoke("delayBoss",1.5f);
	}

	public void delayBoss()
	{
        // Starts the move loop at once, then repeats it every speed_move seconds until stopBoss
        // calls CancelInvoke.
        InvokeRepeating("autoPosi", 0, speed_move);
		attack ();
	}
		
	void autoPosi()
	{
        Vector3 posi = new Vector3();
		// The integer overload excludes the upper bound, so the value is 1 to 6 and every draw
		// matches a case.
		switch(Random.Range(1,7))
		{
		case 1: 
                posi = new Vector3 (330, 180, 0);
			break;
		case 2: 
			posi = new Vector3 (330, 0, 0);
			break;
		case 3:
				posi = new Vector3 (330, -250, 0);
			break;
		case 4:
				posi = new Vector3 (530, 180, 0);
			break;
		case 5:
				posi = new Vector3 (530, 0, 0);
			break;
		case 6:
				posi = new Vector3 (430, 0, 0);
			break;
		}
		StartCoroutine (move (posi));
	}

	IEnumerator move(Vector3 endPoint)
	{
		// Both curves run from the current position at 0 s to the target at 0.5 s; past the last
		// key they return the end value.
		AnimationCurve curveX = new AnimationCurve(new Keyframe (0, transform.localPosition.x), new Keyframe (0.5f, endPoint.x));
		AnimationCurve curveY = new AnimationCurve(new Keyframe (0, transform.localPosition.y), new Keyframe (0.5f, endPoint.y));
		

		float startTime = Time.time;
		float distCovered = 0;

		while (distCovered < 1)
		{
			// Elapsed seconds, not a fraction: the curve ends at 0.5 s, and 1 s is only an upper
			// bound on the loop.
			distCovered = Time.time - startTime;

			transform.localPosition =new Vector3 (curveX.Evaluate (distCovered), curveY.Evaluate (distCovered),0);

			// Once elapsed time passes 0.5 s the curves give exactly endPoint (z is 0 on both
			// sides), so this ends the move early.
			if(Vector3.Distance(transform.localPosition,endPoint) == 0)
				break;

			yield return new WaitForEndOfFrame();
		}

	}

	void handleEvent(Spine.TrackEntry entry, Spine.Event e)
	{
		// Attack events act only while the game is neither lost nor won, but the to_idle check
		// below runs in every state.
		if (game_controller.current.GameStatus != GameState.Lose &&
		   game_controller.current.GameStatus != GameState.Win) {
			if (e.Data.Name == "s_attack1") {
				before_attack(1);
			}

			if(e.Data.Name == "s_attack2" || e.Data.Name == "s_attack3")
			{
				before_attack(0);
			}
			if (e.Data.Name == "attack_1") {
				exp_hit1 ();
				StartCoroutine (after_attack ());
        	}

			if (e.Data.Name == "attack_2") {
				exp_hit2 ();
				StartCoroutine (after_attack());
			}

			if (e.Data.Name == "attack_3") {
				exp_hit3 ();
				StartCoroutine (after_attack ());
			}

		}

		// Any event name containing to_idle restarts the cycle: Idle loops, and attack schedules
		// the next skill after a random delay.
		if (e.Data.Name.Contains ("to_idle")) {
			state.SetAnimation (0, Idle, true);
			attack ();
		}
	}

	void attack()
	{
		// Started by name, so it can also be halted with StopCoroutine("delayAttack"); stopBoss's
		// StopAllCoroutines covers it too.
		StartCoroutine("delayAttack");
	}

	IEnumerator delayAttack()
	{
		float time = Random.Range (speed_attack, speed_attack + 1.0f);
		yield return new WaitForSeconds (time);

		// The state is checked again after the wait, because the game may have ended while this
		// coroutine slept.
		if (game_controller.current.GameStatus != GameState.Lose &&
		    game_controller.current.GameStatus != GameState.Win) {
    		// The integer range 0 to 2 picks one skill with equal odds; the animation plays once,
    		// not looped.
    		switch(Random.Range(0, 3))
            {
                case 0: state.SetAnimation(0, skill_1, false);  break;
                case 1: state.SetAnimation(0, skill_2, false);  break;
                case 2: state.SetAnimation(0, skill_3, false);  break;
            }
		}
	}

	/// <summary>
	/// Id 1 (s_attack1) shows the right hand only; the other attacks show both.
	/// </summary>
	void before_attack(int id)
	{
		if (id == 1) {
			hand_r.SetActive (true);
		} else {
			hand_l.SetActive (true);
			hand_r.SetActive (true);
		}
	}

	/// <summary>
	/// Hides both hands 0.3 s after an attack event, whether before_attack showed one hand or two.
	/// </summary>
	IEnumerator after_attack()
	{
		yield return new WaitForSeconds (0.3f);
		hand_l.SetActive (false);
		hand_r.SetActive (false);
	}

	void exp_hit1()
	{
		if (game_controller.current.GameStatus != GameState.Lose &&
		   game_controller.current.GameStatus != GameState.Win) {
			// enemy_hit_7 objects deal half the boss maximum, so a bold_max.y of 200 gives them a
			// damn of 100.
			GameObject hit = start_hit1.GetComponent<pool> ().getObject ();
			hit.transform.SetParent (target_hit.transform);
			if (hit.name.Contains("enemy_hit_7")) {
				hit.GetComponent<skill_enemy> ().damn = bold_max.y/2;
			}
			hit.transform.localScale = Vector3.one;
			   
			hit.SetActive (true);

			if (soundbase.current.soundOn == 0) {

				hit.transform.GetComponent<AudioSource> ().Play ();
			}
			// The hit spawns at the right hand; exp_hit2 and exp_hit3 use the midpoint of both
			// hands.
			hit.transform.position = hand_r.transform.position;
		}
			   
	}

	void exp_hit2()
	{
		if (game_controller.current.GameStatus != GameState.Lose &&
		   game_controller.current.GameStatus != GameState.Win) {
			GameObject hit = start_hit2.GetComponent<pool> ().getObject ();
			hit.transform.SetParent (target_hit.transform);
			if (hit.name.Contains("enemy_hit_7")) {
				hit.GetComponent<skill_enemy> ().damn = bold_max.y/2;
			}
			hit.transform.localScale = Vector3.one;

			hit.SetActive (true);

			if (soundbase.current.soundOn == 0) {

				hit.transform.GetComponent<AudioSource> ().Play ();
			}
			hit.transform.position = (hand_r.transform.position + hand_l.transform.position) / 2;
		}
	}

	void exp_hit3()
	{
		if (game_controller.current.GameStatus != GameState.Lose &&
		   game_controller.current.GameStatus != GameState.Win) {
			GameObject hit = start_hit3.GetComponent<pool> ().getObject ();
			hit.transform.SetParent (target_hit.transform);
			if (hit.name.Contains("enemy_hit_7")) {
				hit.GetComponent<skill_enemy> ().damn = bold_max.y/2;
			}
			hit.transform.localScale = Vector3.one;

			hit.SetActive (true);

			if (soundbase.current.soundOn == 0) {

				hit.transform.GetComponent<AudioSource> ().Play ();
			}
			hit.transform.position = (hand_r.transform.position + hand_l.transform.position) / 2;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag.Contains ("char_hit")) {
			// The damage is read from the skill_char after destroyObj is called, so that component
			// must stay readable afterwards.
			other.gameObject.GetComponent<skill_char> ().destroyObj ();
			soundbase.current.enemyscream ();
			// Example: bold_max (50, 200) hit for 60 gives x = -10 and a ratio of -0.05, which
			// takes the death branch below.
			bold_max.x -= other.gameObject.GetComponent<skill_char> ().damn;
			game_controller.current.setEnemyBold (bold_max.x / bold_max.y);
			if (bold_max.x <= 0) {
				soundbase.current.enemydie ();
				// Removing the collider stops further char_hit triggers this frame, since Destroy
				// of the object only takes effect later.
				Destroy (GetComponent<BoxCollider2D> ());

				game_controller.current.loadnextboss ();

				explosion ();
			}
		}
	}

	void explosion ()
	{
		GameObject obj_exp = Instantiate (exp_prefab);
		// The explosion is parented to the boss's parent, so it remains after Destroy removes the
		// boss.
		obj_exp.transform.SetParent (transform.parent);
		obj_exp.transform.localScale = Vector3.one;
		obj_exp.transform.position = transform.position;

		Destroy (gameObject);

	}

	public void destroyBoss()
	{
		Destroy (gameObject);
	}

	public void stopBoss()
	{
		// CancelInvoke also drops a pending delayBoss if this runs within the first 1.5 s.
		CancelInvoke ();
		StopAllCoroutines ();
	}
}
