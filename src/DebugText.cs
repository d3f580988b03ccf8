/*
 * A scene-wide debug label reached through instance: SetText replaces the text and AddText appends
 * a line. OnDestroy clears instance only if it still points here.
 */
using TMPro;
using UnityEngine;

public class DebugText : MonoBehaviour
{
    public static DebugText instance;

    [SerializeField] TMP_Text text;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void SetText(string value)
    {
        text.text = value;
    }

    public void AddText(string value)
    {
        text.text += value + "\n";
    }
}
