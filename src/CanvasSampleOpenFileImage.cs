/*
 * Opens a single-file dialog filtered to png when the attached button is clicked, then loads the
 * chosen file into the assigned RawImage through a coroutine.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileImage : MonoBehaviour, IPointerDownHandler
{
    public RawImage output;

    public void OnPointerDown(PointerEventData eventData)
    {}

    void Start()
    {
        this.GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        var paths = StandaloneFileBrowser.OpenFilePanel("Title", "", ".png", false);
        if (paths.Length > 0)
        {
            // Only the first path is used, turned into an absolute file URI because the loader
            // fetches by URL; an empty result skips loading.
            StartCoroutine(OutputRoutine(new System.Uri(paths[0]).AbsoluteUri));
        }
    }

    private System.Collections.IEnumerator OutputRoutine(string url)
    {
        var loader = new WWW(url);
        // Waits for the download to finish, so the texture is read only after loading completes.
        yield return loader;
        output.texture = loader.texture;
    }
}
