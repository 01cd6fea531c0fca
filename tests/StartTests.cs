/*
 * Plays the game end to end through the Game helper. The first test runs a fresh install from
 * intro story through the first race to the garage, then quits and restarts to check that money,
 * car, race count and race state persist without replaying a story. The second test checks that a
 * story whose end callback starts another story plays both and leaves no story object.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StartTests
{
	[Fact]
	public void NewGamePlaysIntroRacesFirstRaceAndPaysPrizeInGarage()
	{
		Game.NewInstall();
		Assert.True(Game.Shows("INTRO"));
		Game.Story();
		Game.Do("wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotNull(MiddleSceneData.LoadBackground);
		Assert.NotNull(GameObject.Find("Player"));
		Assert.Equal(2, Object.FindObjectsOfType<Car_Controller>().Count(c => c.tag == "Opponent"));
		Game.Do("wait 3");
		Game.Story();
		Game.Do("touch Player/Collider SecondRaceTroubleTrigger", "wait 5");
		Assert.Equal(0, MiddleSceneData.AfterRaceData.FinishN);
		Assert.True(Game.Shows("AFTER RACE"));
		Game.Story();
		Game.Do("wait 1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(MiddleSceneData.LoadBackground);
		Game.Story();
		Assert.True(Game.Shows("[CarNameLabel] BANDIT"));
		// The money label text is captured before quitting so it can be compared after restart.
		string money = Game.Texts().First(t => t.StartsWith("[PlayerMoney]"));
		AfterRaceInfo race = MiddleSceneData.AfterRaceData;

		Game.Do("quit");
		Game.Start();
		// A restart must not bring back a story.
		Assert.Null(GameObject.FindGameObjectWithTag("StoryPattern"));
		Assert.Contains(money, Game.Texts());
		Assert.True(Game.Shows("[CarNameLabel] BANDIT"));
		Assert.Equal(1, PlayerPrefs.GetInt("RacesCount"));
		Assert.Equal(1, Game.One<DataController>().RaceStates[race.ClassIndex][race.RaceIndex]);
	}

	[Fact]
	public void AStoryWhoseEndStartsAnotherPlaysThatOneThrough()
	{
		Game.NewGameInGarage();
		StoryDatabase story = Game.One<StoryDatabase>();
		// The callback runs only when the first story ends, which chains the intro after it.
		story.MakeStoryScene(StorySceneE.After2RaceInGarage, () => story.MakeStoryScene(StorySceneE.IntroScene));
		Game.Story();
		Assert.Null(GameObject.FindGameObjectWithTag("StoryPattern"));
	}
}
