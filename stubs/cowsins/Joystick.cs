// Stand-in for the on-screen joystick (namespace cowsins): its deflection is set by whoever drives the input.
using UnityEngine;

namespace cowsins
{
    public class Joystick : MonoBehaviour
    {
        public Vector2 DirectionRaw { get; set; }
    }
}
