using UnityEngine;

/// <summary>
/// The levels of a pack, one LevelClass a level, and the packs' tracks. The level raced is
/// DataManager's current level.
/// </summary>
public class LevelContainer : CustomUnitySingleton<LevelContainer>
{
    public LevelClass[] levels;
    public GameObject[] tracks;

    public LevelClass currentLevel
    {
        get { return levels[DataManager.Instance.currentLevel]; }
    }

    public void setActiveLevel(int level, int track)
    {
        DataManager.Instance.currentLevel = level;
        for (int i = 0; i < tracks.Length; i++)
        {
            tracks[i].SetActive(i == track);
        }
    }
}
