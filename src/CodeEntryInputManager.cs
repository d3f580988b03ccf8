/*
 * Drives an on-screen keyboard for two text fields, a passcode and a password. Each key component
 * calls OnKeyValue through the static Instance, and the text goes to whichever field
 * isPasscodeSelected points at. Tab or the two field click handlers switch the active field and
 * restyle both fields through UpdateColor. The caps toggle relabels every key, and the next button
 * appears only while both fields hold text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class CodeEntryInputManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start and read by KeyValue.OnClicked, so key clicks rely on this component
    /// having started.
    /// </summary>
    public static CodeEntryInputManager Instance;
    public TMP_InputField passCodeInput;
    public TMP_InputField passwordInput;
    public Image capsLockImage;
    public Sprite capsLockOnSprite;
    public Sprite capsLockOffSprite;

    public GameObject nextButton;
    public GameObject alphabetObject;

    KeyValue[] keyValues;
    bool isCapsLocked = false;
    /// <summary>
    /// Picks which field receives typed characters and backspaces. True targets the passcode field.
    /// </summary>
    bool isPasscodeSelected = true;

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        passCodeInput.Select();
        // Collects the key components once under the alphabet object, so OnCapslockPressed can
        // relabel each one. By default GetComponentsInChildren skips inactive children, and keys
        // added later are not included.
        keyValues = alphabetObject.GetComponentsInChildren<KeyValue>();
        UpdateColor();

    }

    public void OnKeyValue(string character)
    {
        if (isPasscodeSelected)
        {
            passCodeInput.text += character;
        }
        else
        {
            passwordInput.text += character;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Keyboard.current != null && Keyboard.current.tabKey.wasPressedThisFrame)
        {
            isPasscodeSelected = !isPasscodeSelected;
            UpdateColor();

        }

        // Checked every frame, so the next button follows typing, backspace and clearing. It shows
        // only while neither field is empty.
        if(passCodeInput.text !="" && passwordInput.text != "")
        {
            nextButton.SetActive(true);
        }
        else
        {
            nextButton.SetActive(false);
        }
    }

    /// <summary>
    /// Whites the active field and greys the other, then activates the active field so it takes
    /// keyboard input.
    /// </summary>
    void UpdateColor()
    {
        if (isPasscodeSelected)
        {
            passCodeInput.GetComponent<Image>().color = Color.white;
            passwordInput.GetComponent<Image>().color = Color.grey;
            passCodeInput.ActivateInputField();
        }
        else
        {
            passCodeInput.GetComponent<Image>().color = Color.grey;
            passwordInput.GetComponent<Image>().color = Color.white;
            passwordInput.ActivateInputField();
        }
    }

    public void OnPasscodeClicked()
    {
        isPasscodeSelected = true;
        UpdateColor();
        SoundManager.instance?.PlayButtonClick();
    }
    public void OnPasswordClicked()
    {
        isPasscodeSelected = false;
        UpdateColor();
        SoundManager.instance?.PlayButtonClick();
    }

    public void OnCapslockPressed()
    {
        isCapsLocked = !isCapsLocked;
        capsLockImage.sprite = isCapsLocked ? capsLockOnSprite : capsLockOffSprite;
        // OnKeyValue appends each key's label, so characters typed after this toggle come out in
        // the new case.
        foreach(KeyValue value in keyValues)
        {
            value.ChangeCase(isCapsLocked);
        }
        SoundManager.instance?.PlayButtonClick();
    }

    public void OnBackSpacePressed()
    {
        if(isPasscodeSelected)
        {
            // An empty field is left alone, so Substring never receives a length of -1.
            if (passCodeInput.text.Length > 0)
            {
                passCodeInput.text = passCodeInput.text.Substring(0, passCodeInput.text.Length - 1);
            }
        }
        else
        {
            if (passwordInput.text.Length > 0)
            {
                passwordInput.text = passwordInput.text.Substring(0, passwordInput.text.Length - 1);
            }
        }
        SoundManager.instance?.PlayButtonClick();
    }
}
