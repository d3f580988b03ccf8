/*
 * Moves the attached camera rig between fixed seat positions in its parent's space, choosing
 * separate offsets for AR and non-AR modes from XRManager.xrType. A static Instance, set in Awake,
 * lets other code reach the rig's transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    public static CameraController Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Returns the transform of whichever controller ran Awake last; if none has run yet, Instance
    /// is null and this throws a NullReferenceException.
    /// </summary>
    public static Transform GetPlayerTransform()
    {
        return Instance.transform;
    }

    public void PlaceInLeftSeat()
    {
        if(XRManager.xrType == XRType.AR)
        {
            transform.localPosition = new Vector3(-0.72f, 0, -0.373f);
        }
        else
        {
            transform.localPosition = new Vector3(0, 0.46f, -0.373f);
        }
    }
    public void PlaceInRightSeat()
    {
        if(XRManager.xrType == XRType.AR)
        {
            transform.localPosition = new Vector3(0.72f, 0, -0.373f);
        }
        else
        {
            transform.localPosition = new Vector3(0.72f, 0.46f, -0.373f);
        }
    }
    public void PlaceInBackSeat()
    {
        if(XRManager.xrType == XRType.AR)
        {
            transform.localPosition = new Vector3(0.311f, 0.00f, -1.143f);
            
        }
        else
        {
            transform.localPosition = new Vector3(0.311f, 0.819f, -1.143f);
        }
        
    }

    public void PlaceInCodeEntrySeat()
    {
        if (XRManager.xrType == XRType.AR)
        {
            transform.localPosition = new Vector3(0.05f, 0.65f, -0.3f);
        }
        else
        {
            transform.localPosition = new Vector3(0.09f, 0.583f, -0.21f);
            // Only this seat sets a rotation, and it is a world rotation; the other seat methods
            // leave rotation unchanged, so this tilt stays after moving to another seat.
            transform.rotation = Quaternion.Euler(13.3f, 0, 0);
        }

    }
}
