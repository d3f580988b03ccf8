/*
 * Holds the result labels of the end-of-race report behind a static Instance, which OnDestroy
 * clears only if it still points to this object.
 */
using TMPro;
using UnityEngine;

public class RaceEndResults : MonoBehaviour
{
    public static RaceEndResults Instance;

    public TMP_Text status;
    public TMP_Text time;
    public TMP_Text shieldScore;
    public TMP_Text attackScore;
    public TMP_Text positionText;

    // The report stays hidden until a mission ends.
    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}
