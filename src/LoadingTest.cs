using System.Collections;
using System.Collections.Generic;
using SGCore.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadMenu());
    }

    IEnumerator LoadMenu()
    {
        // Waits five seconds, then loads LoadingScene by name, so that scene must be in the build.
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene("LoadingScene");
    }
}
