/*
 * Controls the player character. It handles tap-to-move via a raycast against colliders tagged
 * move, and a health value (cur_bold) and energy value (cur_damn) whose limits come from
 * bold_damn_max at the current skin index (x for health, y for energy). Energy regains 2 per
 * second. PlayHit fires three skills, each drawing pooled projectiles aimed at the first child of
 * Poolenemy and subtracting its cost from energy. Triggers apply enemy hits unless shielded, and
 * apply item pickups. Every value change redraws fill images under char_menu, and health reaching
 * zero destroys the character and calls game_controller.Over.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour 
{	
	/// <summary>
	/// True while the shield from item_0 is running; enemy hits then cost no health but are still
	/// removed.
	/// </summary>
	private bool defender = false;
    bool flag_move;
    Vector3 endPoint;
    
    /// <summary>
    /// Divides the lerp fraction in character_move; larger values make each frame's step a smaller
    /// share of the remaining distance.
    /// </summary>
    float speed_move = 3f;

	public Transform start_hit_goku;
	public Transform start_hit_cadic;
	public Transform start_hit2;
	public Transform start_hit3;

    public Transform target_hit;    // control place skill most be created
    public Transform target_skill;  // control skill most be spawessed

    public GameObject char_menu;    // thanh bold, thanh nang luong
    public GameObject Coins_effect;
    public GameObject popupBean;

    public GameObject Poolenemy;
    public GameObject prefab_exp;

	public Vector2[] bold_damn_max;
	public float cur_bold;
    public float cur_damn;

    public GameObject[] char_anim;
    /// <summary>
    /// The instance created by set_charanim from char_anim; PlayHit and updatePower call its
    /// animation methods.
    /// </summary>
    private GameObject cur_char;
    // Use this for initialization
    void Start () 
    {
        InvokeRepeating("autorecover", 1, 1);
        flag_move = false;
    }
	// Update is called once per frame
	void Update () 
	{
        if (game_controller.current.GameStatus != GameState.Kamehameha)
        {
		    character_move();
        }
        if (game_controller.current.GameStatus == GameState.Lose) {
			soundbase.current.Stopkamehameha ();
		}
    }
    void autorecover()
    {
        // The +2 step runs whenever energy is below maximum, so 99 of 100 becomes 101; Image
        // clamps the fill to 1.
        if (cur_damn < bold_damn_max[game_controller.current.cur_skin].y)
        {
            cur_damn+=2;
            char_menu.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = cur_damn / bold_damn_max[game_controller.current.cur_skin].y;
        }
    }
	public void setBold_damn(int id)
	{
		cur_bold = bold_damn_max [id].x;
		cur_damn = bold_damn_max [id].y;
		// These calls redraw both bars.
		subBold(0);
		subDamn(0);
		char_menu.transform.GetChild (0).GetChild (0).GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = game_controller.current.cur_skin.ToString();
	}

    void character_move()
    {
        // Only the first touch's Began phase is read, and Physics.Raycast hits 3D colliders only.
        if (game_controller.current.GameStatus != GameState.Kamehameha && game_controller.current.GameStatus != GameState.Lose && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                if (Physics.Raycast(ray, out hit))
                {
                    GameObject recipient = hit.collider.gameObject;

                    if (recipient.tag == "move")
                    {
                        flag_move = true;

                        endPoint = hit.point;
                    }

                }
            }

        }

        if (flag_move)
        {
            // Arrival is judged by equal position.
            if (gameObject.transform.position != endPoint)
            {
                // The fraction is 1 / (3 × distance): at distance 10 it moves 1/30 of the way, and
                // under 1/3 the fraction exceeds 1 and Lerp clamps it, landing exactly on
                // endPoint.
                gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, endPoint,
                    1 / (speed_move * Vector3.Distance(gameObject.transform.position, endPoint)));
                // Returning here means flag_move is cleared only on a later frame, once the
                // position already equals endPoint.
                return;
            }
        }

        if (flag_move)
        {
            if (gameObject.transform.position == endPoint)
            {
                flag_move = false;
            }
        }
    }

	public void PlayHit(int id)
	{        
        // Skills fire only in the Playing state. Each id also needs a boss under
        // Poolenemy to aim at.
        if (cur_damn > 0 && game_controller.current.GameStatus == GameState.Playing)
        {
            // Skill 3 fires five hits of 3 × 1.5^skin each, so this gate equals its total cost; at
            // skin 2 both come to 33.75.
            if (id == 3 && cur_damn >= 15 * Mathf.Pow(1.5f, game_controller.current.cur_skin)
			    && Poolenemy.transform.childCount > 0) {
	            cur_char.GetComponent<char_anim>().skill1();
	            StartCoroutine(multihit());
            }

            // Skill 2 costs what it checks: 10 × 1.7^skin, which is 28.9 at skin 2.
            if (id == 2 && cur_damn >= 10 * Mathf.Pow(1.7f, game_controller.current.cur_skin)
			    && Poolenemy.transform.childCount > 0) {
                cur_char.GetComponent<char_anim>().skill2();
				GameObject hit2 = start_hit2.GetComponent<pool> ().getObject ();
				hit2.transform.SetParent (target_hit);
				hit2.GetComponent<skill_char> ().damn = 10 * Mathf.Pow(1.7f, game_controller.current.cur_skin);
				hit2.transform.localScale = Vector3.one;
				hit2.transform.position = transform.GetChild(0).position;

				hit2.GetComponent<skill_char> ().target = Poolenemy.transform.GetChild(0).position;

				hit2.SetActive (true);
				hit2.GetComponent<skill_char> ().genkidama ();
				if (soundbase.current.soundOn == 0) {
					hit2.GetComponent<AudioSource> ().Play ();
				}
				subDamn (hit2.GetComponent<skill_char> ().damn);
			}

			if (cur_damn >= bold_damn_max [game_controller.current.cur_skin].y / 2 && Poolenemy.transform.childCount > 0 && id == 1) {
               cur_char.GetComponent<char_anim>().skill0();
                // Leaving the Playing state blocks further PlayHit calls and stops character_move
                // until the state changes again.
                game_controller.current.GameStatus = GameState.Kamehameha;

				GameObject hit = start_hit_goku.GetComponent<pool> ().getObject ();
				StartCoroutine(kamehameha(hit));
				// Energy is charged by half of max energy, the damage the beam gets 2.3 s later.
				subDamn(bold_damn_max [game_controller.current.cur_skin].y / 2);
			}
        } 
	}

	IEnumerator kamehameha(GameObject obj)
	{
		// The target is read after this wait, so the beam aims at whichever boss is first under
		// Poolenemy 2.3 s later.
		yield return new WaitForSeconds (2.3f);
		obj.transform.SetParent (target_hit);
		obj.GetComponent<skill_char> ().damn = bold_damn_max [game_controller.current.cur_skin].y / 2;
		obj.transform.localScale = Vector3.one;
		obj.transform.position = transform.GetChild(0).position;

		obj.GetComponent<skill_char> ().target = Poolenemy.transform.GetChild(0).position;

		// Activated before kamehameha() is called, so the skill component runs on an active
		// object.
		obj.SetActive (true);

		if (soundbase.current.soundOn == 0) {
			obj.GetComponent<AudioSource> ().Play ();
		}
		obj.GetComponent<skill_char> ().kamehameha ();

	}

	IEnumerator multihit()
	{		
		// Five hits 0.01 s apart; each gets its index, and only indices 0 and 3 play a sound.
		for (int i = 0; i < 5; i++) {
			hit_3 (i);
			yield return new WaitForSeconds (0.01f);
		}
	}

	void hit_3(int i)
	{
		GameObject hit3 = start_hit3.GetComponent<pool> ().getObject ();
		hit3.transform.SetParent (target_hit);
		hit3.transform.localScale = Vector3.one;
		hit3.transform.position = transform.GetChild (0).position;

		hit3.GetComponent<skill_char> ().target = Poolenemy.transform.GetChild(0).position;
		hit3.SetActive (true);
		// damn is set after multihit(i) and read back for subDamn, so each of the five hits
		// charges its own damage.
		hit3.GetComponent<skill_char> ().multihit (i);
		hit3.GetComponent<skill_char> ().damn = 3 * Mathf.Pow(1.5f, game_controller.current.cur_skin);
		if ( i%3 == 0 && soundbase.current.soundOn == 0) {
			hit3.GetComponent<AudioSource> ().Play ();
		}
		subDamn (hit3.GetComponent<skill_char> ().damn);
	}

    void OnTriggerEnter2D(Collider2D other)
    {
		// Damage and pickups register only in the Playing, Kamehameha and PowerUP states.
		if (game_controller.current.GameStatus == GameState.Playing || game_controller.current.GameStatus == GameState.Kamehameha 
			|| game_controller.current.GameStatus == GameState.PowerUP) {
			// Enemy hits are removed whether or not the shield is up; only the health loss is
			// skipped.
			if (other.gameObject.tag.Contains ("enemy_hit")) {
				if (!defender) {
					soundbase.current.charscream ();
					subBold (other.transform.GetComponent<skill_enemy> ().damn);
				}
				other.gameObject.GetComponent<skill_enemy> ().destroyObj ();
			}

			if (other.gameObject.tag == "item_0") {
				plusItem (0);
				Destroy (other.gameObject);
			}
			if (other.gameObject.tag == "item_1") {
				plusItem (1);
				Destroy (other.gameObject);
			}
			if (other.gameObject.tag == "item_2") {
				plusItem (2);
				Destroy (other.gameObject);
			}
			if (other.gameObject.tag == "item_3") {
				plusItem (3);
				Destroy (other.gameObject);
			}
			if (other.gameObject.tag == "item_4") {
				plusItem (4);
				Destroy (other.gameObject);
			}
		}
    }

	void explosion ()
	{
		GameObject obj_exp = Instantiate (prefab_exp);
		// Parented under child 2 of the player, and never destroyed here.
		obj_exp.transform.SetParent (transform.GetChild(2));
		obj_exp.transform.localScale = Vector3.one;
		obj_exp.transform.position = transform.position;
	}

	void plusItem(int idItem)
	{
		switch (idItem) {
		case 0:
			// item_0 gives the bean effect plus a 10 s shield; items 1 to 3 refill energy, health
			// or both; item_4 adds coins.
			StartCoroutine (effect_bean ());
			StartCoroutine (effect_defender ());
			break;
		case 1:
			StartCoroutine (effect_bean ());
			cur_damn = bold_damn_max [game_controller.current.cur_skin].y;
			char_menu.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount= cur_damn / bold_damn_max[game_controller.current.cur_skin].y;
			break;
		case 2:
			StartCoroutine (effect_bean ());
			cur_bold = bold_damn_max [game_controller.current.cur_skin].x;
			char_menu.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = cur_bold / bold_damn_max[game_controller.current.cur_skin].x;
			break;
		case 3: 
			StartCoroutine (effect_bean ());
			cur_bold = bold_damn_max [game_controller.current.cur_skin].x;
			cur_damn = bold_damn_max [game_controller.current.cur_skin].y;
			char_menu.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = cur_bold / bold_damn_max[game_controller.current.cur_skin].x;
			char_menu.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount= cur_damn / bold_damn_max[game_controller.current.cur_skin].y;
			break;
		case 4:
			StartCoroutine (effect_coins ());
			game_controller.current.plusCoins ();
			break;
		}
	}

	IEnumerator effect_defender()
	{
		soundbase.current.items();
		defender = true;
		transform.GetChild (3).GetChild (0).gameObject.SetActive (true);
		// Every pickup starts its own coroutine, so when two overlap, the earlier one clears the
		// shield at its own 10 s mark.
		yield return new WaitForSeconds (10);
		transform.GetChild (3).GetChild (0).gameObject.SetActive (false);
		defender = false;
    }

	IEnumerator effect_bean()
	{
		soundbase.current.items();
		transform.GetChild (3).GetChild (2).gameObject.SetActive (true);
		yield return new WaitForSeconds (2);
		transform.GetChild (3).GetChild (2).gameObject.SetActive (false);
	}

	IEnumerator effect_coins()
	{
		soundbase.current.earncoins ();
		Coins_effect.gameObject.SetActive (true);
		yield return new WaitForSeconds (1);
		soundbase.current.coins ();
		yield return new WaitForSeconds (1);
		Coins_effect.gameObject.SetActive (false);
	}

	IEnumerator effect_power()
	{
		soundbase.current.uppower();
		transform.GetChild (3).GetChild (1).gameObject.SetActive (true);
		yield return new WaitForSeconds (2);
		transform.GetChild (3).GetChild (1).gameObject.SetActive (false);
    }

    void subDamn(float sub)
    {
        cur_damn -= sub;
        // No lower limit on cur_damn here; PlayHit checks that the cost can be paid before calling
        // this.
        char_menu.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = cur_damn / bold_damn_max[game_controller.current.cur_skin].y;
    }

	/// <summary>
	/// Returns true once the character has died: cur_bold 5 hit for 8 becomes -3, which destroys it
	/// and calls Over.
	/// </summary>
	bool subBold (float sub)
	{
		cur_bold -= sub;
		char_menu.transform.GetChild (1).GetChild (0).GetChild (0).GetComponent<UnityEngine.UI.Image> ().fillAmount = cur_bold / bold_damn_max [game_controller.current.cur_skin].x;
		if (cur_bold > 0) {
			return false;
		} else {
			// Removes only the first child of target_skill before the character is destroyed.
			if (target_skill.childCount != 0) {
				Destroy (target_skill.GetChild (0).gameObject);
				Debug.Log ("chua hieu");
			}
            
            Destroy(cur_char);
            explosion();

            soundbase.current.chardie();
            game_controller.current.Over();

            return true;
		}
    }

    public void updatePower()
    {
        // This only works from the Playing state. setBold_damn then refills the bars to the new
        // skin's maximum.
        if (game_controller.current.GameStatus == GameState.Playing)
        {
            // PowerUP blocks PlayHit and still lets triggers apply damage and pickups.
            game_controller.current.GameStatus = GameState.PowerUP;
            cur_char.GetComponent<char_anim>().Power();
            StartCoroutine(effect_power());
            char_menu.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = game_controller.current.cur_skin.ToString();
            setBold_damn(game_controller.current.cur_skin);

        }
    }

	public void stopPlayer()
	{
		// Reset here because StopAllCoroutines would otherwise leave the shield flag set and the
		// effects shown with no coroutine left to clear them.
		defender = false;
		StopAllCoroutines ();
		// Children 0, 1 and 2 of child 3 are the shield, power and bean effects started by the
		// coroutines above.
		for (int i = 0; i < 3; i++) {
			transform.GetChild (3).GetChild (i).gameObject.SetActive (false);
		}
		Coins_effect.SetActive (false);
	}

	public void itembean()
	{
		// Costs 500 coins for a full refill; with fewer coins it opens popupBean and freezes the
		// game instead.
		if (game_controller.current.coins >= 500) {
			StartCoroutine (effect_bean ());
			cur_bold = bold_damn_max [game_controller.current.cur_skin].x;
			cur_damn = bold_damn_max [game_controller.current.cur_skin].y;
			char_menu.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = cur_bold / bold_damn_max[game_controller.current.cur_skin].x;
			char_menu.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = cur_damn / bold_damn_max[game_controller.current.cur_skin].y;
			game_controller.current.coins -= 500;
			soundbase.current.getcoins ();
		} else {
			popupBean.SetActive (true);
			pausegame ();
		}

	}

	public void pausegame()
	{
		// WaitForSeconds uses scaled time, so every running effect coroutine stays paused until
		// resumegame sets the scale back to 1.
		Time.timeScale = 0;
	}

	public void resumegame()
	{
		Time.timeScale = 1;
	}

    public void set_charanim(int Id)
    {
        if (cur_char == null)
        {
            cur_char = Instantiate(char_anim[Id]);
        } else
        {
            Destroy(cur_char);

            cur_char = Instantiate(char_anim[Id]);
        }
        // The new character sits under child 1 at zero local offset and unit scale.
        cur_char.transform.SetParent(transform.GetChild(1));

        cur_char.transform.localPosition = Vector3.zero;
        cur_char.transform.localScale = Vector3.one;
    }
}
