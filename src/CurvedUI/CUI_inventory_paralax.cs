using UnityEngine;
namespace CurvedUI
{
    public class CUI_inventory_paralax : MonoBehaviour
    {
        [SerializeField] Transform front;
        [SerializeField] Transform back;
        public float change = 50;
        Vector3 initFG;
        Vector3 initBG;

        void Start()
        {
            initFG = front.position;
            initBG = back.position;
        }
        void Update()
        {
            //sets the front and back layers according to the mouse X position relative to their initial position
            front.position = front.position.ModifyX(initFG.x + Remap(Input.mousePosition.x, 0, Screen.width, -change, change));
            back.position = back.position.ModifyX(initBG.x - Remap(Input.mousePosition.x, 0, Screen.width, -change, change));

            //sets the front and back layers according to the mouse Y position relative to their initial position
            front.position = front.position.ModifyY(initFG.y + Remap(Input.mousePosition.y, 0, Screen.height, -change, change) * ((float)Screen.height / Screen.width));
            back.position = back.position.ModifyY(initBG.y - Remap(Input.mousePosition.y, 0, Screen.height, -change, change) * ((float)Screen.height / Screen.width));
        }

        float Remap(float value, float from1, float to1, float from2, float to2)
        {
            return value.Remap(from1, to1, from2, to2);
        }
    }
}
