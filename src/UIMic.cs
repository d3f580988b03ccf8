/*
 * Keeps a static list of enabled mic icons so UpdateMicIcon can redraw them all. Each icon shows
 * only when the user may speak, with the on or off sprite chosen by the mic setting, and it
 * redraws as soon as it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMic : MonoBehaviour
{
    static readonly List<UIMic> icons = new List<UIMic>();

    [SerializeField] Image micImage;
    [SerializeField] Sprite micOnSprite;
    [SerializeField] Sprite micOffSprite;

    void OnEnable()
    {
        icons.Add(this);
        Redraw();
    }

    void OnDisable()
    {
        icons.Remove(this);
    }

    public static void UpdateMicIcon()
    {
        foreach (UIMic icon in icons)
        {
            icon.Redraw();
        }
    }

    void Redraw()
    {
        micImage.enabled = DroneSettings.canSpeak;
        micImage.sprite = DroneSettings.micEnabled ? micOnSprite : micOffSprite;
    }
}
