// What the user sees of pictures beside their texts: for each active object of that name beside it, where it sits and what it shows.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class Program
{
    // look PATH: the object's local position, rotation and scale, its rect's size, its sprite and colour, and the size of the image it
    // shows; one line for each active object of that name beside it.
    [Command("look")]
    static string Look(string path)
    {
        GameObject go = GameObject.Find(path);
        if (!go)
        {
            return "not found";
        }
        Transform[] all = go.transform.parent ? go.transform.parent.Cast<Transform>().Where(c => c.name == go.name && c.gameObject.activeSelf).ToArray()
            : new[] { go.transform };
        return string.Join("\n", all.Select(Picture));
    }

    static string Picture(Transform t)
    {
        string s = $"position {t.localPosition} rotation {t.localEulerAngles} scale {t.localScale}";
        if (t is RectTransform rect)
        {
            s += $" size {rect.sizeDelta}";
        }
        if (t.GetComponent<Image>() is Image sprite)
        {
            s += $" sprite {sprite.sprite?.name} {sprite.color}";
        }
        Texture image = t.GetComponent<RawImage>()?.texture;
        return s + (image != null ? $" image {image.width}x{image.height}" : "");
    }
}
