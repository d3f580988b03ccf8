/*
 * For observers only, Start makes every child button non-interactable, including inactive ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableInteractionObserver : MonoBehaviour
{
    void Start()
    {
        if (!DroneSettings.isObserver)
            return;
        foreach (Button button in GetComponentsInChildren<Button>(true))
        {
            button.interactable = false;
        }
    }
}
