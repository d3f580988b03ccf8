/*
 * Holds the UI references for one leaderboard row, one field per column.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderBoardItem : MonoBehaviour
{
    public TMP_Text rank;
    public Image avatar;
    public TMP_Text nickName;
    public TMP_Text time;
    public TMP_Text score;
    public TMP_Text date;
    public TMP_Text status;

}
