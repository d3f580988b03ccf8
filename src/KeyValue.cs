/*
 * Acts as one keyboard key whose label comes from its GameObject's name. Awake shows the name
 * lowercased, ChangeCase switches its case, and a click sends the current label to
 * CodeEntryInputManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KeyValue : MonoBehaviour
{
    TMP_Text keyText;

    private void Awake()
    {
        keyText = GetComponentInChildren<TMP_Text>();
        keyText.text = gameObject.name.ToLower();

        GetComponent<Button>().onClick.AddListener(OnClicked);
    }

    public void ChangeCase(bool isUpper)
    {
        if(isUpper)
        {
            keyText.text = gameObject.name.ToUpper();
        }
        else
        {
            keyText.text = gameObject.name.ToLower();
        }
    }
    void OnClicked()
    {
        CodeEntryInputManager.Instance.OnKeyValue(keyText.text);
        SoundManager.instance?.PlayButtonClick();
    }
}
