/*
 * Shows one map marker button whose sprite reflects its marker type and whether it is the active
 * marker. Awake caches the Image, so Load and ButtonSelected work once the object has been
 * instantiated; Start then downloads imageUrl into imageTexture if a URL was set before it ran.
 * Load assigns the number text and type, ButtonSelected records the active state, and UpdateImages
 * chooses the sprite from both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

using Network;
using UnityEngine.Networking;
using System.Collections;

public class ARMarkerMapItem : MonoBehaviour , ISelectHandler, IDeselectHandler
{
    Image image;
    [SerializeField]
    Sprite _buttonSelected;
    [SerializeField]
    Sprite buttonNormal;
    [SerializeField]
    Sprite buttonGroundUnit;
    [SerializeField]
    Sprite buttonAdmin;
    [SerializeField]
    Sprite buttonHighlight;

    public Text numberText;
    bool isActive = false;
    bool isSelected = false;

    int type;
    public string description;
    public string placeName;
    public string imageUrl;
    public Texture imageTexture;
    public ARMarker marker;
    void Awake()
    {
        image = GetComponent<Image>();
    }

    private void Start()
    {
        if (!string.IsNullOrEmpty(imageUrl))
        {
            StartCoroutine(LoadImage(imageUrl));
        }
    }

    /// <summary>
    /// On a network or HTTP error the message is logged and imageTexture keeps its previous value;
    /// the request is disposed when the using block ends either way.
    /// </summary>
    IEnumerator LoadImage(string str)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(str))
        {
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
                Debug.Log(uwr.error);
            else
            {
                Texture2D  myTexture = DownloadHandlerTexture.GetContent(uwr);
                imageTexture = myTexture;
            
            }


        }
    }

    public void Load(string titleStr, int t) {
        numberText.text = titleStr;
        type = t;

        // Types 0/1 use the admin sprite and TYPE_STATIC/TYPE_STATIC_IMAGE the ground-unit sprite.
        // Any other type keeps the current sprite until UpdateImages runs, where TYPE_NORMAL maps
        // to normal and the rest fall back to admin.
        if(type == 0 || type == 1) {
            image.sprite = buttonAdmin;
        }else if(type == ARMarkerManager.TYPE_STATIC || type == ARMarkerManager.TYPE_STATIC_IMAGE) {
            image.sprite = buttonGroundUnit;
        }
    }

    public void ButtonSelected(bool active)
    {
        isActive = active;
        UpdateImages();
    }

    void UpdateImages()
    {
        // The active state overrides the type, so every type shows the same selected sprite while
        // active.
        if (isActive)
        {
            image.sprite = _buttonSelected;
        }
        else
        {
            if(type == ARMarkerManager.TYPE_NORMAL)
            {
                image.sprite = buttonNormal;
            }else if(type == ARMarkerManager.TYPE_STATIC || type == ARMarkerManager.TYPE_STATIC_IMAGE)
            {
                image.sprite = buttonGroundUnit;
            }else
            
            image.sprite = buttonAdmin;
        }
    }

    /// <summary>
    /// Losing focus redraws from isActive and type; gaining focus only records the flag and leaves
    /// the sprite as it is.
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        isSelected = false;
        UpdateImages();
    }

    public void OnSelect(BaseEventData eventData)
    {
        isSelected = true;
    }
}
