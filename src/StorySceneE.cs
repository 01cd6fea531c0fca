/// <summary>
/// Story scenes in the order StoryDatabase.Init registers them. StoryDatabase.NextStep reports
/// analytics only for values up to 8 (IntroScene..Level3), and RaceWrapController parses
/// "Level" + n, so neither order nor names may change.
/// </summary>
public enum StorySceneE
{
	IntroScene,
	Before1Race,
	After1RaceWithoutTrouble,
	After1RaceWithTrouble,
	After1RaceInGarage,
	After2Race,
	After2RaceInGarage,
	Level2,
	Level3,
	Level4,
	Level5,
	Level6,
	Level7,
	Level8,
	Level9,
	Level9AfterRace,
	DLC
}
