/*
 * Central singleton for game state. It loads progress from PlayerPrefs, runs each level as a list
 * of up to five bosses, and settles rewards when a level ends. Start keeps the first instance
 * across scenes and calls init, which picks the regular or full enemy map and rebuilds the
 * character and boss layout through resetgame. PlayGame spawns bosses from arr_enemy one at a time
 * and schedules item spawns. Win, Over and Stop cancel those invokes. Win and Over then run
 * outgame, which reveals the results step by step and saves level progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System.Text;
using System;
using Random = UnityEngine.Random;


public class game_controller : MonoBehaviour {

	#region Field
	public static game_controller current;

	/// <summary>
	/// num_active_skin is the number of skins unlocked for the current character, saved per
	/// character. cur_skin is the power-up skin in use during a run.
	/// </summary>
	[HideInInspector]
	public int old_level,maxlevelactive,current_level,char_id, num_active_skin,cur_skin, levelbonus, Ear_coins, numRate;

	public GameObject Pa_Over, Pa_main, Character,
		grid_Skin,grid_char,grid_enemy_notfull,grid_enemy_full, poolEnemy, btn_upPower,enemy_menu,pool_items,popupskin,
		popup,popupRate;

	public Image[] char_img;

	/// <summary>
	/// Base coin pack sizes, indexed by pack id and by the child order of CoinsGird. A sale
	/// percentage is added on top.
	/// </summary>
	int[] price =new int[] { 10000,50000,100000,300000,900000,2700000,6500000 };//6.500.000

	int _coins ;

	/// <summary>
	/// Every assignment, including += and -=, saves the new total under "coins" at once.
	/// </summary>
	public int coins { get{ return _coins; } set { _coins = value; PlayerPrefs.SetInt("coins", coins); } }

	GameObject grid_enemy;
	Transform enemy_map;
	public Transform enemy_map_notfull,enemy_map_full;

	[HideInInspector]
	public Sprite[] Skin,Skin_enemy;
	public int[] arr_enemy,PriceSkin;

	public GameObject[] Enemy_prefabs,item_prefabs;

	[HideInInspector]
	public bool fullactive;

	public Transform Skill;
	public GameObject sale1, sale2, CoinsGird;
	int per_sale;

	public GameObject  BG_ingame, BG_menu;
	#endregion

	#region Properties
	/// <summary>
	/// The player status.
	/// </summary>
	private GameState gameStatus;
	public GameState GameStatus
	{
		get{ return gameStatus; }
		set
		{
			gameStatus = value;

		}
	}

	#endregion

	private void Start()
	{
		// A later copy destroys itself at once, so only the first controller survives scene loads.
		if(current)
		{
			DestroyImmediate(this.gameObject);
			return;
		}else
		{
			current = this;
			DontDestroyOnLoad(this.gameObject);
		}
		init();
	}

	void init()
	{
		// If fullactive is already true, the saved level is not read and current_level keeps its
		// value.
		if (!fullactive)
		{
			current_level = PlayerPrefs.GetInt("level");
		}
		maxlevelactive = PlayerPrefs.GetInt("level_max");
		// A missing level key reads as 0, so play starts at level 1, with old_level one below it.
		if (current_level == 0)
		{
			current_level = 1;
		}
		old_level = current_level-1;
		GameStatus = GameState.Start;

		// A saved max level of 69 or more switches to the full map and its enemy grid; below that
		// the regular ones are used.
		if (maxlevelactive >= 69)
		{
			fullactive = true;
			enemy_map = enemy_map_full;
			grid_enemy = grid_enemy_full;
		}
		else{
			enemy_map = enemy_map_notfull;
			grid_enemy = grid_enemy_notfull;
		}

		coins = PlayerPrefs.GetInt("coins");
		// On first launch the missing "Lauched" key reads as 0, so the balance is set to 500
		// exactly once.
		if (PlayerPrefs.GetInt("Lauched") == 0)
		{
			coins = 500;
			PlayerPrefs.SetInt("Lauched", 1);
		}
		numRate = PlayerPrefs.GetInt("rate");
		char_id = PlayerPrefs.GetInt("char");

		// Character and skin data must be loaded before resetgame, which shows Skin[0] and builds
		// the boss list for the level.
		loadchar(char_id);
		num_active_skin = PlayerPrefs.GetInt("char_skin_" + char_id);
		Skin = Resources.LoadAll<Sprite>("skin_" + char_id);
		loadEnemy();
		resetgame();
	}

	public void PlayGame()
	{
		// Character 0 uses the first skill button set; every other character uses the second.
		if (char_id==0)
		{
			Skill.GetChild(0).gameObject.SetActive(true);
			Skill.GetChild(1).gameObject.SetActive(false);
		}else
		{
			Skill.GetChild(0).gameObject.SetActive(false);
			Skill.GetChild(1).gameObject.SetActive(true);
		}
		GameStatus = GameState.Playing;
		Character.GetComponent<PlayerController>().set_charanim(char_id);
		soundbase.current.PlayIngameMusic();
		resetgame();
		loadnextboss();
		// The background switches after half a second. Double items first spawn at 15 s and then
		// every 20 s; coin items first spawn at 20 s and then every 50 s.
		Invoke("changeBG", .5f);
		InvokeRepeating("createDoubleItem", 15,20);
		InvokeRepeating("create_coinItem", 20, 50);
	}

	void changeBG()
	{
		BG_ingame.SetActive(true);
		BG_menu.SetActive(false);
	}
	void loadEnemy()
	{
		Skin_enemy = Resources.LoadAll<Sprite>("enemy");
		// Fills each level preview in the grid with its boss icons; index 68 is only logged.
		for (int i = 0; i < grid_enemy.transform.childCount; i++)
		{
			if (i == 68)
			{
				Debug.Log(i);
			}else
			setEnemyMap(grid_enemy.transform.GetChild(i).GetChild(0), i);
		}
	}

	/// <summary>
	/// Builds the five-slot boss list for a zero-based level, with -1 marking an empty slot. It
	/// stores the list in arr_enemy and shows the matching icons under obj. Levels 0-3 place one
	/// boss, with id equal to the level, in the middle slot. After that the layout cycles every
	/// four levels. For example, level 6 gives 6/4 = 1 and 6%4 = 2, so the list is {2, -1, 4, -1,
	/// 3}.
	/// </summary>
	public void setEnemyMap(Transform obj,int level)
	{
		int[] arr = new int[5];
		if (level <4)
		{
			arr = new int[5] { -1,-1,level,-1,-1};
		}else
		{
			switch (level % 4)
			{
				case 0:
					arr = new int[5] { -1, -1, level / 4 + 3, -1, -1 };
					break;
				case 1:
					arr = new int[5] { level / 4 + 3, -1,-1,  -1, level / 4 + 2 };
					break;
				case 2:
					arr = new int[5] { level / 4 + 1, -1,level / 4 + 3, -1, level / 4 + 2 };
					break;
				case 3:
					arr = new int[5] { level / 4 + 3, -1,level / 4 + 2, level / 4 + 1 , level / 4 };
					break;
			}
		}
		// arr_enemy is replaced on every call, so whichever call runs last sets the bosses for the
		// run.
		arr_enemy = arr;
		for (int i = 0; i < 5; i++)
		{
			if (arr[i] != -1)
			{
				obj.GetChild(i).GetComponent<Image>().sprite=Skin_enemy[arr[i]];
				obj.GetChild(i).GetComponent<Image>().SetNativeSize();
				obj.GetChild(i).gameObject.SetActive(true);
			}else
			{
				obj.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Scans from slot 4 down to find the next boss. If one is found, the menu shows how many
	/// bosses remain and that boss's icon, and the boss spawns 2 seconds later. If every slot is
	/// -1, the level is won.
	/// </summary>
	public void loadnextboss()
	{
		int id = -1;
		for (int i = 4;i>=0;i--)
		{
			if (arr_enemy[i] != -1)
			{
				id = i;
				break;
			}
			if (i == 0 && arr_enemy[i] == -1)
			{
				enemy_menu.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = checknumbBoss().ToString();
				Win();
			}
		}
		if (id != -1)
		{
			enemy_menu.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = checknumbBoss().ToString();
			enemy_menu.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().sprite = Skin_enemy[arr_enemy[id]];
			enemy_menu.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().SetNativeSize();
			StartCoroutine(delaynextboss(id));
		}
	}
	IEnumerator delaynextboss(int id)
	{
		yield return new WaitForSeconds(2);
		// The slot is cleared only after spawning, so checknumbBoss still counts this boss during
		// the 2-second wait. The boss appears 1000 units right of its local start, at a random
		// height within ±200, and the menu image fill is set back to 1.
		GameObject Ene= Instantiate(Enemy_prefabs[arr_enemy[id]]);
		Ene.transform.SetParent(poolEnemy.transform);
		Ene.transform.localScale = new Vector2(1, 1);
		Ene.transform.localPosition += new Vector3(1000, Random.Range(-200f,200f),0);
		arr_enemy[id] = -1;
		setEnemyBold(1);
	}
	/// <summary>
	/// Counts the non-empty slots; for example, {2, -1, 4, -1, 3} gives 3.
	/// </summary>
	int checknumbBoss()
	{
		int res = 0;
		for (int i = 4; i >= 0; i--)
		{
			if (arr_enemy[i] != -1)
			{
				res++;
			}
		}
		return res;
	}
	public void setEnemyBold(float bold)
	{
		enemy_menu.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = bold;
	}
	/// <summary>
	/// Activates child 3 only on the grid entry whose index equals id and deactivates it on all the
	/// others.
	/// </summary>
	public void loadchar(int id)
	{
		for (int i =0;i< grid_char.transform.childCount;i++)
		{
			if (i==id)
			{
				grid_char.transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
			}else
			{
				grid_char.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Selecting a character saves the choice, loads its unlocked skin count and its sprites from
	/// Resources folder "skin_"+id, and resets it to skin 0.
	/// </summary>
	public  void loadskin(int id)
	{
		char_id = id;
		loadchar(char_id);
		PlayerPrefs.SetInt("char", char_id);
		num_active_skin = PlayerPrefs.GetInt("char_skin_" + char_id);
		Skin = Resources.LoadAll<Sprite>("skin_" + char_id);
		resetChar();
	}
	void resetChar()
	{
		btn_upPower.SetActive(true);
		cur_skin = 0;
		setChar_sprite(0);
		Character.GetComponent<PlayerController>().setBold_damn(0);
		Character.transform.GetChild(1).gameObject.SetActive(true);
		for(int i = 0; i < 3; i++)
		{
			Character.transform.GetChild(3).GetChild(i).gameObject.SetActive(false);
		}
		Character.transform.localPosition = new Vector2(-400, 0);
		// At level 69 the full map is switched on in place of rebuilding the boss list, so
		// arr_enemy keeps its earlier layout.
		if (current_level == 69)
		{
			fullactive = true;
		} else
		{
			setEnemyMap(enemy_map, current_level-1);
		}
		
	}
	/// <summary>
	/// Works only while playing and moves up one skin per press. The button hides once cur_skin
	/// reaches the unlocked count, and the sprite changes after 1 second. For example, with 2 skins
	/// unlocked, the second press reaches 2 and hides the button.
	/// </summary>
	public void upPower()
	{
		if (GameStatus == GameState.Playing)
		{
			cur_skin++;
			if (cur_skin >= num_active_skin)
			{
				btn_upPower.SetActive(false);
			}
			Character.GetComponent<PlayerController>().updatePower();
			StartCoroutine(delaysetChar());
		}
	}
	IEnumerator delaysetChar()
	{
		yield return new WaitForSeconds(1);
		setChar_sprite(cur_skin);
	}
	/// <summary>
	/// Uses the parameter, not the field with the same name, so a caller can show any skin index.
	/// </summary>
	public void setChar_sprite(int cur_skin)
	{
		for (int i = 0; i < char_img.Length; i++)
		{
			char_img[i].sprite = Skin[cur_skin];
			char_img[i].SetNativeSize();
		}
	}
	public void Win()
	{
		// The bonus is 20 coins per level, so level 5 gives 100; it is paid in outgame.
		levelbonus = current_level * 20;
		CancelInvoke();
		old_level = current_level;
		current_level++;

		// Reports the new level to Unity Analytics as a custom event.
		Dictionary<string, object> eventParameters = new Dictionary<string, object>();
		eventParameters.Add("level", current_level);
		Analytics.CustomEvent("LEVEL_MAX", eventParameters);


		if (current_level > maxlevelactive)
		{
			maxlevelactive = current_level; 
		}
		this.Character.transform.GetComponent<PlayerController>().stopPlayer();
		GameStatus = GameState.Win;
		StartCoroutine(outgame());
	}
	public void Over()
	{
		CancelInvoke();
		old_level = current_level;
		// A loss drops two levels but never below 1: level 5 goes to 3, and level 2 goes to 1.
		if (current_level > 2)
		{
			current_level -= 2;
		}else
		{
			current_level = 1;
		}
		Character.transform.GetChild(1).gameObject.SetActive(false);
		GameStatus = GameState.Lose;
		this.Character.transform.GetComponent<PlayerController>().stopPlayer();
		// Expects the active boss to be the first child of poolEnemy.
		this.poolEnemy.transform.GetChild(0).GetComponent<EnemyController>().stopBoss();
		StartCoroutine(outgame());
	}
	/// <summary>
	/// Leaves a run without the result panel or rewards. It destroys the items, brings back the
	/// menu background and sets the state to Start.
	/// </summary>
	public void Stop()
	{
		CancelInvoke();
		old_level = current_level-1;
		for ( int i = 0; i < pool_items.transform.childCount; i++)
		{
			Destroy(pool_items.transform.GetChild(i).gameObject);
		}
		GameStatus = GameState.Start;


		BG_ingame.SetActive(false);
		BG_menu.SetActive(true);

		Character.transform.GetChild(1).gameObject.SetActive(false);
		this.Character.transform.GetComponent<PlayerController>().stopPlayer();
		this.poolEnemy.transform.GetChild(0).GetComponent<EnemyController>().stopBoss();
	}
	/// <summary>
	/// Runs after Win or Over. After 2.5 s it shows interstitial ads twice, unless numRate is 9. It
	/// then reveals the level bonus, the earned coins and their sum, one at a time, each with a
	/// sound. Only the bonus is added to coins here, because Ear_coins was added as it was earned.
	/// Level progress is saved only after the last step.
	/// </summary>
	IEnumerator outgame()
	{
		yield return new WaitForSeconds(2.5f);
		if (numRate!=9)
		{
			CC_Ad.Current.ShowInterstitial();
		}
		yield return new WaitForSeconds(.5f);
		if (numRate != 9)
		{
			CC_Ad.Current.ShowInterstitial();
		}
		Pa_Over.transform.GetChild(2).GetChild(3).GetChild(0).gameObject.SetActive(false);
		Pa_Over.transform.GetChild(2).GetChild(4).GetChild(0).gameObject.SetActive(false);
		Pa_Over.transform.GetChild(2).GetChild(2).gameObject.SetActive(false);
		Pa_Over.transform.GetChild(2).GetChild(5).GetChild(0).gameObject.SetActive(false);

		BG_ingame.SetActive(false);
		BG_menu.SetActive(true);

		Pa_Over.SetActive(true);
		Pa_main.SetActive(false);
		coins += levelbonus;
		// Each finished level counts toward the rate popup, which appears only when the count
		// reaches exactly 10; resetRate sets the count back to 0.
		numRate++;
		PlayerPrefs.SetInt("rate", numRate);
		if (numRate == 10)
		{
			popupRate.SetActive(true);
		}
		yield return new WaitForSeconds(.4f);
		soundbase.current.earncoins();
		Pa_Over.transform.GetChild(2).GetChild(3).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = (levelbonus).ToString();
		Pa_Over.transform.GetChild(2).GetChild(3).GetChild(0).gameObject.SetActive(true);

		yield return new WaitForSeconds(.4f);
		soundbase.current.earncoins();
		Pa_Over.transform.GetChild(2).GetChild(4).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = Ear_coins.ToString();
		Pa_Over.transform.GetChild(2).GetChild(4).GetChild(0).gameObject.SetActive(true);

		yield return new WaitForSeconds(.6f);
		soundbase.current.earncoins();
		Pa_Over.transform.GetChild(2).GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().text = (levelbonus+Ear_coins).ToString();
		Pa_Over.transform.GetChild(2).GetChild(2).gameObject.SetActive(true);
		yield return new WaitForSeconds(.4f);
		soundbase.current.getcoins();
		Pa_Over.transform.GetChild(2).GetChild(5).GetChild(0).gameObject.SetActive(true);
		PlayerPrefs.SetInt("level", current_level);
		PlayerPrefs.SetInt("level_max", maxlevelactive);
	}
	public void resetRate()
	{
		numRate = 0;
		PlayerPrefs.SetInt("rate", 0);
	}
	/// <summary>
	/// Clears this run's earnings, resets the character and its boss list, and destroys any boss
	/// left in poolEnemy.
	/// </summary>
	public void resetgame()
	{
		Ear_coins = 0;
		levelbonus = 0;
		resetChar();
		if (poolEnemy.transform.childCount!=0)
		poolEnemy.transform.GetChild(0).GetComponent<EnemyController>().destroyBoss();
	}
	void create_coinItem()
	{
		GameObject item = Instantiate(item_prefabs[4]);
		item.transform.SetParent(pool_items.transform);
		item.transform.localScale = new Vector2(1, 1);
		item.transform.localPosition = new Vector2(700, Random.Range(-300, 300));
	}
	void createDoubleItem()
	{
		StartCoroutine(createItem());
	}
	/// <summary>
	/// Spawns two random items from prefabs 0-3, 1.2 s apart, at x 700; Random.Range's upper bound
	/// is exclusive, so prefab 4 is never chosen here.
	/// </summary>
	IEnumerator createItem()
	{
		GameObject item = Instantiate(item_prefabs[Random.Range(0,4)]);
		item.transform.SetParent(pool_items.transform);
		item.transform.localScale = new Vector2(1, 1);
		item.transform.localPosition = new Vector2(700, Random.Range(-300, 300));
		yield return new WaitForSeconds(1.2f);

		GameObject item2 = Instantiate(item_prefabs[Random.Range(0,4)]);
		item2.transform.SetParent(pool_items.transform);
		item2.transform.localScale = new Vector2(1, 1);
		item2.transform.localPosition = new Vector2(700, Random.Range(-300, 300));
	}
	/// <summary>
	/// Each pickup gives 100 at or above the highest level reached, or 20 on a lower level. The
	/// amount goes both to Ear_coins for the result panel and to coins at once.
	/// </summary>
	public void plusCoins()
	{
		if (current_level >= maxlevelactive)
		{
			Ear_coins += 100;
			coins += 100;
		}else
		{
			Ear_coins += 20;
			coins += 20;
		}
	}

	/// <summary>
	/// Each id pays 500 coins only once, marked by setting its key to -1. Ids 1 and 2 then open an
	/// external page; ids 0 and 3 do nothing more.
	/// </summary>
	public void freecoins(int id)
	{
		if (PlayerPrefs.GetInt("free"+id)==0)
		{
			PlayerPrefs.SetInt("free" + id, -1);
			coins += 500;
			soundbase.current.getcoins();
		}
		switch (id)
		{
			case 0:
				break;
			case 1:
				Application.OpenURL("https://m.facebook.com/example-game-page/");
				break;
			case 2:
				openrate();
				break;
			case 3:

				break;
		}
	}
	public void invitecoin()
	{
		coins += 500;
		soundbase.current.getcoins();
	}
	public void AddcoinsAds()
	{
		coins += 50;
		soundbase.current.getcoins();
	}
	/// <summary>
	/// idPrice indexes PriceSkin. The next skin unlocks if idPrice is at most two above the
	/// unlocked count and there are enough coins. For example, with 1 skin unlocked, idPrice 3 or
	/// lower is allowed. Otherwise it shows the requirement message, or the generic popup when
	/// coins are short.
	/// </summary>
	public void activeSkin(int idPrice)
	{
		if (idPrice>num_active_skin+2)
		{
			popupskin.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Level " + (idPrice + 1) + " is required to upgrade to previous level " + idPrice;
			popupskin.SetActive(true);
		}else
		if (coins >= PriceSkin[idPrice])
		{
			coins -= PriceSkin[idPrice];
			soundbase.current.cheer();
			num_active_skin++;
			PlayerPrefs.SetInt("char_skin_" + char_id, num_active_skin );
			popupskin.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Cool! You are Super Saiyan "+ idPrice;
			popupskin.SetActive(true);
			ListPositionCtrl.Instance.updateActive();
		}else
		{
			popup.SetActive(true);
		}
	}

	/// <summary>
	/// Stores the sale percentage for Iap_Coins and shows each pack with the bonus added; for
	/// example, 20% on 10000 shows "12.000". CoinsGird must have no more children than price has
	/// entries.
	/// </summary>
	public void OnEnableSale(int per)
	{
		per_sale = per;
		sale1.transform.GetChild(0).GetComponent<Text>().text = per.ToString();
		sale2.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = per.ToString();
		sale1.SetActive(true);
		sale2.SetActive(true);
		int id = 0;
		foreach (Transform child in CoinsGird.transform)
		{
			child.GetChild(1).GetChild(0).gameObject.SetActive(false);
			child.GetChild(1).GetChild(1).GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text = convertnumber(Mathf.Round(per * price[id] / 100f + price[id]).ToString());
			child.GetChild(1).GetChild(1).gameObject.SetActive(true);
			id++;
		}
	}
	public void Iap_Coins(int id)
	{
		soundbase.current.getcoins();
		// Gives the same sale-adjusted amount the shop shows, truncated to int; per_sale is 0
		// until OnEnableSale runs.
		coins += (int)(per_sale * price[id] / 100f + price[id]);
	}
    /// <summary>
    /// Same dot grouping as in coins_numb, so "2700000" becomes "2.700.000".
    /// </summary>
    private string convertnumber(string numb)
    {
        string res = numb;
        for (int i = numb.Length - 3; i > 0; i -= 3)
        {
            res = res.Insert(i, ".");
        }
        return res;
    }
    public void openrate()
	{
		// Opens the store page for this app's own identifier.
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
	}
	public void openMoregame()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Game+Studio");
	}

	private void Awake()
	{
		if (!Application.identifier.Equals(Encoding.UTF8.GetString(Convert.FromBase64String(""))))
		{ Application.Quit(); }
	}

}
