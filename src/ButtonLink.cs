/*
 * Lets a GameObject hold one ButtonItem reference, assignable in the inspector.
 */
using UnityEngine;
using JsonUI;

public class ButtonLink: MonoBehaviour
{
    public ButtonItem item;

}
