/*
 * Load clears texture, then downloads the logo at brand_logo_img into it; it stays null when no
 * logo is set or the request fails.
 */
using UnityEngine;
using UnityEngine.Networking;

public static class BrandingManager
{
    public static string brand_logo_img = "";
    public static Texture texture;

    public static async void Load()
    {
        texture = null;
        if (string.IsNullOrEmpty(brand_logo_img))
            return;
        string url = brand_logo_img;
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            await uwr.SendWebRequest();
            // A logo address changed mid-download discards this result.
            if (!uwr.isNetworkError && !uwr.isHttpError && url == brand_logo_img)
                texture = DownloadHandlerTexture.GetContent(uwr);
        }
    }
}
