/*
 * Each frame eases the mission star's fill toward the active session's mission progress. The
 * star's label is rewritten only when the raw progress value changes.
 */
using UnityEngine;

public class GameHUDStars : MonoBehaviour
{
    public GameHUDStar ScoreStar;
    public GameHUDStar MissionStar;
    public GameHUDStar HeightStar;

    void OnEnable()
    {
        // Resetting to -1 forces a label write on the first frame after enabling.
        lastMissionProgress = -1f;
    }

    void UpdateStars(MapLevelSession session)
    {
    }


    private float lastMissionProgress = -1f;
    void Update()
    {
        MapLevelSession session = Game.Instance.ActiveMapLevelSession;
        UpdateStars(session);

        // With a factor of 4·deltaTime, at deltaTime 0.02 the fill closes 8% of the remaining gap
        // this frame.
        MissionStar.Progress = Mathf.Lerp(MissionStar.Progress, session.MissionProgress, 4f * Time.deltaTime);

        if (MissionStar.progressLabel != null)
        {
            if (session.MissionProgress != lastMissionProgress)
            {
                lastMissionProgress = session.MissionProgress;
                MissionStar.progressLabel.text = session.MissionProgressString;
            }
        }
    }
}
