using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest {
	[Fact]
	public void PlayGameStartsTheMatchAndTheBossComesTwoSecondsLater() {
		PlayerPrefs.SetInt("level", 6);
		Launch();
		game.PlayGame();
		Host.Step(Frame);
		Assert.Equal(GameState.Playing, game.GameStatus);
		Assert.True(Active(game.Skill.GetChild(0)));
		Assert.False(Active(game.Skill.GetChild(1)));
		Assert.NotNull(game.Character.transform.GetChild(1).GetChild(0).GetComponent<char_anim>());
		Transform music = soundbase.current.transform.GetChild(0);
		Assert.True(music.GetChild(0).GetComponent<AudioSource>().isPlaying);
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		Assert.Equal("2", game.enemy_menu.transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
		Assert.Equal(0, game.poolEnemy.transform.childCount);
		Wait(2);
		Assert.Equal("boss_3(Clone)", game.poolEnemy.transform.GetChild(0).name);
		Assert.Same(game.Skin_enemy[3], game.enemy_menu.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().sprite);
	}
}
