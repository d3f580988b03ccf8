/*
 * Keeps running power, health and ammo gauge values and shows each pickup on two UI sets, the flat
 * screen and the 360 screen, which are updated together. EffectManager.PowerReachedDest finds this
 * component with FindObjectOfType and calls UpdatePowerUp.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The starting values come from the Inspector. Nothing here resets them, so the gauges only
    /// grow for this component's lifetime.
    /// </summary>
    [SerializeField]
    float powerValue, healthValue, ammoValue;

    [Header("Flat screen")]
    [SerializeField]
    PowerUpCollect powerCollect, healthCollect, ammoCollect;

    [SerializeField]
    SpriteRenderer recGlowLeft,recGlowRight;

    [Header("360 screen")]
    [SerializeField]
    PowerUpCollect powerCollect360, healthCollect360, ammoCollect360;

    [SerializeField]
    SpriteRenderer recGlowLeft360,recGlowRight360;

    /// <summary>
    /// colorSocial tints only the left glows; the other three colors tint the right glows.
    /// </summary>
    [SerializeField]
    Color colorPower, colorHealth, colorAmmo, colorSocial;

    /// <summary>
    /// Power, health and ammo each add 0.05 to their own gauge with no cap here, so 20 pickups
    /// reach 1.0. Any other type only flashes the left glow. The flat and the 360 screen's gauges
    /// and glows change together.
    /// </summary>
    public void UpdatePowerUp(PowerUpType powerType)
    {
        if (powerType == PowerUpType.Power)
        {
            recGlowRight.color = colorPower ;
            recGlowRight360.color = colorPower ;
            // Tweens alpha to 1 over 0.3 s and, with one ping-pong loop, back to its starting
            // alpha, about 0.6 s in all.
            LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
            LeanTween.alpha(recGlowRight360.gameObject, 1, 0.3f).setLoopPingPong(1);
            powerValue += 0.05f;
            // UpdateFill receives the same running total on both screens, so the two cannot drift
            // apart.
            powerCollect.UpdateFill(powerValue);
            powerCollect360.UpdateFill(powerValue);
        }
        else if (powerType == PowerUpType.Health)
        {
            recGlowRight.color = colorHealth ;
            recGlowRight360.color = colorHealth ;
            LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
            LeanTween.alpha(recGlowRight360.gameObject, 1, 0.3f).setLoopPingPong(1);
            healthValue += 0.05f;
            healthCollect.UpdateFill(healthValue);
            healthCollect360.UpdateFill(healthValue);
        }
        else if (powerType == PowerUpType.Ammo)
        {
            recGlowRight.color = colorAmmo ;
            recGlowRight360.color = colorAmmo ;
            LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
            LeanTween.alpha(recGlowRight360.gameObject, 1, 0.3f).setLoopPingPong(1);
            ammoValue += 0.05f;
            ammoCollect.UpdateFill(ammoValue);
            ammoCollect360.UpdateFill(ammoValue);
        }else{
            recGlowLeft.color = colorSocial;
            recGlowLeft360.color = colorSocial;
            LeanTween.alpha(recGlowLeft.gameObject, 1, 0.3f).setLoopPingPong(1);
            LeanTween.alpha(recGlowLeft360.gameObject, 1, 0.3f).setLoopPingPong(1);
        }
    }

   
}
