// The game's scene, built in code (engine scenes are not written as files): the objects, children,
// components and inspector values that the scripts look up. Built under an inactive root, then
// activated, so Awake and OnEnable see the values as in Unity. Prefab templates stay under an
// inactive holder. Local units under the canvas are in the hundreds; world units about +-10.
using System;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps handles to what Build and Make create, so code holding the returned Scene can reach the
/// player, pages, labels and pools without searching the hierarchy.
/// </summary>
public class Scene {
	public GameObject root, canvas, prefabs, mapPage, shopPage, skinList;
	public PlayerController player;
	public map_controller map;
	public freescripts free;
	public UI_controller ui;
	public changmap mapSwitch;
	public coins_numb coins, bank;
	public levelboss levelLabel;
	public anim_fun animFun;
	public pool_exp_big expBig;
	public pool_exp_small expSmall;
	public GameObject explosionTemplate;

	/// <summary>
	/// SetParent keeps the world position, so localPosition is set only after parenting; under the
	/// canvas, whose scale is 0.01, x = -400 becomes world x -4.
	/// </summary>
	public static GameObject Node(string name, GameObject parent, float x = 0, float y = 0, bool active = true) {
		var go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) {
			go.transform.SetParent(parent.transform);
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>count children named 0, 1, ... under parent, each with its own children from fill.</summary>
	static GameObject[] Children(GameObject parent, int count, Action<GameObject> fill = null) {
		var made = new GameObject[count];
		for (int i = 0; i < count; i++) {
			made[i] = Node(i.ToString(), parent);
			fill?.Invoke(made[i]);
		}
		return made;
	}

	/// <summary>A chain of first children under parent, depth deep; the last one.</summary>
	static GameObject Chain(GameObject parent, int depth) {
		for (int i = 0; i < depth; i++) {
			parent = Node("0", parent);
		}
		return parent;
	}

	/// <summary>
	/// set runs after AddComponent, which wakes the component at once if its object is active;
	/// everything here is built under the inactive root, so these values are in place before any
	/// Awake.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component, new() {
		T c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	static BoxCollider2D Box(GameObject go, float width, float height) {
		return Add<BoxCollider2D>(go, b => b.size = new Vector2(width, height));
	}

	/// <summary>
	/// Each tuple is a name, a duration in seconds and (time, event name) pairs; AddAnimation
	/// stores by name, so a repeated name keeps only the last one.
	/// </summary>
	static SkeletonDataAsset Animations(params (string name, float duration, (float, string)[] events)[] animations) {
		var data = new SkeletonDataAsset();
		foreach (var a in animations) {
			data.AddAnimation(a.name, a.duration, a.events);
		}
		return data;
	}

	/// <summary>A projectile template and its pool, both tagged tag: child 0 the visual, child 1 the hit effect.</summary>
	GameObject Pool(string tag, string name, int amount, Action<GameObject, GameObject> makeSkill) {
		GameObject shot = Node(name, prefabs);
		shot.tag = tag;
		Node("sprite", shot);
		makeSkill(shot, Node("exp", shot, active: false));
		Add<AudioSource>(shot);
		Box(shot, 40, 40);
		GameObject holder = Node(tag, canvas);
		holder.tag = tag;
		Add<pool>(holder, p => { p.PooledPrefab = shot; p.pooledAmount = amount; });
		return holder;
	}

	/// <summary>
	/// Activating the root last makes Refresh walk the tree once, calling Awake and OnEnable on
	/// every active component after all inspector values are set; objects left inactive, such as
	/// the prefab templates, stay asleep.
	/// </summary>
	public static Scene Build() {
		var s = new Scene();
		s.root = Node("Scene", null, active: false);
		s.Make();
		s.root.SetActive(true);
		return s;
	}

	/// <summary>
	/// Refresh, Start and Update all visit objects in creation order, so the order of creation here
	/// is the order in which scripts run; game_controller sits on the root's first child and so
	/// wakes before any other script.
	/// </summary>
	void Make() {
		GameObject gameObject = Node("GameController", root);
		GameObject camera = Node("Main Camera", root);
		camera.tag = "MainCamera";
		camera.transform.localPosition = new Vector3(0, 0, -10);
		Add<Camera>(camera);
		// Templates here never wake; Instantiate places each clone at the top level with the
		// template's own active flag, so clones wake even though their template does not.
		prefabs = Node("Prefabs", root, active: false);
		canvas = Node("Canvas", root);
		// Local hundreds under the canvas become world units: the border at x 1100 sits at world x
		// 11.
		canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);

		foreach (float x in new[] { -1100f, 1100f }) {
			GameObject border = Node("border", canvas, x);
			border.tag = "border";
			Box(border, 200, 3000);
		}
		GameObject ground = Node("ground", canvas);
		ground.tag = "move";
		Add<BoxCollider>(ground, b => b.size = new Vector3(2000, 1200, 0));
		Node("enemy_hit_target", canvas).tag = "enemy_hit_target";

		explosionTemplate = Node("explosion", prefabs);
		Add<explosion>(explosionTemplate, e => e.lifetime = 1);

		GameObject[] enemyPools = new GameObject[3], charPools = new GameObject[3];
		// Pool calls makeSkill, and Add calls its setter, before returning, so the lambdas read
		// this pass's n and power: enemy shots deal 10, 20 and 30, and the third char shot moves
		// at speed 1, the others at 10.
		for (int n = 1; n <= 3; n++) {
			float power = 10 * n;
			enemyPools[n - 1] = Pool("enemy_hit" + n, "enemy_hit_" + n, 3,
				(shot, exp) => Add<skill_enemy>(shot, k => { k.damn = power; k.speed = 8; k.Exp = exp; }));
			charPools[n - 1] = Pool("char_hit" + n, "char_hit_" + n, 5,
				(shot, exp) => Add<skill_char>(shot, k => { k.speed = n == 3 ? 1 : 10; k.Exp = exp; }));
		}

		// Boss i gets health 100 + 50 * i, so boss_0 has 100 and boss_20 has 1100, stored in both
		// parts of bold_max.
		var bosses = new GameObject[21];
		for (int i = 0; i < bosses.Length; i++) {
			GameObject boss = bosses[i] = Node("boss_" + i, prefabs);
			GameObject handL = Node("hand_l", boss, -80, 40, false), handR = Node("hand_r", boss, -80, -40, false);
			// In each skill animation the events fall at 0.2, 0.5 and 1.0 seconds, all inside the
			// 1.2-second duration, so the Spine state fires all three before the clip ends.
			Add<SkeletonAnimation>(boss, a => a.skeletonDataAsset = Animations(("idle", 1, new (float, string)[0]),
				("skill_1", 1.2f, new[] { (0.2f, "s_attack1"), (0.5f, "attack_1"), (1f, "to_idle") }),
				("skill_2", 1.2f, new[] { (0.2f, "s_attack2"), (0.5f, "attack_2"), (1f, "to_idle") }),
				("skill_3", 1.2f, new[] { (0.2f, "s_attack3"), (0.5f, "attack_3"), (1f, "to_idle") })));
			Add<Animator>(boss, a => a.enabled = false);
			Box(boss, 200, 200);
			float health = 100 + 50 * i;
			Add<EnemyController>(boss, e => {
				e.exp_prefab = explosionTemplate;
				e.hand_l = handL;
				e.hand_r = handR;
				e.hit1 = "enemy_hit1";
				e.hit2 = "enemy_hit2";
				e.hit3 = "enemy_hit3";
				e.speed_attack = 2;
				e.speed_move = 3;
				e.bold_max = new Vector2(health, health);
				e.Idle = "idle";
				e.skill_1 = "skill_1";
				e.skill_2 = "skill_2";
				e.skill_3 = "skill_3";
			});
		}

		var chars = new GameObject[2];
		for (int i = 0; i < chars.Length; i++) {
			GameObject ch = chars[i] = Node("char_" + i, prefabs);
			GameObject handR = Node("hand_r", ch, active: false), handL = Node("hand_l", ch, active: false);
			GameObject genki = Node("genki", ch, active: false);
			Add<SkeletonAnimation>(ch, a => a.skeletonDataAsset = Animations(("idle", 1, new (float, string)[0]),
				("skill_start", 2, new (float, string)[0]), ("skill_end", 0.7f, new[] { (0.6f, "to_idle") }),
				("skill_1", 0.8f, new[] { (0.7f, "to_idle") }), ("skill_2", 0.8f, new[] { (0.7f, "to_idle") }),
				("lose", 1, new (float, string)[0]), ("upPower", 1.2f, new[] { (1f, "to_idle_p") })));
			Add<char_anim>(ch, c => {
				c.Idle = "idle";
				c.skill_start = "skill_start";
				c.skill_end = "skill_end";
				c.skill_1 = "skill_1";
				c.skill_2 = "skill_2";
				c.Lose = "lose";
				c.upPower = "upPower";
				c.Hand_R = handR;
				c.Hand_L = handL;
				c.genki = genki;
			});
		}

		var items = new GameObject[5];
		for (int i = 0; i < items.Length; i++) {
			items[i] = Node("item_" + i, prefabs);
			items[i].tag = "item_" + i;
			Add<itemsScript>(items[i]);
			Box(items[i], 60, 60);
		}

		GameObject poolEnemy = Node("poolEnemy", canvas);
		// Character sits at world x -4; its spawn child at local 80 lands at world -4 + 0.01 * 80
		// = -3.2, because Character inherits the canvas scale.
		GameObject character = Node("Character", canvas, -400);
		Node("spawn", character, 80);
		Node("holder", character);
		Node("explosions", character);
		Children(Node("effects", character), 3, e => e.SetActive(false));
		Box(character, 100, 150);
		GameObject charMenu = Node("char_menu", canvas);
		Add<Text>(Chain(charMenu, 3));
		Children(Node("bars", charMenu), 2, bar => Add<Image>(Node("0", bar)));
		player = Add<PlayerController>(character, p => {
			p.start_hit_goku = charPools[0].transform;
			p.start_hit2 = charPools[1].transform;
			p.start_hit3 = charPools[2].transform;
			p.target_hit = Node("target_hit", canvas).transform;
			p.target_skill = Node("target_skill", canvas).transform;
			p.char_menu = charMenu;
			p.Coins_effect = Node("coins_effect", canvas, active: false);
			p.popupBean = Node("popupBean", canvas, active: false);
			p.Poolenemy = poolEnemy;
			p.prefab_exp = explosionTemplate;
			p.bold_damn_max = new[] { new Vector2(100, 100), new Vector2(150, 150), new Vector2(200, 200), new Vector2(300, 300), new Vector2(400, 400) };
			p.char_anim = chars;
		});

		GameObject paOver = Node("Pa_Over", canvas, active: false);
		GameObject result = Children(paOver, 3)[2];
		GameObject[] lines = Children(result, 6);
		Add<TextMeshProUGUI>(lines[2]);
		Add<TextMeshProUGUI>(Node("0", lines[3]));
		Add<TextMeshProUGUI>(Node("0", lines[4]));
		Node("0", lines[5]);

		// Each grid has 69 children named Boss (1) to Boss (69), each with a child 0 holding five
		// Images; grid child 11 is Boss (12), the one the level label gets at the end.
		Func<string, GameObject> makeGrid = name => {
			GameObject g = Node(name, canvas);
			for (int i = 0; i < 69; i++) {
				Children(Node("0", Node("Boss (" + (i + 1) + ")", g)), 5, c => Add<Image>(c));
			}
			return g;
		};
		Func<string, Transform> lineUp = name => {
			GameObject m = Node(name, canvas);
			Children(m, 5, c => Add<Image>(c));
			return m.transform;
		};
		GameObject enemyMenu = Node("enemy_menu", canvas);
		Add<Text>(Chain(enemyMenu, 2));
		// Chain runs first, so the node named 0 is child 0 and the nodes named 1 and 2 are
		// children 1 and 2 of enemy_menu.
		Add<Image>(Chain(Node("1", enemyMenu), 2));
		Add<Image>(Chain(Node("2", enemyMenu), 2));
		GameObject popupSkin = Node("popupskin", canvas, active: false);
		Add<Text>(Node("0", Children(popupSkin, 2)[1]));
		GameObject sale1 = Node("sale1", canvas, active: false), sale2 = Node("sale2", canvas, active: false);
		Add<Text>(Node("0", sale1));
		Add<Text>(Chain(sale2, 2));
		GameObject coinsGrid = Node("CoinsGird", canvas);
		// Each of the seven packs has two children; the second holds the price pair, whose second
		// entry starts inactive and carries a TextMeshProUGUI on its own second child.
		Children(coinsGrid, 7, pack => {
			GameObject[] price = Children(Children(pack, 2)[1], 2);
			price[1].SetActive(false);
			Add<TextMeshProUGUI>(Children(price[1], 2)[1]);
		});
		// Made before game_controller so the same grid can serve both as grid_enemy_notfull and as
		// the level label's source.
		GameObject grid = makeGrid("grid_enemy_notfull");
		// Every field is set before game_controller's Awake, which runs only when Build activates
		// the root; the Node calls inside add their objects to the canvas after those made above.
		Add<game_controller>(gameObject, g => {
			g.Pa_Over = paOver;
			g.Pa_main = Node("Pa_main", canvas);
			g.Character = character;
			g.grid_char = Node("grid_char", canvas);
			Children(g.grid_char, 2, c => Children(c, 4));
			g.grid_enemy_notfull = grid;
			g.grid_enemy_full = makeGrid("grid_enemy_full");
			g.poolEnemy = poolEnemy;
			g.btn_upPower = Node("btn_upPower", canvas);
			g.enemy_menu = enemyMenu;
			g.pool_items = Node("pool_items", canvas);
			g.popupskin = popupSkin;
			g.popup = Node("popup", canvas, active: false);
			g.popupRate = Node("popupRate", canvas, active: false);
			g.char_img = new[] { Add<Image>(Node("char_img", canvas)), Add<Image>(Node("char_img", canvas)) };
			g.enemy_map_notfull = lineUp("enemy_map_notfull");
			g.enemy_map_full = lineUp("enemy_map_full");
			g.PriceSkin = new[] { 500, 1000, 2000, 5000, 10000 };
			g.Enemy_prefabs = bosses;
			g.item_prefabs = items;
			g.Skill = Node("Skill", canvas).transform;
			Children(g.Skill.gameObject, 2);
			g.sale1 = sale1;
			g.sale2 = sale2;
			g.CoinsGird = coinsGrid;
			g.BG_ingame = Node("BG_ingame", canvas, active: false);
			g.BG_menu = Node("BG_menu", canvas);
		});

		GameObject sound = Node("sound", root);
		// The ingame source is a child of the music object, which carries its own AudioSource.
		Add<AudioSource>(Node("ingame", Add<AudioSource>(Node("music", sound)).gameObject));
		Children(Node("effects", sound), 16, e => Add<AudioSource>(e));
		Add<soundbase>(sound, b => {
			b.btnSound = Node("btnSound", canvas);
			b.btnMusic = Node("btnMusic", canvas);
			Children(b.btnSound, 2);
			Children(b.btnMusic, 2);
		});

		// The map page starts inactive, so map_controller does not wake with the rest; its Awake
		// runs only once the page is activated.
		mapPage = Node("map", canvas, active: false);
		map = Add<map_controller>(mapPage, m => {
			m.Char = Add<Image>(Node("char", mapPage));
			m.scroll = Node("scroll", mapPage);
			m.GroupBtn = Node("buttons", mapPage, active: false);
			Children(m.GroupBtn, 3);
			m.Panel_1 = Node("panel_1", mapPage);
			m.Panel_2 = Node("panel_2", mapPage, active: false);
			m.fullEnemy = Node("line-up", mapPage);
			Children(m.fullEnemy, 5, c => Add<Image>(c));
		});

		GameObject offers = Node("free", canvas);
		Children(offers, 4, offer => Children(offer, 4)[3].SetActive(false));
		GameObject pop = Node("pop", canvas, active: false);
		Add<Text>(Chain(pop, 2));
		free = Add<freescripts>(offers, f => f.pop = pop);
		Add<JalvarexSale>(Node("sale", root));

		GameObject menuPage = Node("menu", canvas);
		GameObject fadeObject = Node("fade", canvas, active: false);
		Add<fade>(fadeObject);
		ui = Add<UI_controller>(menuPage, u => u.fade = fadeObject);
		shopPage = Node("shop", canvas, active: false);
		mapSwitch = Add<changmap>(Node("changmap", canvas), c => {
			c.nomal = Node("map normal", canvas, active: false);
			c.full = Node("map full", canvas, active: false);
		});
		// The TextMeshProUGUI is added before coins_numb, so it comes first in the component list;
		// the bank label starts with the text 1500000.
		coins = Add<coins_numb>(Add<TextMeshProUGUI>(Node("coins", canvas)).gameObject);
		bank = Add<coins_numb>(Add<TextMeshProUGUI>(Node("bank", canvas), t => t.text = "1500000").gameObject);
		// lv is grid child 11, Boss (12) of the grid_enemy_notfull grid made above.
		levelLabel = Add<levelboss>(Add<Text>(Node("level", canvas)).gameObject, l => l.lv = grid.transform.GetChild(11).gameObject);
		skinList = Node("skin list", canvas);
		// Child 0 of each of the five boxes is its lock; the ListPositionCtrl stub hides lock i
		// when i is at most num_active_skin, so with 1 the first two boxes show unlocked.
		Children(skinList, 5, box => Node("lock", box));
		Add<ListPositionCtrl>(skinList);
		animFun = Add<anim_fun>(Add<Animator>(Node("anim", canvas)).gameObject);
		expBig = Add<pool_exp_big>(Node("exp_big", canvas), p => { p.PooledPrefab = explosionTemplate; p.pooledAmount = 2; });
		expSmall = Add<pool_exp_small>(Node("exp_small", canvas), p => { p.PooledPrefab = explosionTemplate; p.pooledAmount = 2; });
	}
}
