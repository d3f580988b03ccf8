/*
 * Exposes 3D and 2D loading canvas groups and a label through a static Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingFade : MonoBehaviour
{
    public CanvasGroup loadingGroup3d;
    public CanvasGroup loadingGroup2d;
    public Text loading2dText;

    public static LoadingFade Instance;

    private void Awake() {
        Instance = this;
    }
}
