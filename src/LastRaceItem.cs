/*
 * Holds one last-race row's UI fields, filled by LastRaceDisplay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class LastRaceItem : MonoBehaviour
{
    public TMP_Text rank;
    public Image avatar;
    public TMP_Text nickName;
    public TMP_Text rings;
    public TMP_Text time;
}
