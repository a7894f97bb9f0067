/*
 * Plays whole matches through the GameTest helpers. Each fact sets PlayerPrefs or fields,
 * launches, steps frames with Wait or Host.Step, and then asserts game_controller state, bar fill
 * amounts, pool contents or logged text. Wait(s) steps about s × 30 frames, so Wait(2.1f) is 63
 * frames, and paired waits check both sides of a timer. Projectiles and items are placed on their
 * target, so one frame is enough for the contact.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest {
	[Fact]
	public void PlayGameStartsTheMatchAndTheBossComesTwoSecondsLater() {
		PlayerPrefs.SetInt("level", 6);
		// Play(Frame) steps one frame after PlayGame, well short of the 2 s boss delay, which is
		// why the enemy pool is still empty below.
		Play(Frame);
		Assert.Equal(GameState.Playing, game.GameStatus);
		Assert.True(Active(game.Skill.GetChild(0)) && !Active(game.Skill.GetChild(1)));
		Assert.NotNull(game.Character.transform.GetChild(1).GetChild(0).GetComponent<char_anim>());
		// Child 0 of the sound object is the menu track and its own child is the in-game track, so
		// starting a match swaps which one plays.
		Transform music = soundbase.current.transform.GetChild(0);
		Assert.True(music.GetChild(0).GetComponent<AudioSource>().isPlaying);
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		// Level 6's line-up counts two bosses, and the first is drawn with Skin_enemy[3] and later
		// spawns as boss_3.
		Assert.Equal("2", game.enemy_menu.transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
		Assert.Same(game.Skin_enemy[3], game.enemy_menu.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().sprite);
		Assert.Equal(0, game.poolEnemy.transform.childCount);
		Wait(0.5f);
		Assert.True(game.BG_ingame.activeSelf && !game.BG_menu.activeSelf);
		// The 0.5 s and 1.5 s waits together reach the 2 s mark, so the boss appears only after
		// the second one.
		Wait(1.5f);
		Assert.Equal("boss_3(Clone)", Boss().name);
		Assert.Equal(1, game.enemy_menu.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount);
	}

	[Fact]
	public void ATouchOnTheGroundMovesThePlayerThereButNotDuringTheKamehameha() {
		Launch();
		// Camera.ScreenPointToRay treats screen points as world units, so touching (2, 1) asks the
		// player to walk to world (2, 1).
		Host.Touch(new Vector2(2, 1));
		Wait(1);
		Assert.True(Vector3.Distance(player.transform.position, new Vector3(2, 1, 0)) < 0.01f);
		// The state is forced directly, so the second touch is tested against Kamehameha alone.
		game.GameStatus = GameState.Kamehameha;
		Host.Touch(new Vector2(-3, -2));
		Wait(1);
		Assert.True(Vector3.Distance(player.transform.position, new Vector3(2, 1, 0)) < 0.01f);
	}

	[Fact]
	public void SkillsCostTheirEnergyAndTheBeamLeavesAfter2_3Seconds() {
		Play();
		GameObject beam = player.start_hit_goku.GetChild(0).gameObject;
		// The asserted energies trace each cost from 100: skill 2 takes 10, skill 3 takes 15 and
		// skill 1 takes 50, ending at 25 and a bar of 0.25.
		player.PlayHit(2);
		Assert.Equal(90, player.cur_damn, 3);
		player.PlayHit(3);
		Wait(0.2f);
		Assert.Equal(75, player.cur_damn, 3);
		player.PlayHit(1);
		Assert.Equal(GameState.Kamehameha, game.GameStatus);
		Assert.Equal(25, player.cur_damn, 3);
		Assert.Equal(0.25f, Bar(player, 1).fillAmount, 3);
		// The beam is off by 2.2 s, and 0.3 s later it must be active again and moving toward +x.
		Wait(2.2f);
		Assert.False(beam.activeSelf);
		Wait(0.2f);
		float x = beam.transform.position.x;
		Wait(0.1f);
		Assert.True(beam.activeSelf && beam.transform.position.x > x);
	}

	[Fact]
	public void SkillsNeedABossAndEnoughEnergy() {
		Play(Frame);
		// Only the launch frame and one more have run, so there is no boss yet, and the skill is
		// refused even with full energy.
		player.PlayHit(2);
		Assert.Equal(100, player.cur_damn);
		Wait(2.1f);
		// Each energy is one below the matching cost traced in the previous fact, so each skill
		// must be refused without touching energy or state.
		foreach (var (id, energy) in new[] { (1, 49f), (2, 9f), (3, 14f) }) {
			player.cur_damn = energy;
			player.PlayHit(id);
			Wait(0.1f);
			Assert.Equal(energy, player.cur_damn);
			Assert.Equal(GameState.Playing, game.GameStatus);
		}
	}

	[Fact]
	public void TheBossAttacksOnSpineEventsMovesAndFallsToThePlayersHits() {
		PlayerPrefs.SetInt("level", 6);
		Play();
		EnemyController boss = Boss();
		Vector3 spawn = boss.transform.localPosition;
		// Forcing skill_1 on the Spine state fires its animation events on the following frames,
		// and those events drive the hands and the shot asserted next.
		boss.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "skill_1", false);
		Wait(0.25f);
		Assert.True(boss.hand_r.activeSelf);
		Assert.False(boss.hand_l.activeSelf);
		Wait(0.3f);
		// The shot is the first child under the enemy_hit_target object, and it must start at the
		// right hand's height and then fly toward −x.
		Transform shot = GameObject.FindGameObjectWithTag("enemy_hit_target").transform.GetChild(0);
		Assert.StartsWith("enemy_hit_1", shot.name);
		Assert.Equal(boss.hand_r.transform.position.y, shot.position.y, 3);
		float x = shot.position.x;
		Wait(0.1f);
		Assert.True(shot.position.x < x);
		Wait(0.3f);
		Assert.False(boss.hand_r.activeSelf);
		Wait(1.1f);
		Assert.NotEqual(spawn, boss.transform.localPosition);
		// Each hop ends at one of the boss's fixed places, never at the origin.
		Dodge();
		// Eight waits of 3 s each leave room for several hops.
		for (int hop = 0; hop < 8; hop++) {
			Wait(3);
			Assert.NotEqual(Vector3.zero, boss.transform.localPosition);
		}
		// After 50 damage the boss bar must read 0.8, and a further 200 must destroy the boss and
		// drop the remaining count from 2 to 1.
		Hit(boss.gameObject, 50);
		Assert.Equal(0.8f, game.enemy_menu.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount, 3);
		Hit(boss.gameObject, 200);
		Assert.True(boss == null);
		Assert.Equal("1", game.enemy_menu.transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
		Wait(2.1f);
		Assert.Equal("boss_4(Clone)", Boss().name);
		// Lowering bold_max.x lets a single hit of 10 kill the second and last boss of level 6,
		// which must end the match as a win.
		Boss().bold_max.x = 10;
		Hit(Boss().gameObject, 10);
		Assert.Equal(GameState.Win, game.GameStatus);
	}

	[Fact]
	public void ClashesTakeTheWeakerPowerOffTheStrongerAndBordersReturnProjectiles() {
		Launch();
		// Each pair meets at its own y so the three clashes stay apart. With 30 against 50, the
		// weaker shot explodes and the other keeps 20. With 40 against 40, both explode and keep
		// 40.
		foreach (var (mine, theirs, y) in new[] { (30f, 50f, -4), (50f, 30f, -1), (40f, 40f, 2) }) {
			Vector3 at = new Vector3(0, y, 0);
			skill_char hit = Shot("char_hit2", at).GetComponent<skill_char>();
			skill_enemy enemyHit = Shot("enemy_hit2", at).GetComponent<skill_enemy>();
			hit.damn = mine;
			enemyHit.damn = theirs;
			Host.Step(Frame);
			Assert.Equal(mine <= theirs, hit.Exp.activeSelf);
			Assert.Equal(theirs <= mine, enemyHit.Exp.activeSelf);
			Assert.Equal(mine < theirs ? theirs - mine : theirs, enemyHit.damn);
			Assert.Equal(theirs < mine ? mine - theirs : mine, hit.damn);
		}
		foreach (string tag in new[] { "enemy_hit1", "char_hit1" }) {
			// At x = 10.5 the projectile is past the border, and within 0.9 s it must be inactive
			// and back under the object whose name equals its pool tag.
			GameObject lost = Shot(tag, new Vector3(10.5f, 0, 0));
			Wait(0.9f);
			Assert.False(lost.activeSelf);
			Assert.Equal(tag, lost.transform.parent.name);
		}
	}

	[Fact]
	public void EnemyHitsLowerHealthUnlessShieldedAndDeathEndsTheMatch() {
		PlayerPrefs.SetInt("level", 5);
		Play();
		// Dodge moves only the character, and each shot is placed on the player's position, so
		// only the hand-placed shots land.
		Dodge();
		Shot("enemy_hit1", player.transform.position).GetComponent<skill_enemy>().damn = 30;
		Host.Step(Frame);
		Assert.Equal(70, player.cur_bold);
		Assert.Equal(0.7f, Bar(player, 0).fillAmount, 3);
		// Item 0 turns on the shield marker, and the next 30-damage shot must leave health at 70
		// until the shield drops between 9.8 s and 10.1 s.
		Pick(0);
		Assert.True(Active(player.transform.GetChild(3).GetChild(0)));
		Shot("enemy_hit1", player.transform.position).GetComponent<skill_enemy>().damn = 30;
		Wait(9.8f);
		Assert.Equal(70, player.cur_bold);
		Wait(0.3f);
		Assert.False(Active(player.transform.GetChild(3).GetChild(0)));
		// A 70 hit empties the remaining 70 health, which must lose the match and drop level 5 to
		// 3.
		Shot("enemy_hit1", player.transform.position).GetComponent<skill_enemy>().damn = 70;
		Host.Step(Frame);
		Assert.Equal((GameState.Lose, 3), (game.GameStatus, game.current_level));
		Assert.Equal(1, player.transform.GetChild(2).childCount);
		Assert.Equal(0, player.transform.GetChild(1).childCount);
	}

	[Fact]
	public void ItemsComeOnTheMatchTimersMoveLeftAndVanishAtTheBorder() {
		Play(Frame);
		Dodge();
		Transform items = game.pool_items.transform;
		// The first item is due about 15 s into the match and enters on the right, between x 600
		// and 700.
		Wait(15.05f);
		Assert.Equal(1, items.childCount);
		Transform first = items.GetChild(0);
		Assert.InRange(first.localPosition.x, 600, 700);
		Wait(1.2f);
		Assert.Equal(2, items.childCount);
		Assert.True(first.localPosition.x < 200);
		// By 20 s the first item has left past the border, and only item_4 remains.
		Wait(3.8f);
		Assert.Equal("item_4(Clone)", items.Cast<Transform>().Single().name);
	}

	[Fact]
	public void EachItemGivesItsEffect() {
		// Setting Lauched skips the first-launch coin bonus, so the coins asserted below come from
		// items alone.
		Prefs(("Lauched", 1), ("level", 3), ("level_max", 5));
		Play(Frame);
		foreach (var (id, health, energy) in new[] { (1, 10, 100), (2, 100, 10), (3, 100, 100) }) {
			// Values and bars are set to 10, an out-of-range fill, so a bar the item did not
			// refresh still reads 10 while a refreshed one reads 1.
			player.cur_bold = player.cur_damn = Bar(player, 0).fillAmount = Bar(player, 1).fillAmount = 10;
			Pick(id);
			Assert.Equal((health, energy), ((int)player.cur_bold, (int)player.cur_damn));
			Assert.Equal((health == 100 ? 1 : 10, energy == 100 ? 1 : 10), (Bar(player, 0).fillAmount, Bar(player, 1).fillAmount));
		}
		// Item 4 is picked at level 3 and again at level 5, and the two picks together must give
		// 120 coins and 120 Ear_coins.
		Pick(4);
		game.current_level = 5;
		Pick(4);
		Assert.Equal((120, 120), (game.coins, game.Ear_coins));
		Assert.Equal(0, game.pool_items.transform.childCount);
	}

	[Fact]
	public void EnergyRecovers2EachSecondWhileBelowMax() {
		Launch();
		player.cur_damn = 95;
		// Energy climbs 95, 97, 99, 101 over three whole seconds, then stops because it is already
		// above 100.
		Wait(3.5f);
		Assert.Equal(101, player.cur_damn);
		Wait(1);
		Assert.Equal(101, player.cur_damn);
	}

	[Fact]
	public void PowerUpInAMatchRaisesTheLevelAndRefillsTheBars() {
		// A saved char_skin_0 of 2 allows two power-ups: the first must raise cur_skin to 1 and
		// refill both values to 150, and the second reaches 2 and hides the button.
		PlayerPrefs.SetInt("char_skin_0", 2);
		Play(Frame);
		player.cur_bold = 50;
		game.upPower();
		Assert.Equal((1, GameState.PowerUP), (game.cur_skin, game.GameStatus));
		Assert.Equal((150f, 150f), (player.cur_bold, player.cur_damn));
		Assert.Equal(1, Bar(player, 0).fillAmount);
		Assert.True(game.btn_upPower.activeSelf && Active(player.transform.GetChild(3).GetChild(1)));
		Wait(1.1f);
		Assert.Equal(GameState.Playing, game.GameStatus);
		Assert.Same(game.Skin[1], game.char_img[0].sprite);
		game.upPower();
		Assert.Equal(2, game.cur_skin);
		Assert.False(game.btn_upPower.activeSelf);
	}

	[Fact]
	public void TheBeanRefillsFor500CoinsElsePausesUntilResume() {
		Play(Frame);
		// 600 coins pay the 500 refill once. The second try, with 100 coins left, must open the
		// popup instead.
		game.coins = 600;
		player.cur_bold = player.cur_damn = 10;
		player.itembean();
		Assert.Equal((100f, 100f, 100), (player.cur_bold, player.cur_damn, game.coins));
		player.itembean();
		Assert.True(player.popupBean.activeSelf);
		// Time.time reads Host.now, so an unchanged value across a full second proves the pause,
		// and it must move again after resumegame.
		float time = Time.time;
		Wait(1);
		Assert.Equal(time, Time.time);
		player.resumegame();
		Host.Step(Frame);
		Assert.True(Time.time > time);
	}

	[Fact]
	public void AWinShowsTheResultAddsTheBonusAndSavesTheNextLevel() {
		// Lauched keeps the coins at 1000, so the 60 won shows as 1060. The rate count of 9 must
		// become 10 and show popupRate.
		Prefs(("Lauched", 1), ("level", 3), ("level_max", 3), ("coins", 1000), ("rate", 9));
		Play();
		string log = Logged(() => {
			game.Win();
			Wait(5);
		});
		Assert.Equal((GameState.Win, 4, 4), (game.GameStatus, game.current_level, game.maxlevelactive));
		Assert.Contains("Analytics LEVEL_MAX level=4", log);
		Assert.DoesNotContain("CC_Ad", log);
		Assert.True(game.Pa_Over.activeSelf && !game.Pa_main.activeSelf && game.popupRate.activeSelf);
		Transform result = game.Pa_Over.transform.GetChild(2);
		Assert.Equal(new[] { "60", "0", "60" }, new[] { result.GetChild(3).GetChild(0), result.GetChild(4).GetChild(0), result.GetChild(2) }
			.Select(t => t.GetComponent<TMP_Text>().text));
		Assert.Equal((1060, 4, 4, 10), (game.coins, PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("level_max"), PlayerPrefs.GetInt("rate")));
	}

	[Theory]
	[InlineData(5, 3)]
	[InlineData(2, 1)]
	public void ALossDropsTwoLevelsButNotBelow1AndShowsTheAds(int level, int after) {
		// The two cases cover the normal drop (5 to 3) and the floor at 1 (2 to 1). old_level must
		// keep the level the match was played at.
		Prefs(("level", level), ("level_max", 5));
		Play();
		string log = Logged(() => {
			game.Over();
			Wait(5);
		});
		Assert.Equal((GameState.Lose, after, level), (game.GameStatus, game.current_level, game.old_level));
		Assert.Equal(after, PlayerPrefs.GetInt("level"));
		Assert.Equal(2, Regex.Matches(log, "CC_Ad: interstitial").Count);
		Assert.False(game.popupRate.activeSelf);
	}

	[Fact]
	public void LeavingAMatchReturnsToTheMenuAndStopsEverything() {
		Play(Frame);
		Dodge();
		// After 15.1 s the boss has arrived and an item has spawned, so Stop is checked against
		// live timers. For 6 s afterward the boss must stay still and no item may appear.
		Wait(15.1f);
		Vector3 at = Boss().transform.localPosition;
		game.Stop();
		Host.Step(Frame);
		Assert.Equal(GameState.Start, game.GameStatus);
		Assert.True(game.BG_menu.activeSelf && !game.BG_ingame.activeSelf);
		Assert.False(Active(game.Character.transform.GetChild(1)));
		Assert.Equal(0, game.pool_items.transform.childCount);
		Wait(6);
		Assert.Equal(at, Boss().transform.localPosition);
		Assert.Equal(0, game.pool_items.transform.childCount);
	}
}
