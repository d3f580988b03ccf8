/*
 * A marker object in the 3D scene. It spins slowly about its vertical axis every frame and glides
 * to any target given to SetTargetPosition over about one second. It shows one title on all of its
 * text fields and switches a highlight on or off. If imageUrl is set before Start, it downloads a
 * texture for the image renderer.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class ARMarker3DItem : MonoBehaviour
{
    public TMP_Text[] descriptionText;
    public string imageUrl;
    public Renderer objectRender, imageRenderer;
    public GameObject selectObject;
    public Color emisiveColor, normalColor;
    Vector3 targetPos, startPos;
    float lerpTime;
    bool isDynamic = false;
    public int id;

    private void Awake()
    {
        startPos = targetPos = transform.localPosition;
    }

    private void Start()
    {
        if (!string.IsNullOrEmpty(imageUrl))
            StartCoroutine(LoadImage(imageUrl));
    }

    public void SetTitle(string str)
    {
        for (int i = 0; i < descriptionText.Length; i++)
            descriptionText[i].text = str;
    }

    public void SetTargetPosition(Vector3 pos)
    {
        // Restarting lerpTime and taking the current position as the new start lets a new target
        // interrupt a glide mid-way without a jump.
        lerpTime = 0;

        startPos = transform.localPosition;
        targetPos = pos;
        isDynamic = true;
    }

    void Update()
    {
        transform.Rotate(new Vector3(0, 20 * Time.deltaTime, 0));

        // lerpTime grows in seconds, so the glide lasts about one second. Lerp clamps t to 1, so a
        // step from 0.99 to 1.01 lands exactly on targetPos, and the test then stops further
        // updates.
        if (isDynamic && lerpTime <= 1)
        {
            lerpTime += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(startPos, targetPos, lerpTime);
        }
    }

    public void SetSelected(bool isSelect)
    {
        if (isSelect)
            selectObject.SetActive(true);
        else
            selectObject.SetActive(false);
    }

    IEnumerator LoadImage(string str)
    {
        using (UnityEngine.Networking.UnityWebRequest uwr = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(str))
        {
            yield return uwr.SendWebRequest();
            // A failed request is only logged, and the material keeps its current texture.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                Texture2D images = UnityEngine.Networking.DownloadHandlerTexture.GetContent(uwr);
                imageRenderer.material.mainTexture = images;
            }
        }
    }
}
