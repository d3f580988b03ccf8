// Mirrors the other pilot's cockpit buttons: "button {id, op}" sets button id on (op 1) or off.
using UnityEngine;

public class ButtonManager : MonoBehaviour
{
    public static ButtonManager instance;
    [SerializeField] ToggleButton[] buttons;

    void Awake()
    {
        instance = this;
    }

    public void ReceiveButtonClick(int id, int option)
    {
        if (id >= 0 && id < buttons.Length)
        {
            buttons[id].isOn = option == 1;
        }
    }
}
