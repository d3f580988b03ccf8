/*
 * Recolors this object's Renderer material to blue, cyan or white through three public methods
 * with no parameters.
 */
using UnityEngine;

namespace CurvedUI
{
    public class CUI_ChangeColor : MonoBehaviour
    {
        public void ChangeColorToBlue()
        {
            // Using material rather than sharedMaterial leaves other objects that share the asset
            // unchanged.
            GetComponent<Renderer>().material.color = Color.blue;
        }
        public void ChangeColorToCyan()
        {
            GetComponent<Renderer>().material.color = Color.cyan;
        }
        public void ChangeColorToWhite()
        {
            GetComponent<Renderer>().material.color = Color.white;
        }
    }
}
