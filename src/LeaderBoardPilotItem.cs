/*
 * Holds the text fields of one pilot leaderboard row.
 */
using UnityEngine;
using TMPro;


public class LeaderBoardPilotItem:MonoBehaviour
{
    public TMP_Text date;
    public TMP_Text time;
    public TMP_Text race;
    public TMP_Text score;
}
