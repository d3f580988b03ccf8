/// <summary>
/// Leaderboard views: all or last results for teams or pilots, or the last race.
/// </summary>
public enum LeaderBoardState
{
    TEAM_ALL,
    TEAM_LAST,
    PILOT_ALL,
    PILOT_LAST,
    LAST_RACE
}
