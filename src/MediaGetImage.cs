/*
 * Toggles a preview of a media item and keeps the toggle in sync with other clients. A local click
 * flips isOn, sends the new state and, when media exists, requests an item after half a second;
 * the reply arrives through MediaPreview, whose URL LoadTexture downloads into previewImage. A
 * remote toggle only mirrors the icon and panels without requesting, and a download stop hides
 * everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
public class MediaGetImage : MonoBehaviour
{
    [SerializeField] RawImage previewImage;
    [SerializeField] GameObject previewObject, loadingObject;
    [SerializeField] RectTransform iconRectTrans;
    public bool isOn = false;
    /// <summary>
    /// Refreshed from the shared preview object by MediaCountUpdate, at Start and on each
    /// previewUpdate; while totalMedia is zero, turning the preview on requests nothing.
    /// </summary>
    int totalMedia = 0, selectIndex = -1;
    void Start()
    {
        SmartfoxPublicMessages.OnMediaPreview += MediaPreview;
        SmartfoxManager.previewUpdate += MediaCountUpdate;
        SmartfoxPublicMessages.OnMediaDownloadStop += MediaDownloadStop;
        SmartfoxPublicMessages.OnMeadiaRequestSync += MeadiaRequestRemote;
        MediaCountUpdate();
        NoImage();
    }

    private void OnDestroy()
    {
        SmartfoxPublicMessages.OnMediaPreview -= MediaPreview;
        SmartfoxManager.previewUpdate -= MediaCountUpdate;
        SmartfoxPublicMessages.OnMediaDownloadStop -= MediaDownloadStop;
        SmartfoxPublicMessages.OnMeadiaRequestSync -= MeadiaRequestRemote;
    }
    void MediaCountUpdate()
    {
        if(SmartfoxManager.previewSFSO != null){
            totalMedia = SmartfoxManager.previewSFSO.GetInt("tm");
            selectIndex = SmartfoxManager.previewSFSO.GetInt("ci");
            int previewIsOn = SmartfoxManager.previewSFSO.GetInt("pe");
        }
    }
    void MeadiaRequestRemote(bool isOnRemote)
    {
        isOn = isOnRemote;
        if(isOn)
        {
            iconRectTrans.localRotation = Quaternion.Euler(0,0,180);
            if(totalMedia > 0)
            {
                previewObject.SetActive(true);
                loadingObject.SetActive(true);
            }
            
        }
        else
        {
            iconRectTrans.localRotation = Quaternion.identity; 
            previewObject.SetActive(false);

        }
    }
    public void PreviewButtonClicked()
    {
        // Observers cannot toggle the preview, though remote toggles still reach them via
        // MeadiaRequestRemote.
        if(DroneSettings.isObserver)
        {
            return;
        }
        isOn = !isOn;
        SmartfoxManager.instance.sfsPublicMessages.SendMeadiaRequestSync(isOn);
        if(isOn)
        {
            iconRectTrans.localRotation = Quaternion.Euler(0, 0, 180);
            if(totalMedia > 0)
            {
                StartCoroutine(SendRquest());
                previewObject.SetActive(true);
                loadingObject.SetActive(true);
            }
        }
        else
        {
            iconRectTrans.localRotation = Quaternion.identity;
            previewObject.SetActive(false);
        }
    }
    IEnumerator SendRquest()
    {
        yield return new WaitForSeconds(0.5f);
        // Requests with totalMedia - 1, e.g. 4 when totalMedia is 5.
        SmartfoxManager.instance.sfsPublicMessages.SendMeadiaRequest(totalMedia - 1, 1);
    }

    void TextureDownloaded(int index, Texture texture)
    {
        // Each download makes a new texture, so the previous one is destroyed here to free it.
        Destroy(previewImage.texture);
        previewImage.texture = texture;
        previewImage.gameObject.SetActive(true);
        // If the preview was switched off while the download ran, the new texture is stored but
        // the panel stays hidden.
        previewObject.SetActive(isOn);
        selectIndex = index;
        Debug.Log("TextutreDownloaded");
    }
    public void MediaPreview(int index, string url)
    {
        // Replies are ignored while the preview is off, so no download starts.
        if (isOn)
        {
            previewObject.SetActive(true);
            previewImage.gameObject.SetActive(false);
            loadingObject.SetActive(true);
            Debug.Log("TextutreDownloaded data " );
            StartCoroutine(LoadTexture(index, url));
        }
    }

    void NoImage()
    {
        loadingObject.SetActive(false);
        previewObject.SetActive(false);
    }

    IEnumerator LoadTexture(int index, string url)
    {
        Debug.Log(index.ToString() + " " + url);
        using(UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();
            // On any failure both the loading indicator and the preview panel are hidden.
            if(uwr.isNetworkError || uwr.isHttpError) {
                NoImage();
                Debug.Log("preview image" + uwr.error);
            }
            else
            {                
                Texture2D texture = DownloadHandlerTexture.GetContent(uwr);
                loadingObject.SetActive(false);
                TextureDownloaded(index, texture);

            }
        }

    }

    void MediaDownloadStop()
    {
        NoImage();
    }
}
