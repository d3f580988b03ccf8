/*
 * Moves the CameraController to the next viewpoint on each Fire1 press while the user is an
 * observer. DroneSettings.twoseat selects the viewpoint set. LeanTween moves the position over two
 * seconds while Update slerps the rotation over the same span.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

public class ObserverMovement : MonoBehaviour
{
    Transform targetTrans;
    Vector3 lookPosition = new Vector3(0, 1, 0);
    Transform[] points;
    public Transform[] singleSeatpoints;
    public Transform[] twoSeatpoints;
    int currentPoints;
    float time;
    bool rotateEnable;
    Quaternion fromRotation, toRotation;
    /// <summary>
    /// The point set and target are chosen on each enable, so a twoseat change applies after
    /// re-enabling.
    /// </summary>
    private void OnEnable()
    {
        if (DroneSettings.twoseat)
            points = twoSeatpoints;
        else
            points = singleSeatpoints;
        targetTrans = CameraController.Instance.transform;
    }


    void Update()
    {
        if (!DroneSettings.isObserver)
        {
            return;
        }

        if (Input.GetButtonDown("Fire1"))
        {
            // Presses during a running tween are ignored, so a move cannot be interrupted.
            if (!LeanTween.isTweening(targetTrans.gameObject))
            {
                // The index wraps to 0 past the last point. The first press goes to index 1
                // because currentPoints starts at 0.
                currentPoints++;
                if (currentPoints >= points.Length)
                {
                    currentPoints = 0;
                }
                LeanTween.move(targetTrans.gameObject, points[currentPoints].position, 2f);
                rotateEnable = true;
                fromRotation = targetTrans.rotation;
                toRotation = points[currentPoints].rotation;
                time = 0;
            }
        }

        if (rotateEnable)
        {
            time += Time.deltaTime;
            // t is time divided by 2 seconds to match the tween; e.g. after 1 s the rotation is
            // halfway. Slerp clamps t, so the last frame lands exactly on toRotation.
            targetTrans.rotation = Quaternion.Slerp(fromRotation, toRotation, time / 2);
            if (time > 2)
            {
                rotateEnable = false;
            }
        }
    }
}
