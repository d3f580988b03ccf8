/*
 * A row in the control list: SetSelected tints every background image gray when selected and white
 * otherwise, while sn, type and roomId record which item the row stands for.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ControlListItem : MonoBehaviour
{
    [SerializeField]
    private Image[] bg;
    public TMP_Text snText;
    public TMP_Text id;
    public TMP_Text itemName;
    public Image status1;
    public Image status2;
    public Image status3;
    public Image status4;
    public int sn;
    public ItemType type;
    public int roomId;

    Color selectedColor = Color.gray;
    Color normalColor = Color.white;

    public void SetSelected(bool enable)
    {
        if (enable)
        {
            foreach (Image x in bg)
            {
                x.color = selectedColor;
            }
            
        }
        else
        {
            foreach (Image x in bg)
            {
                x.color = normalColor;
            }
        }
    }
}
