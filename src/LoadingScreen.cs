/*
 * Keeps the screen from sleeping, then loads a menu scene after a 0.1 second wait. The AR menu
 * loads when XRManager.xrType is AR, and every other type gets the PC menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadMenu());
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    IEnumerator LoadMenu()
    {
        yield return new WaitForSeconds(0.1f);

        if (XRManager.xrType == XRType.AR)
        {
            SceneManager.LoadScene("MenuAR");
        }
        else
        {
            SceneManager.LoadScene("MenuPC");
        }
    }
}
