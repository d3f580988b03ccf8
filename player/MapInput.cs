// What the user sees of a picture beside its text: where it is, how it is turned, scaled and sized, its sprite, colour and texture;
// one line for each active object of that name beside it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class Program
{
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
        string s = $"at {t.localPosition} turned {t.localEulerAngles} scale {t.localScale}";
        if (t is RectTransform rect)
        {
            s += $" size {rect.sizeDelta}";
        }
        if (t.GetComponent<Image>() is Image image)
        {
            s += $" sprite {image.sprite?.name} {image.color}";
        }
        if (t.GetComponent<RawImage>()?.texture is Texture texture)
        {
            s += $" texture {texture.width}x{texture.height}";
        }
        return s;
    }
}
