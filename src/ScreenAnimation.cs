// The audience reaction emojis shown over the screen.
using UnityEngine;

public class ScreenAnimation : MonoBehaviour
{
    public GameObject angry;
    public GameObject like;
    public GameObject love;
    public GameObject haha;
    public GameObject wow;
    public GameObject sad;

    /// <summary>
    /// Sets all six emoji objects in one call, each from its own flag. Any emoji that should be
    /// hidden must be passed false, and several can show at once.
    /// </summary>
    public void SetActiveEmojis(bool isAngry, bool isLike, bool isLove, bool isHaha, bool isWow, bool isSad)
    {
        angry.SetActive(isAngry);
        like.SetActive(isLike);
        love.SetActive(isLove);
        haha.SetActive(isHaha);
        wow.SetActive(isWow);
        sad.SetActive(isSad);
    }
}
