/// <summary>
/// A level's index, and its goal of index plus one sales, read against the counter stored in
/// UserProgress.
/// </summary>
public class Level
{
	public int LevelIndex;

	public Level(int levelIndex)
	{
		LevelIndex = levelIndex;
	}

	public int LevelUpValue
	{
		get { return LevelIndex + 1; }
	}

	public int CurrentValue
	{
		get { return UserProgress.Instance.CurrentLevelValue; }
	}

	public void addValue(int n)
	{
		UserProgress.Instance.CurrentLevelValue += n;
	}
}
