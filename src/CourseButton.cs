/*
 * Keeps a course label and fetches its own Image component on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class CourseButton : MonoBehaviour
{
    public Text courseNameText;

    public Image buttonImage;


    private void Awake()
    {
        buttonImage = GetComponent<Image>();
    }

}
