/*
 * Keeps a mission label and fetches its own Image component on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionButton : MonoBehaviour
{
    public Text missionNameText;

    public Image buttonImage;


    private void Awake()
    {
        buttonImage = GetComponent<Image>();
    }

}
