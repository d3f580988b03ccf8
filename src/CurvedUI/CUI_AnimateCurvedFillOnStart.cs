/*
 * Each frame, drives the ring fill of the CurvedUISettings on this object from game time: a noisy
 * flicker below 0.15 for 1.5 seconds, then a steady fill, with matching status text.
 */
using UnityEngine;
namespace CurvedUI
{
    public class CUI_AnimateCurvedFillOnStart : MonoBehaviour
    {
        void Update()
        {
            var curvedUI = GetComponent<CurvedUISettings>();
            var text = GetComponentInChildren<UnityEngine.UI.Text>();

            if (Time.time < 1.5f)
            {
                curvedUI.RingFill = Mathf.PerlinNoise(Time.time * 30.23234f, Time.time * 30.2313f) * 0.15f;
                text.text = "Accesing Mainframe...";
            }
            else if (Time.time < 2.5f)
            {
                // At 3 per second the fill rises by 1 in about a third of a second, so it reaches
                // the clamp at 1 before 2.5 seconds.
                curvedUI.RingFill = Mathf.Clamp(curvedUI.RingFill + Time.deltaTime * 3, 0f, 1f);
                text.text = "Mainframe Active";
            }
        }
    }
}
