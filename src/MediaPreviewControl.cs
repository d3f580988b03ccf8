/*
 * Runs a remote media gallery panel in free flight and discovery modes. It mirrors a shared
 * preview object holding media count, selected index, preview flag and storage location, and shows
 * remaining and total MB for the chosen medium. Non-observers can step through items, request a
 * preview, switch storage and format it. A request goes out through SendMeadiaRequest, the reply
 * arrives as OnMediaPreview with a URL, and a coroutine downloads that URL as a texture into the
 * raw image. OnMediaPreview is subscribed only while the panel is enabled, while the count,
 * storage and download-stop events stay subscribed from Start until OnDestroy.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MediaPreviewControl : MonoBehaviour
{
    [SerializeField]
    private RawImage previewImage;

    [SerializeField]
    private GameObject previewObject;

    [SerializeField]
    private GameObject loadingObject;
    [SerializeField]
    private GameObject noImageObject;

    [SerializeField]
    private ToggleButtonColor internalStorage;
    [SerializeField]
    private ToggleButtonColor sdStorage;

    [SerializeField]
    private TMP_Text StorageText;

    [SerializeField]
    private Image storageIcon;
    [SerializeField]
    private Sprite storageIconInternal;
    [SerializeField]
    private Sprite storageIconSdcard;

    [SerializeField]
    private TMP_Text currentImageIndexText;

    [SerializeField]
    private TMP_Text totalImagesText;

    /// <summary>
    /// Taken from "tm"; while it is 0, preview requests are skipped and the total label shows "NA".
    /// </summary>
    int totalMedia = 0;
    /// <summary>
    /// Zero-based; every label shows it plus one.
    /// </summary>
    int selectIndex;


    /// <summary>
    /// Taken from "ts"; while it is 0, OnSdStorageClicked refuses to switch to SD storage.
    /// </summary>
    int totalspaceSDStorage;


    //( 1 for sd , 0 for internal)
    int storageLocation = 0;

    void Start()
    {
        if (!GameStateManager.IsFreeFlightMode && !GameStateManager.IsDiscoveryMode)
        {
            gameObject.SetActive(false);
            return;
        }
        SmartfoxManager.previewUpdate += MediaCountUpdate;
        SmartfoxPublicMessages.OnMediaDownloadStop += MediaDownloadStop;
        SmartfoxManager.Onstoragedetails += OnStorageDetails;
        // Start runs after the first OnEnable, so this resets to the no-image view even if
        // OnEnable already requested a preview and showed the loading indicator.
        NoImage();
    }

    void OnEnable()
    {
        MediaCountUpdate();
        OnStorageDetails();
        PreviewButtonClicked();
        SmartfoxPublicMessages.OnMediaPreview += MediaPreview;
    }

    void OnDisable()
    {
        SmartfoxPublicMessages.OnMediaPreview -= MediaPreview;
    }

    void OnDestroy()
    {
        SmartfoxManager.previewUpdate -= MediaCountUpdate;
        SmartfoxPublicMessages.OnMediaDownloadStop -= MediaDownloadStop;
        SmartfoxManager.Onstoragedetails -= OnStorageDetails;
    }

    /// <summary>
    /// Reads "tm" as the total, "ci" as the current index, "pe" as the preview flag (1 shows the
    /// preview) and "sl" as the storage location. For example, ci 2 and tm 5 show "3" and "3/5"; tm
    /// 0 shows "NA" and clears the index text.
    /// </summary>
    void MediaCountUpdate()
    {
        if (SmartfoxManager.previewSFSO != null)
        {
            totalMedia = SmartfoxManager.previewSFSO.GetInt("tm");
            selectIndex = SmartfoxManager.previewSFSO.GetInt("ci");
            int previewIsOn = SmartfoxManager.previewSFSO.GetInt("pe");
            storageLocation = SmartfoxManager.previewSFSO.GetInt("sl");
            // UpdateStorageButtons also refreshes the storage text, so the MB figures follow the
            // newly read location.
            UpdateStorageButtons();
            previewObject.SetActive(previewIsOn == 1);

            if (currentImageIndexText != null)
            {
                currentImageIndexText.text = (selectIndex + 1).ToString();
            }

            if (totalImagesText != null)
            {
                totalImagesText.text = (selectIndex + 1).ToString() + "/" + totalMedia.ToString();
                if (totalMedia == 0)
                {
                    totalImagesText.text = "NA";
                    if (currentImageIndexText != null) currentImageIndexText.text = "";
                }
            }
        }
    }

    void OnStorageDetails()
    {
        UpdateStorageText();
    }


    /// <summary>
    /// Shows remaining/total MB for the storage chosen by storageLocation; for example, ri 512 and
    /// ti 4096 give "512/4096 MB" for internal storage. The SD total is cached whichever location
    /// is chosen, and a location other than 0 or 1 leaves the text and icon unchanged.
    /// </summary>
    void UpdateStorageText()
    {

        if (SmartfoxManager.storageSFSO != null)
        {
            int iRemain = SmartfoxManager.storageSFSO.GetInt("ri");
            int iTotal = SmartfoxManager.storageSFSO.GetInt("ti");
            int sRemain = SmartfoxManager.storageSFSO.GetInt("rs");
            totalspaceSDStorage = SmartfoxManager.storageSFSO.GetInt("ts");

            if (storageLocation == 0)
            {//// internal storage
                StorageText.text = iRemain.ToString() + "/" + iTotal.ToString() + " MB";
                storageIcon.sprite = storageIconInternal;
            }
            else if (storageLocation == 1)
            {/// sdcard storage
                StorageText.text = sRemain.ToString() + "/" + totalspaceSDStorage.ToString() + " MB";
                storageIcon.sprite = storageIconSdcard;
            }
        }
    }

    /// <summary>
    /// Keeps the two toggles mutually exclusive; any other location value leaves both as they were.
    /// </summary>
    void UpdateStorageButtons()
    {
        if (storageLocation == 0)
        {
            internalStorage.isOn = true;
            sdStorage.isOn = false;
        }
        else if (storageLocation == 1)
        {
            internalStorage.isOn = false;
            sdStorage.isOn = true;
        }
        UpdateStorageText();
    }


    public void LeftButtonClicked()
    {

        // Stops at the first item. Only the index label changes here; the shown image and the
        // total label wait for the next downloaded preview.
        if (selectIndex > 0)
        {
            selectIndex--;

            if (currentImageIndexText != null)
            {
                currentImageIndexText.text = (selectIndex + 1).ToString();
            }
        }
    }

    public void RightButtonClicked()
    {
        // The upper bound is totalMedia - 1, so with totalMedia 0 no step to the right is
        // possible.
        if (selectIndex < (totalMedia - 1))
        {
            selectIndex++;
            if (currentImageIndexText != null)
            {
                currentImageIndexText.text = (selectIndex + 1).ToString();
            }
        }
    }

    public void PreviewButtonClicked()
    {

        // Observers never send requests, and with no media nothing happens. Otherwise the loading
        // indicator stays up until LoadTexture or NoImage clears it.
        if (DroneSettings.isObserver)
        {
            return;
        }

        if (totalMedia > 0)
        {
            SmartfoxManager.instance.sfsPublicMessages.SendMeadiaRequest(selectIndex, 0);
            loadingObject.SetActive(true);
        }
    }

    public void OnInternalStorageClicked()
    {
        if (DroneSettings.isObserver)
        {
            return;
        }

        // The local state changes at once, alongside the request; a later preview update carrying
        // "sl" overwrites it.
        storageLocation = 0;
        SmartfoxManager.instance.sfsPublicMessages.sendMediaLocation(storageLocation);
        UpdateStorageButtons();
    }

    public void OnSdStorageClicked()
    {
        if (DroneSettings.isObserver)
        {
            return;
        }
        // SD storage becomes selectable only after a storage details update has reported a
        // non-zero SD total.
        if (totalspaceSDStorage != 0)
        {
            storageLocation = 1;
            SmartfoxManager.instance.sfsPublicMessages.sendMediaLocation(storageLocation);
            UpdateStorageButtons();
        }
    }

    /// <summary>
    /// Takes the index of the downloaded item as the selection, so the total label matches the
    /// image actually shown even if the user stepped away while it loaded.
    /// </summary>
    void TextureDownloaded(int index, Texture texture)
    {
        previewImage.texture = texture;
        previewImage.gameObject.SetActive(true);

        if (noImageObject != null)
        {
            noImageObject.SetActive(false);
        }

        selectIndex = index;

        if (totalImagesText != null)
        {
            totalImagesText.text = (selectIndex + 1).ToString() + "/" + totalMedia.ToString();
        }
        Debug.Log("TextutreDownloaded " + index.ToString());
    }

    public void MediaPreview(int index, string url)
    {
        Debug.Log("TextutreDownloaded data " + index.ToString());
        // The coroutine needs this object active, which holds because the handler is subscribed
        // only while the panel is enabled.
        StartCoroutine(LoadTexture(index, url));
    }

    void NoImage()
    {
        loadingObject.SetActive(false);
        if (noImageObject != null)
        {
            noImageObject.SetActive(true);
        }
        previewImage.gameObject.SetActive(false);
    }

    IEnumerator LoadTexture(int index, string url)
    {
        Debug.Log(index + " " + url);
        loadingObject.SetActive(true);

        // The using block disposes the request on both the error path and the success path.
        using (var uwr = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();

            // On failure the panel falls back to the no-image view and hides the previous texture
            // instead of keeping it on screen.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                NoImage();
                Debug.Log("preview image" + uwr.error);
            }
            else
            {
                
                var texure = UnityEngine.Networking.DownloadHandlerTexture.GetContent(uwr);
                loadingObject.SetActive(false);
                TextureDownloaded(index, texure);
            }
        }
    }

    void MediaDownloadStop()
    {
        NoImage();
    }


    /// <summary>
    /// The popup text follows storageLocation when it opens, but FormatMedia reads the location
    /// again on confirm. Any location other than 0 gets the SD wording, yet FormatMedia sends a
    /// format message only for 0 or 1.
    /// </summary>
    public void OnFormatClicked()
    {
        if (DroneSettings.isObserver)
        {
            return;
        }


        if (storageLocation == 0)
        {
            PopupWindowManager.Instance.CreateWindow("Do you want to format internal memory ?", FormatMedia, CancelCallabck);
        }
        else
        {
            PopupWindowManager.Instance.CreateWindow("Do you want to format sd card ?", FormatMedia, CancelCallabck);
        }
    }


    void FormatMedia()
    {
        // The observer check runs again here because this runs later, as the popup's confirm
        // callback.
        if (DroneSettings.isObserver)
        {
            return;
        }


        if (storageLocation == 0)
        {
            ///for internal memory
            SmartfoxManager.instance.SendPublicMessage("formatintern");
        }
        else if (storageLocation == 1)
        {
            /// for external memory
            SmartfoxManager.instance.SendPublicMessage("formatsd");
        }
    }

    /// <summary>
    /// Cancel needs no action; the popup is simply handed this empty callback.
    /// </summary>
    void CancelCallabck()
    {

    }
}
