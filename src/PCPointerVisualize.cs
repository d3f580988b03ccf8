/*
 * Draws a line from the controller to whatever the mouse points at and turns the controller to
 * face it. A raycast from the main camera through the cursor sets the far end, and the near end
 * follows the controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PCPointerVisualize : MonoBehaviour
{
    LineRenderer lineRender;

    [SerializeField]
    Transform controllerTransform;

    [SerializeField]
    private LayerMask layerMask;
    void Start()
    {
        lineRender = GetComponent<LineRenderer>();
    }

    void Update()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 100, layerMask))
        {
            lineRender.SetPosition(1, hit.point);
        }
        else
        {
            // On a miss, the far end goes 10 units from the controller along the ray's direction,
            // not from the camera.
            lineRender.SetPosition(1, controllerTransform.position + ray.direction * 10);
        }
        lineRender.SetPosition(0, controllerTransform.position);
        // Faces the far end that was just written.
        controllerTransform.LookAt(lineRender.GetPosition(1));
    }
}
