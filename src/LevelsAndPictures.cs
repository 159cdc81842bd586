/*
 * Lazily created singleton that maps the saved level onto a fixed list of five pictures. Level n
 * unlocks the first n+1 pictures. getNextPictureToDraw cycles through the unlocked ones and saves
 * its choice in UserProgress. levelUp advances the saved level, clears its counter and saves to
 * disk.
 */
using System.Collections.Generic;

public class LevelsAndPictures
{
	private LevelsAndPictures()
	{
	}

	private static LevelsAndPictures __instance = null;

	public static LevelsAndPictures Instance
	{
		get
		{
			if (__instance == null)
			{
				__instance = new LevelsAndPictures();
			}
			return __instance;
		}
	}

	public List<PictureDef> AllPictures = new List<PictureDef>
	{
		new PictureDef { Name = "house", Type = "simple", TargetWidth = 5.4f, FirstTimeDrawOrder = PolyPicture.DrawOrder.FileOrder },
		new PictureDef { Name = "tree", Type = "simple", TargetWidth = 6.5f, FirstTimeDrawOrder = PolyPicture.DrawOrder.ClosestToPoint },
		new PictureDef { Name = "boat", Type = "simple", TargetWidth = 5.4f, FirstTimeDrawOrder = PolyPicture.DrawOrder.ClosestToPointRandom, ProgressiveZK = 1.5f },
		new PictureDef { Name = "fish", Type = "simple", TargetWidth = 7f, FirstTimeDrawOrder = PolyPicture.DrawOrder.Random },
		new PictureDef { Name = "sun", Type = "simple", TargetWidth = 6.6f, FirstTimeDrawOrder = PolyPicture.DrawOrder.ClosestToPoint }
	};

	public int CurrentLevel
	{
		get { return UserProgress.Instance.CurrentLevel; }
	}

	public Level getCurrentLevel()
	{
		return new Level(CurrentLevel);
	}

	public int getUnlockedPictureCount()
	{
		// Level 0 unlocks one picture. The cap holds the count at 5 once the level passes the last
		// index.
		return System.Math.Min(CurrentLevel + 1, AllPictures.Count);
	}

	public int getPictureIndex(string name)
	{
		for (int i = 0; i < AllPictures.Count; i++)
		{
			if (AllPictures[i].Name == name)
			{
				return i;
			}
		}
		return -1;
	}

	public PictureDef getNextPictureToDraw(string current)
	{
		int unlocked = getUnlockedPictureCount();
		int idx;
		if (string.IsNullOrEmpty(current))
		{
			idx = UserProgress.Instance.LastSeenPicture;
		}
		else
		{
			idx = getPictureIndex(current) + 1;
		}
		// With no current picture, the last seen index is used. An index of -1 (name not found) or
		// one past the unlocked pictures wraps to 0. For example, after sun (index 4) with 5
		// pictures unlocked, 5 becomes 0.
		if (idx < 0 || idx >= unlocked)
		{
			idx = 0;
		}

		UserProgress.Instance.LastSeenPicture = idx;
		return AllPictures[idx];
	}

	public void levelUp()
	{
		// The level stops at the last picture's index, 4, but each call still clears the counter.
		UserProgress.Instance.CurrentLevel = System.Math.Min(CurrentLevel + 1, AllPictures.Count - 1);
		UserProgress.Instance.CurrentLevelValue = 0;
		UserProgress.Instance.SaveToDisk();
	}
}
