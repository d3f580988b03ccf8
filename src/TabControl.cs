/*
 * Runs the child Tab components as a single-choice group. Init gives each tab a back-reference and
 * its child-order index as its id. Selecting resets every tab to the normal sprite before
 * highlighting the chosen one. OnTabSelected raises OnTabSelect, while SetTabSelected changes the
 * highlight without raising it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TabControl : MonoBehaviour
{
    public Tab[] tabs;
    [SerializeField] private Sprite tabNormalSprite;
    [SerializeField] private Sprite tabHighlightSprite;

    private int tabSelectedId;
    public int TabSelectedId => tabSelectedId;
    private bool isInit;

    /// <summary>
    /// Starts with an empty handler, so raising the event needs no null check.
    /// </summary>
    public event Action<int> OnTabSelect = (a) => { };

    private void Start()
    {
        if (!isInit)
            Init();
    }

    private void Init()
    {
        isInit = true;
        tabs = GetComponentsInChildren<Tab>(true);
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].tabControl = this;
            tabs[i].id = i;
        }
    }

    void OnEnable()
    {
        if (!isInit)
            Init();
    }

    public void OnTabSelected(int tabid)
    {
        // tabSelectedId starts at 0, so selecting tab 0 before any other tab changes nothing.
        if (tabSelectedId != tabid && tabs != null && tabid < tabs.Length)
        {
            for (int i = 0; i < tabs.Length; i++)
            { 
                tabs[i].SetActive(false, tabNormalSprite);
            }

            tabs[tabid].SetActive(true, tabHighlightSprite);
            OnTabSelect(tabid);
            tabSelectedId = tabid;
        }
    }

    public void SetTabSelected(int tabid)
    {
        if (tabSelectedId != tabid && tabs != null)
        {
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i].SetActive(false, tabNormalSprite);
            }

            tabs[tabid].SetActive(true, tabHighlightSprite);
            tabSelectedId = tabid;
        }
    }
}
