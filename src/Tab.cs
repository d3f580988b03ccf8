/*
 * One tab button. A click reports its id to its TabControl, and SetActive sets its sprite, shows
 * or hides its page if it has one, and tells a child TabIcon.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tab : MonoBehaviour
{
    public TabControl tabControl;
    public int id;
    [SerializeField] GameObject page;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => tabControl.OnTabSelected(id));
    }

    public void SetActive(bool active, Sprite bg)
    {
        GetComponent<Image>().sprite = bg;
        if (page != null)
            page.SetActive(active);
        TabIcon icon = GetComponentInChildren<TabIcon>();
        if (icon != null)
            icon.TabActive(active);
    }
}
