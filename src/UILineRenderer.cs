/*
 * A UI Graphic that holds a list of 2D points.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILineRenderer : Graphic
{
    public List<Vector2> points = new List<Vector2>();
}
