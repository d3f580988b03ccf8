/*
 * A serializable entry pairing a numeric value with its UI rect and label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LaderItem
{
    public float itemValue;
    public RectTransform rectTrans;
    public Text text;
}
