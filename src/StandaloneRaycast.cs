/*
 * Lets a mouse click act as a pointer click on 3D objects. On left-button down it raycasts from
 * the main camera through the cursor and calls OnPointerClick on the hit object or its direct
 * parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class StandaloneRaycast : MonoBehaviour
{
    public LayerMask layerMask;
    LineRenderer lineRender;

    [SerializeField]
    Transform controllerTransform;
    void Start()
    {

    }

    void Update()
    {
        RaycastHit hit;

        // Only colliders in layerMask within 100 units count.
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100, layerMask))
        {
            var clickable = hit.transform.GetComponent<IPointerClickHandler>();
            if (clickable == null && hit.transform.parent != null)
            {
                clickable = hit.transform.parent.GetComponent<IPointerClickHandler>();
            }
            // The handler gets null event data, so it must not read it.
            if (clickable != null)
                clickable.OnPointerClick(null);
            Debug.Log("You selected the " + hit.transform.name);

        }
    }
    /// <summary>
    /// Enlarges the transform by 20 percent for half a second, then divides back by the same
    /// factor.
    /// </summary>
    IEnumerator ScaleMe(Transform objTr)
    {
        objTr.localScale = objTr.localScale * 1.2f;
        yield return new WaitForSeconds(0.5f);
        objTr.localScale = objTr.localScale / 1.2f;
    }
}
