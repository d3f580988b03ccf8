/*
 * Moves its icon along the assigned spline, then reports its type to EffectManager and destroys
 * itself.
 */
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    public BGCcMath math { get; set; }

    public EffectManager effectManager { get; set; }

    public PowerUpType powerUpType;

    float time ;


    void Start()
    {
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.position = math.Math.CalcByDistanceRatio(BGCurveBaseMath.Field.Position, time / 3);

        // At 2.9 s the ratio is about 0.97, so the icon stops just short of the curve's end.
        if (time>2.9f)
        {
            effectManager.PowerReachedDest(powerUpType);
            Destroy(gameObject);
        }
    }



}
