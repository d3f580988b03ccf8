/*
 * At start it requests a remote content catalog but only logs the outcome. LoadClicked runs a
 * coroutine that loads the asset whose address is typed in the input field and instantiates it as
 * a child at the local origin. A failed load shows a message in statusText instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using TMPro;

public class AddressableTest : MonoBehaviour
{
    [SerializeField]
    TMP_InputField inputField;

    [SerializeField]
    TMP_Text statusText;

    // Start is called before the first frame update
    void Start()
    {
        Load();
    }

    public async void Load()
    {

        var handle = Addressables.LoadContentCatalogAsync("https://assets.example/unity/Android/catalog_remote.json");
        await handle.Task;
        Debug.Log("loaded catalogs");
        if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
        {
            Debug.Log("loading object");
        }
    }

    /// <summary>
    /// Polls the handle once per frame until it finishes; a null result means the address did not
    /// resolve to a GameObject.
    /// </summary>
    IEnumerator LoadObjectRemote(string address, Vector3 pos, Quaternion rot)
    {
        var handle = Addressables.LoadAssetAsync<GameObject>(address);
        var startTime = Time.time;
        while (!handle.IsDone)
        {
            yield return null;
        }
        if (handle.Result == null)
        {
            statusText.text = "Load failed";
            yield break;
        }
        // Parented to this transform, so the position and rotation below are relative to it.
        GameObject effect = GameObject.Instantiate(handle.Result, transform);
        effect.transform.localPosition = pos;
        effect.transform.localRotation = rot;
    }

    public void LoadClicked()
    {
        StartCoroutine(LoadObjectRemote(inputField.text, new Vector3(0, 0, 0), Quaternion.identity));
    }

}
