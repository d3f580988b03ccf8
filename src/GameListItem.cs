/*
 * Plain component pairing a UI button and name label with an integer room id.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameListItem : MonoBehaviour
{
    public Button button;
    public Text nameLabel;
    public int roomId;
}
