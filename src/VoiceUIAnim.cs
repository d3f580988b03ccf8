/*
 * Fades an image's alpha with voice amplitude. Start hides the image, then subscribes VoiceUpdate
 * to either the local voice event or a left or right remote voice event on
 * GameStateManager.instace. The choice depends on observer status, this image's side and whether
 * the user is the main pilot.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceUIAnim : MonoBehaviour
{
    private Color _animColor;
    private Image _animImage;
    [SerializeField] private bool isLeft;
    // Start is called before the first frame update
    void Start()
    {
        // The image starts fully transparent, so nothing shows until voice data arrives.
        _animImage = GetComponent<Image>();
        _animColor = _animImage.color;
        _animColor.a = 0;
        _animImage.color = _animColor;
        if (DroneSettings.isObserver)
        {
            if (isLeft)
            {
                GameStateManager.instace.remoteVoiceUpdateLeft += VoiceUpdate;
            }
            else
            {
                GameStateManager.instace.remoteVoiceUpdateRight += VoiceUpdate;
            }
        }
        else
        {
            // For non-observers, the local voice drives the left image for the main pilot and the
            // right image otherwise; the opposite side listens to that side's remote event.
            if (isLeft && DroneSettings.isMainPilot || !isLeft && !DroneSettings.isMainPilot)
            {
                GameStateManager.instace.localVoiceUpdate += VoiceUpdate;
            }
            else
            {
                if (isLeft)
                {
                    GameStateManager.instace.remoteVoiceUpdateLeft += VoiceUpdate;
                }
                else
                {
                    GameStateManager.instace.remoteVoiceUpdateRight += VoiceUpdate;
                }
            }
        }
    }
    private void VoiceUpdate(float amplitude)
    {
        if (_animImage != null)
        {
            // Alpha is amplitude * 20, so a level of 0.05 already gives alpha 1.
            _animColor.a = amplitude * 20;
            _animImage.color = _animColor;  
        }
    }
}
