/*
 * Flies a drone along a spline, waits, flies back and repeats, spinning its four propellers while
 * it moves. The Update state machine shares one time counter across all states. Ready counts up to
 * startWaitTime. Fly counts up to flyTime and maps an eased distance onto the curve. Wait counts
 * up to returnWaitTime. FlyReturn counts down from flyTime to below zero and maps time directly
 * onto the curve.
 */
using UnityEngine;

public class FlyingDrone : MonoBehaviour
{
    [SerializeField] float startWaitTime = 1;
    [SerializeField] float returnWaitTime = 1;

    [SerializeField] float flyTime = 10;
    [SerializeField] BansheeGz.BGSpline.Components.BGCcMath math;
    [SerializeField] Transform propellorFL;    
    [SerializeField] Transform propellorFR;
    [SerializeField] Transform propellorRL;
    [SerializeField] Transform propellorRR;

    float time = 0;
    Quaternion quat;

    DroneState state = DroneState.Ready;

    enum DroneState
    {
        Ready,
        Fly,
        Wait,
        FlyReturn
    }

    // Start is called before the first frame update
    void Start()
    {
        // Starts in Fly, so the first flight skips the startWaitTime pause that later cycles spend
        // in Ready.
        state = DroneState.Fly;
    }

    void UpdateRotation()
    {
        // Spins each propeller 2133 degrees per second about its local Y axis, scaled by frame
        // time.
        var rot = Time.deltaTime * 2133;
        propellorFL.Rotate(0, rot, 0);
        propellorFR.Rotate(0, rot, 0);
        propellorRL.Rotate(0, rot, 0);
        propellorRR.Rotate(0, rot, 0);
    }

    /// <summary>
    /// Quadratic ease-in-out from startValue to startValue + change over duration. The first half
    /// accelerates and the second decelerates. With change and duration both 10, time 2.5 gives
    /// 1.25, time 5 gives 5 and time 10 gives 10.
    /// </summary>
    float ease(float time, float startValue, float change, float duration)
    {
        time /= duration / 2;
        if (time < 1)
        {
            return change / 2 * time * time + startValue;
        }
        time--;
        return -change / 2 * (time * (time - 2) - 1) + startValue;
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case DroneState.Ready:
                time += Time.deltaTime;
                if (time > startWaitTime)
                {
                    state = DroneState.Fly;
                    time = 0;
                }
                break;
            case DroneState.Fly:
                {
                    // Below 2.5 the clock advances at half speed, which stretches the slow start
                    // of the ease further.
                    if (time < 2.5f)
                    {
                        time += Time.deltaTime / 2;
                    }
                    else
                    {
                        time += Time.deltaTime;
                    }
                    var dist = ease(time, 0, flyTime, flyTime);

                    // ease returns 0 to flyTime, so dist/flyTime is a 0 to 1 ratio along the
                    // spline.
                    transform.position = math.Math.CalcByDistanceRatio(BansheeGz.BGSpline.Curve.BGCurveBaseMath.Field.Position, dist/flyTime, false);

                    if (time > flyTime)
                    {
                        state = DroneState.Wait;
                        time = 0;
                    }

                    UpdateRotation();
                }
                break;
            case DroneState.Wait:
                time += Time.deltaTime;
                if(time>returnWaitTime)
                {
                    state = DroneState.FlyReturn;
                    // The return leg counts time down from flyTime and maps it linearly, not
                    // eased, back along the same spline. It runs at full speed until time drops
                    // under 2.5, then at half speed.
                    time = flyTime;
                }
                break;
            case DroneState.FlyReturn:
                if (time < 2.5)
                {
                    time -= Time.deltaTime / 2;
                }
                else
                {
                    time -= Time.deltaTime; 
                }                
                transform.position = math.Math.CalcByDistanceRatio(BansheeGz.BGSpline.Curve.BGCurveBaseMath.Field.Position, time / flyTime, false);

                // Ready then waits startWaitTime before the next outbound flight.
                if (time < 0)
                {
                    state = DroneState.Ready;
                    time = 0;
                }
                UpdateRotation();
                break;
        }
    }
}
