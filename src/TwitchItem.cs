// A viewer's name tag: name, avatar picture and power-up icon.
using UnityEngine;
using UnityEngine.UI;

public class TwitchItem : MonoBehaviour
{
    public TMPro.TMP_Text nameText;
    public RawImage image;
    public Image iconImage;
}
