// The WaitingScreen scene: the waiting room's status text and exit button, driven by WaitingScreenControl.
using TMPro;
using UnityEngine;
using static Build;

static class WaitingScene
{
    public static void Register() => Scene("WaitingScreen", WaitingScreen);

    static void WaitingScreen()
    {
        Events();
        GameObject canvas = Root("WaitingCanvas");
        GameObject status = Child(canvas, "StatusText");
        var control = Add<WaitingScreenControl>(canvas, ("statusText", status.AddComponent<TextMeshProUGUI>()));
        Button(canvas, "ExitButton", "Exit", control.OnExitButtonClicked);
    }
}
