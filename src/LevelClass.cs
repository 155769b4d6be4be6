using UnityEngine;

/// <summary>
/// One level's race: its countdown, the opponents' speed and its rules. A time limit of 0 means
/// none.
/// </summary>
public class LevelClass : MonoBehaviour
{
    public float startCounter = 3;
    public float opponentsSpeed = 20;
    public float timeLimit = 0;
    float raceTime;

    public void initialize()
    {
        raceTime = 0;
    }

    /// <summary>
    /// Sets the opponents' target speed for this level.
    /// </summary>
    public void OpponentsImprov()
    {
        foreach (GameObject opponent in GameHud.Instance.opponents)
        {
            opponent.GetComponent<IRDSCarControllerAI>().targetSpeed = opponentsSpeed;
        }
    }

    /// <summary>
    /// The race rules, each frame of the race: the player done with the laps wins; running out of
    /// time fails with "Time over".
    /// </summary>
    public void mUpdate()
    {
        raceTime += Time.deltaTime;
        if (GameHud.Instance.player.GetComponent<IRDSCarControllerAI>().GetLap() > GameHud.Instance.statistics[DataManager.Instance.currentLevel].GetTotalLaps())
        {
            GameHud.Instance.winGame();
        }
        else if (timeLimit > 0 && raceTime > timeLimit)
        {
            GameHud.Instance.setContinueFailPanel(1);
        }
    }
}
