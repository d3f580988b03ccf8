/*
 * Turns a left click on the video view into server messages and AR actions. Each frame after
 * takeoff, when play mode allows it, a click inside the video rectangle becomes a ray direction
 * from the virtual camera; if video focus is active, the click position within the panel is also
 * sent as a ScreenClick message. A ray from the main drone that hits a layer in mask 16896 either
 * adds a marker or raises onScreenClicked, depending on the selected mouse function.
 */
using System;
using UnityEngine;
using Sfs2X.Entities.Data;

using Network;

public class PlaceARObject : MonoBehaviour
{
    [SerializeField]
    GameObject bulletPrefab;
    Transform shootingTransform;
    Transform handTransform;



    public static event Action<Vector3, Vector3> onScreenClicked = (a, b) => { };

    private ARObject currentTarget;
    private float objectSelectTime = 0; 


    bool shoot = false;

    Vector3 lastTargetPoint = Vector3.zero;

    private void Start()
    {
        shootingTransform = GameStateManager.instace.mainDrone;
    }

    private void Update()
    {
        // Clicks are ignored before takeoff, after the mission completes, in TourismMode, and
        // for observers.
        if (SmartfoxManager.instance.isTakeOff == false
            || GameStateManager.instace.isMissionCompleted
            || GameStateManager.gameMode == GameStateManager.TourismMode
            || DroneSettings.isObserver
            ) return;

        if (Input.GetMouseButtonDown(0))
        {
            shoot = true;
        }

        Vector3 screenTouch = Vector3.zero;

        if (shoot)
        {

            // Returning here skips the reset at the end, so shoot stays true and the click is
            // retried next frame once the video screen exists.
            if (VideoScreenRect.Instance == null)
            {
                return;
            }

            Vector3 rayTargetDirection = Vector3.zero;

            var videoScreen = VideoScreenRect.Instance.videoScreen;


            Vector2 localCursor = videoScreen.InverseTransformPoint(Input.mousePosition);

            // screenTouch keeps the unscaled local position; only localCursor is divided below.
            screenTouch = localCursor;

            bool isVideoHit = false;


            Vector2 panelCursor = VideoScreenRect.Instance.panel.InverseTransformPoint(Input.mousePosition);

            if (videoScreen.rect.Contains(localCursor))
            {
                localCursor.x = (localCursor.x / (videoScreen.rect.width));
                localCursor.y = (localCursor.y / (videoScreen.rect.height));
                isVideoHit = true;
                rayTargetDirection = GameStateManager.instace.virtualCamera.GetComponent<Camera>().ViewportPointToRay(localCursor).direction;
                Debug.Log(" PC hit" + localCursor.ToString());
            }


            if (MouseFuntionSelection.isVideoFocusActive())
            {

                if (VideoScreenRect.Instance.panel.rect.Contains(panelCursor))
                {

                    // Dividing by half the size makes a point half a panel-width from the local
                    // origin equal 1; e.g. width 800 and local x 200 give 0.5.
                    var xx = panelCursor.x / (VideoScreenRect.Instance.panel.rect.width * 0.5f);
                    var yy = panelCursor.y / (VideoScreenRect.Instance.panel.rect.height * 0.5f);

                    Debug.Log("  hit% " + xx.ToString() + "  " + yy.ToString());

                    ISFSObject screenClick = new SFSObject();
                    screenClick.PutFloat("x", xx);
                    screenClick.PutFloat("y", yy);

                    NetworkManager.Instance.SendPublicMessage("ScreenClick", screenClick);

                }
            }





            if (isVideoHit)
            {
                var bullet = bulletPrefab;

                var pos = shootingTransform.position;
                // The ray origin is raised to at least 1 unit of height.
                if (shootingTransform.position.y < 1.0f)
                {
                    pos.y = 1.0f;
                }

                if (Physics.Raycast(pos, rayTargetDirection, out RaycastHit groundHit, Mathf.Infinity, 16896))
                {
                    lastTargetPoint = groundHit.point;

                    Debug.Log("  ground hit");

                    if (MouseFuntionSelection.isAddMakerActive())
                    {
                        // Hit points are passed on in arParent's local space, not world space.
                        ARMarkerManager.AddMarker(ClientARObjectManager.instance.arParent.InverseTransformPoint(groundHit.point));

                    }
                    else
                    {
                        onScreenClicked(screenTouch, ClientARObjectManager.instance.arParent.InverseTransformPoint(groundHit.point));
                    }

                }
            }
        }

        shoot = false;

    }
}
