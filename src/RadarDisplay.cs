// The radar's range label: the edge of the radar is 20 units times the scale.
using UnityEngine;

public class RadarDisplay : MonoBehaviour
{
    [SerializeField] TMPro.TMP_Text rangeText;

    public void UpdateValues(int scale)
    {
        rangeText.text = (scale * 20).ToString();
    }
}
