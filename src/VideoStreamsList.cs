/*
 * Fetches the room's video stream list after login and caches it in the static streams field,
 * which all instances share. Failed requests, and replies whose success field is not 1, retry
 * every five seconds in a new coroutine, with no limit on attempts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class VideoStreamsList : MonoBehaviour
{
    public static JSONObject streams;

    void Start()
    {
        SmartfoxManager.onLogin += OnLogin;
    }

    private void OnDestroy()
    {
        SmartfoxManager.onLogin -= OnLogin;
    }

    private void OnLogin()
    {
        // Once streams is set, later logins skip the request.
        if(streams==null)
        {
            StartCoroutine(LoadStreamData());
        }
    }

    private IEnumerator LoadStreamData()
    {
        string url = DroneSettings.GetUrl("VideoStreams", DroneSettings.roomID.ToString());
        
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            // Request and wait for the desired page.
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log("Error");
                yield return new WaitForSeconds(5);
                // The retry runs in a new coroutine while this one finishes and disposes its
                // request; Unity stops it if this component is destroyed.
                StartCoroutine(LoadStreamData());
            }
            else
            {

                JSONObject json = new JSONObject(uwr.downloadHandler.text);
                int success = (int)json["success"].n;
                Debug.Log("success " + success);
                if (success == 1)
                {
                    streams = json["info"];
                }
                else
                {
                    yield return new WaitForSeconds(5);
                    StartCoroutine(LoadStreamData());
                }

            }
        }
        yield return null;

    }
}
