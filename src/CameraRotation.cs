/*
 * Rotates this object with the arrow keys: each held key moves a stored Euler target by 100
 * degrees per second and restarts a one-second blend from the current rotation toward that target.
 */
using UnityEngine;

public class CameraRotation : MonoBehaviour
{
    Vector3 euler;
    Quaternion targetRotation;
    Quaternion startRotation;
    float time;
    void Start()
    {
        euler = transform.eulerAngles;
        startRotation = transform.rotation;
    }

    void initSmooth()
    {
        time = 0;
        targetRotation = Quaternion.Euler(euler);
        startRotation = transform.rotation;
    }
    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if (time < 1)
        {
            // Lerp's third argument is elapsed seconds, so the blend runs over one second and
            // stops updating once time reaches 1.
            transform.rotation = Quaternion.Lerp(startRotation, targetRotation, time);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
           euler.y +=  100 * Time.deltaTime;
            // Every frame a key is held, time goes back to 0 and the blend restarts from the
            // current rotation, so the object trails the target until the keys are released.
            initSmooth();
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            euler.y -= 100 * Time.deltaTime;
            initSmooth();
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            euler.x -= 100 * Time.deltaTime;
            initSmooth();
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            euler.x += 100 * Time.deltaTime;
            initSmooth();
        }
    }
}
