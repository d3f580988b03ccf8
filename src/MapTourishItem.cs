/*
 * Drives one entry in a map list. Load sets its title and image URL, Start downloads that image
 * into imageTexture, and ButtonSelected swaps the background sprite for the selected or normal
 * look.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MapTourishItem : MonoBehaviour
{
    [SerializeField] Image _image;
    [SerializeField] Sprite _buttonSelected;
    [SerializeField] Sprite _buttonNormal;

    public Button mapButton;
    public Text numberText;
    public RawImage locationImage;
    public string description;
    public string placeName;
    public string imageUrl;
    public Texture imageTexture;

    // Start is called before the first frame update
    void Start()
    {
        // Fetches whatever imageUrl holds when Start runs, so Load must be called before then for
        // its URL to be used.
        StartCoroutine(LoadImage(imageUrl));
    }

    public void Load(string titleStr, string url)
    {
        imageUrl = url;
        numberText.text = titleStr;
    }

    public void ButtonSelected(bool active)
    {
        if(active)
        {
            _image.sprite = _buttonSelected;
        }
        else
        {
            _image.sprite = _buttonNormal;
        }
    }

    IEnumerator LoadImage(string str)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(str))
        {
            yield return uwr.SendWebRequest();

            // A failed download is only logged, and imageTexture keeps its previous value.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {       
                Texture2D texture = DownloadHandlerTexture.GetContent(uwr);
                imageTexture = texture;
            }
        }
    }
}
