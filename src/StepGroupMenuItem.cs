/*
 * Fills one row of a step-group menu with a 1-based serial number and a name, and wires its start
 * button to report the row's zero-based index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Mapbox.Json;

public class StepGroupMenuItem : MonoBehaviour {

    [SerializeField]
    TMP_Text serialNoText;
    [SerializeField]
    TMP_Text itemText;
    [SerializeField]
    Button startButton;
    [SerializeField]
    TMP_Text buttonText;

    int id;
    // Start is called before the first frame update
    void Start() {
        
    }

    public void Load(int index, string itemName, int status, Action<int> callback) {
        id = index;
        serialNoText.text = (index+1).ToString() ?? "";
        itemText.text = itemName;
        // Clearing listeners first means calling Load again on the same row replaces the callback
        // instead of adding another one.
        startButton.onClick.RemoveAllListeners();
        startButton.onClick.AddListener( () => {
            callback(id);
        });
    }

    public void SetButtonText(string buttonStr) {
        buttonText.text = buttonStr;
    }
}
