/*
 * Exercises the menu side without a match: what Launch reads from PlayerPrefs, the first-launch
 * bonus, the one-frame quit, boss line-ups per level, the map's scroll sequence, character and
 * level purchases, sound settings, free offers, labels and page fades. PlayerPrefs are written
 * before Launch, which reads them on the first frame. Map tests set old_level or GameStatus before
 * activating mapPage, because the expected starting scroll differs with them.
 */
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void LaunchReadsTheSavedStateIntoTheMenu() {
		// Lauched is set so the saved 1234 coins are not raised by the first-launch bonus.
		Prefs(("Lauched", 1), ("level", 7), ("level_max", 10), ("coins", 1234), ("char", 1), ("char_skin_1", 2));
		Launch();
		Assert.Equal((7, 10, 1234, 1, 2), (game.current_level, game.maxlevelactive, game.coins, game.char_id, game.num_active_skin));
		// Child 3 of each grid_char entry marks the chosen character, here entry 1.
		Assert.False(Active(game.grid_char.transform.GetChild(0).GetChild(3)));
		Assert.True(Active(game.grid_char.transform.GetChild(1).GetChild(3)));
		Assert.False(game.fullactive);
		Assert.Equal("skin_1_0", game.Skin[0].name);
		// Child 6 of grid_enemy_notfull holds the map stage asserted for level 7, with null for
		// hidden slots.
		Assert.Equal(new[] { "enemy_02", null, "enemy_04", null, "enemy_03" }, Shown(game.grid_enemy_notfull.transform.GetChild(6).GetChild(0)));
	}

	[Fact]
	public void TheFirstLaunchGives500CoinsAndLevel69UsesTheFullMap() {
		// No Lauched key means a first launch: it must pay 500 coins and store Lauched as 1. A
		// level_max of 69 switches to the full map.
		PlayerPrefs.SetInt("level_max", 69);
		Launch();
		Assert.Equal((500, 1), (game.coins, PlayerPrefs.GetInt("Lauched")));
		Assert.True(game.fullactive);
		Assert.Equal(new[] { null, null, "enemy_00", null, null }, Shown(game.grid_enemy_full.transform.GetChild(0).GetChild(0)));
		Assert.Null(game.grid_enemy_notfull.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().sprite);
	}

	[Fact]
	public async Task TheStartQuitsAfterItsFirstFrameAsTheIdentifierCheckAsks() {
		Scene.Build();
		// Host.Run runs on a pool thread, and the test only requires it to end within 30 s. The
		// 500 coins show that the first frame ran before the quit.
		Task run = Task.Run(Host.Run);
		Assert.Same(run, await Task.WhenAny(run, Task.Delay(30000)));
		Assert.Equal(500, game.coins);
	}

	[Theory]
	[InlineData(2, new[] { -1, -1, 2, -1, -1 })]
	[InlineData(8, new[] { -1, -1, 5, -1, -1 })]
	[InlineData(9, new[] { 5, -1, -1, -1, 4 })]
	[InlineData(10, new[] { 3, -1, 5, -1, 4 })]
	[InlineData(11, new[] { 5, -1, 4, 3, 2 })]
	public void LineUpsFollowTheLevelModulo4(int level, int[] bosses) {
		Launch();
		game.setEnemyMap(game.enemy_map_notfull, level);
		Assert.Equal(bosses, game.arr_enemy);
		for (int i = 0; i < 5; i++) {
			Assert.Equal(bosses[i] < 0 ? null : game.Skin_enemy[bosses[i]].name, Shown(game.enemy_map_notfull)[i]);
		}
	}

	[Fact]
	public void TheMapScrollsOneStageDownThenShowsTheVersusPanelAndTheButtons() {
		Launch();
		game.old_level = 3;
		scene.mapPage.SetActive(true);
		map_controller map = scene.map;
		// The expected stops are 430 units apart per stage. Old level 3 starts at −1020 and must
		// reach −1450 within 2.6 s.
		Assert.Equal(-1020, map.scroll.transform.localPosition.y);
		Wait(2.6f);
		Assert.Equal(-1450, map.scroll.transform.localPosition.y);
		Assert.False(map.Panel_2.activeSelf);
		// Panel_2 must appear between 2.6 s and 3.3 s, and the button group with its child 2 must
		// follow by 4.1 s.
		Wait(0.7f);
		Assert.True(map.Panel_2.activeSelf);
		Assert.False(map.Panel_1.activeSelf || map.GroupBtn.activeSelf);
		Wait(0.8f);
		Assert.True(map.GroupBtn.activeSelf && Active(map.GroupBtn.transform.GetChild(2)));
	}

	[Theory]
	[InlineData(1, 270, -160)]
	[InlineData(2, -590, -160)]
	[InlineData(4, -1450, -590)]
	public void AfterALossTheMapScrollsBackAsOverLeftIt(int oldLevel, float from, float to) {
		Launch();
		game.GameStatus = GameState.Lose;
		game.old_level = oldLevel;
		scene.mapPage.SetActive(true);
		Assert.Equal(from, scene.map.scroll.transform.localPosition.y);
		Wait(3.3f);
		Assert.Equal(to, scene.map.scroll.transform.localPosition.y);
		Assert.True(scene.map.Panel_2.activeSelf);
	}

	[Fact]
	public void AtLevel69TheMapShowsOnlyTheEndButtons() {
		Launch();
		// At level 69 the buttons must appear after the scroll, but neither child 2 of the group
		// nor Panel_2 may show.
		game.current_level = 69;
		game.old_level = 68;
		scene.mapPage.SetActive(true);
		Wait(4.2f);
		Assert.True(scene.map.GroupBtn.activeSelf);
		Assert.False(Active(scene.map.GroupBtn.transform.GetChild(2)) || scene.map.Panel_2.activeSelf);
	}

	[Fact]
	public void ALevelChosenOnTheMapSetsItsLineUpAndResetMapRestoresPanel1() {
		Launch();
		scene.mapPage.SetActive(true);
		map_controller map = scene.map;
		// The click passes index 5, and current_level must become 6 with level 6's line-up on
		// fullEnemy.
		map.onclicklevel(5);
		Assert.Equal(6, game.current_level);
		Assert.Equal(new[] { "enemy_04", null, null, null, "enemy_03" }, Shown(map.fullEnemy.transform));
		Wait(1.6f);
		Assert.True(map.Panel_2.activeSelf && map.GroupBtn.activeSelf);
		map.resetMap();
		Wait(0.4f);
		Assert.True(map.Panel_1.activeSelf);
		Assert.False(map.Panel_2.activeSelf || map.GroupBtn.activeSelf);
		// switch_page must hide its own object and show nomal while fullactive is false, and it
		// must show full once fullactive is set.
		scene.mapSwitch.switch_page();
		Assert.True(scene.mapSwitch.nomal.activeSelf);
		Assert.False(scene.mapSwitch.gameObject.activeSelf || scene.mapSwitch.full.activeSelf);
		game.fullactive = true;
		scene.mapSwitch.switch_page();
		Assert.True(scene.mapSwitch.full.activeSelf);
	}

	[Fact]
	public void ChoosingACharacterSavesAndMarksItAndResetsBarsAndPortrait() {
		PlayerPrefs.SetInt("char_skin_1", 3);
		Launch();
		// Health and the portrait are spoiled first, so the asserts show that loadskin restores
		// them.
		player.cur_bold = 10;
		game.char_img[0].sprite = null;
		// num_active_skin must come from the saved char_skin_1 of 3. The portrait must become that
		// character's first sprite.
		game.loadskin(1);
		Assert.Equal((1, 1, 3), (game.char_id, PlayerPrefs.GetInt("char"), game.num_active_skin));
		Assert.True(Active(game.grid_char.transform.GetChild(1).GetChild(3)));
		Assert.False(Active(game.grid_char.transform.GetChild(0).GetChild(3)));
		Assert.Equal(100, player.cur_bold);
		Assert.Equal(1, Bar(player, 0).fillAmount);
		Assert.Equal("skin_1_0", game.char_img[0].sprite.name);
	}

	[Fact]
	public void BuyingALevelTakesItsPriceAndUnlocksItUnlessTooHighOrTooDear() {
		Launch();
		// 1200 coins cover the 1000 price of level 1 and leave 200, too few for level 2, so that
		// purchase must open the popup and change nothing.
		game.coins = 1200;
		Text popupText = game.popupskin.transform.GetChild(1).GetChild(0).GetComponent<Text>();
		game.activeSkin(1);
		Assert.Equal((200, 1, 1), (game.coins, game.num_active_skin, PlayerPrefs.GetInt("char_skin_0")));
		Assert.Equal("Cool! You are Super Saiyan 1", popupText.text);
		Assert.False(Active(scene.skinList.transform.GetChild(1).GetChild(0)));
		Assert.True(Active(scene.skinList.transform.GetChild(2).GetChild(0)));
		// Level 4 is refused with a message while only level 1 is owned.
		game.activeSkin(4);
		Assert.Equal("Level 5 is required to upgrade to previous level 4", popupText.text);
		game.activeSkin(2);
		Assert.True(game.popup.activeSelf);
		Assert.Equal((200, 1), (game.coins, game.num_active_skin));
	}

	[Fact]
	public void SoundSettingsAreSavedShownAndObeyed() {
		// A saved value of 1 means off: the buttons must show child 1, and neither the menu music
		// nor the effects may play. swichMusic and swichSound must write 0 and turn both on.
		Prefs(("music", 1), ("sound", 1));
		Launch();
		soundbase sound = soundbase.current;
		AudioSource menu = sound.transform.GetChild(0).GetComponent<AudioSource>();
		AudioSource ingame = sound.transform.GetChild(0).GetChild(0).GetComponent<AudioSource>();
		AudioSource effect = sound.transform.GetChild(1).GetChild(4).GetComponent<AudioSource>();
		Assert.True(Active(sound.btnMusic.transform.GetChild(1)) && Active(sound.btnSound.transform.GetChild(1)));
		Assert.False(Active(sound.btnMusic.transform.GetChild(0)) || menu.isPlaying);
		sound.items();
		Assert.False(effect.isPlaying);
		sound.swichMusic(true);
		sound.swichSound(true);
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("music"), PlayerPrefs.GetInt("sound")));
		Assert.True(menu.isPlaying);
		sound.items();
		Assert.True(effect.isPlaying);
		sound.PlayIngameMusic();
		Assert.True(ingame.isPlaying && !menu.isPlaying);
		sound.stopIngameMusic();
		Assert.True(menu.isPlaying && !ingame.isPlaying);
	}

	[Fact]
	public void EachFreeOfferPays500OnceAndShowsItsPopup() {
		// An offer whose saved free value is −1 must show its child 3 marker at launch.
		PlayerPrefs.SetInt("free3", -1);
		Launch();
		Transform offers = scene.free.transform;
		Assert.True(Active(offers.GetChild(3).GetChild(3)));
		string log = Logged(() => {
			for (int i = 0; i < 3; i++) {
				scene.free.click(i);
			}
		});
		// First-launch 500 plus three offers of 500 gives 2000. The repeated and pre-marked offers
		// must pay nothing. invitecoin and AddcoinsAds must add 550 together.
		Assert.Equal(2000, game.coins);
		Assert.True(scene.free.pop.activeSelf);
		Assert.Equal("You got 500 coins\nThanks!", scene.free.pop.transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
		Assert.True(Active(offers.GetChild(0).GetChild(3)) && !Active(offers.GetChild(0).GetChild(2)));
		Assert.Contains("OpenURL https://m.facebook.com/example-game-page/", log);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.standin", log);
		scene.free.click(0);
		scene.free.click(3);
		Assert.Equal(2000, game.coins);
		game.invitecoin();
		game.AddcoinsAds();
		Assert.Equal(2550, game.coins);
		Assert.Contains("developer?id=Example+Game+Studio", Logged(game.openMoregame));
		game.numRate = 5;
		game.resetRate();
		Assert.Equal((0, 0), (game.numRate, PlayerPrefs.GetInt("rate")));
	}

	[Fact]
	public void CoinsShowWithDotsAndTheLevelLabelReadsItsButton() {
		Launch();
		TMP_Text coins = scene.coins.GetComponent<TMP_Text>();
		game.coins = 1234567;
		Host.Step(Frame);
		// A dot is expected as the thousands separator, and the label updates only on the next
		// frame.
		Assert.Equal("1.234.567", coins.text);
		game.coins = 999;
		Host.Step(Frame);
		Assert.Equal("999", coins.text);
		Assert.Equal("1.500.000", scene.bank.GetComponent<TMP_Text>().text);
		Assert.Equal("12", scene.levelLabel.GetComponent<Text>().text);
	}

	[Fact]
	public void PagesSwitchAfterTheFadeAndTheHelpersDoTheirPart() {
		Launch();
		// switch_page must show the fade at once and the shop only after about half a second,
		// deactivating the ui object as it switches.
		scene.ui.switch_page(scene.shopPage);
		Assert.True(scene.ui.fade.activeSelf);
		Assert.False(scene.shopPage.activeSelf);
		Wait(0.55f);
		Assert.True(scene.shopPage.activeSelf);
		Assert.False(scene.ui.gameObject.activeSelf);
		scene.ui.fade.GetComponent<fade>().faded();
		Assert.False(scene.ui.fade.activeSelf);
		Animator animator = scene.animFun.GetComponent<Animator>();
		// Deactivating animFun must re-enable the Animator that stopAnim disabled.
		scene.animFun.stopAnim();
		Assert.False(animator.enabled);
		scene.animFun.gameObject.SetActive(false);
		Assert.True(animator.enabled);
		// The spawned explosion must still exist at 0.9 s and be destroyed by 1.1 s.
		GameObject boom = Object.Instantiate(scene.explosionTemplate);
		Wait(0.9f);
		Assert.False(boom == null);
		Wait(0.2f);
		Assert.True(boom == null);
		GameObject big = pool_exp_big.cur.getObject(), small = pool_exp_small.cur.getObject();
		Assert.Same(scene.expBig.transform, big.transform.parent);
		Assert.Same(scene.expSmall.transform, small.transform.parent);
		big.transform.SetParent(scene.canvas.transform);
		big.SetActive(true);
		// removeObject must put the object back under its pool's parent and deactivate it, even
		// after it was moved to the canvas.
		pool_exp_big.cur.removeObject(big);
		Assert.Same(scene.expBig.transform, big.transform.parent);
		Assert.False(big.activeSelf);
	}
}
