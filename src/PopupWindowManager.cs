// A yes/no confirmation window: shows a question and runs the confirm or cancel callback.
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupWindowManager : MonoBehaviour
{
    public static PopupWindowManager Instance;
    [SerializeField] GameObject window;
    [SerializeField] TMPro.TMP_Text text;
    [SerializeField] Button okButton;
    [SerializeField] Button cancelButton;

    void Awake()
    {
        Instance = this;
    }

    public void CreateWindow(string message, Action onOk, Action onCancel)
    {
        text.text = message;
        // Old listeners are removed first, so a reused window runs only the callbacks of the
        // latest CreateWindow.
        okButton.onClick.RemoveAllListeners();
        cancelButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(() => Close(onOk));
        cancelButton.onClick.AddListener(() => Close(onCancel));
        window.SetActive(true);
    }

    void Close(Action callback)
    {
        // The window is hidden before the callback runs, so a callback can open a new window
        // through CreateWindow and it stays shown.
        window.SetActive(false);
        callback();
    }
}
