/*
 * Draws freehand lines on a UI panel with the mouse and mirrors them to other users over "line"
 * network messages. Update turns mouse input into a local stroke through AddStartPoint and
 * AddMousePosition, and SendCurrentLine broadcasts the whole stroke after each accepted point and
 * once more on release. OnLineDrawEvent rebuilds each sender's stroke from those messages. Points
 * travel divided by half the video panel's width and height, and the receiving side multiplies
 * them back, so strokes fit panels of different sizes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ralveLix
{
    public class LineDrawManager : MonoBehaviour
    {

        /// <summary>
        /// Remote strokes keyed by sender user Id, so each sender has at most one live line here.
        /// </summary>
        private Dictionary<int, UILineRenderer> activeLines = new Dictionary<int, UILineRenderer>();
        /// <summary>
        /// The local stroke being drawn; it is only meaningful while lineActive is true.
        /// </summary>
        private UILineRenderer lineRenderer;
        private bool lineActive;
        private Vector2 lastPosition;
        [SerializeField] private GameObject uiLine;
        private RectTransform lineParentRectTransform;
        private bool triggerDown;
        private bool isDragged;

        void Start()
        {
            lineParentRectTransform = GetComponent<RectTransform>();
            Network.NetworkManager.Instance.AddMessageListener("line", OnLineDrawEvent);
        }

        void OnDestroy()
        {
            Network.NetworkManager.Instance.RemoveMessageListener("line", OnLineDrawEvent);
        }

        /// <summary>
        /// OnLineDrawEvent
        /// </summary>
        /// <param name="evt"></param>
        private void OnLineDrawEvent(Sfs2X.Core.BaseEvent evt)
        {
            // Incoming lines are ignored while this user lacks control and is in local view;
            // Update also clears existing ones in that state.
            if (!DroneSettings.canControl && Camera360Controls.IsLocalView())
            {
                return;
            }

            Sfs2X.Entities.User sender = (Sfs2X.Entities.User)evt.Params["sender"];
            Sfs2X.Entities.Data.SFSObject dataObj = (Sfs2X.Entities.Data.SFSObject)evt.Params["data"];
            bool isLeft = dataObj.GetBool("isLeft");
            bool active = dataObj.GetBool("active");
            Sfs2X.Entities.Data.ISFSArray pointArr = dataObj.GetSFSArray("points");
            UILineRenderer tempLineRenderer;

            // A sender's existing line is reused, and each message replaces its points completely
            // rather than appending to them.
            if (activeLines.ContainsKey(sender.Id))
            {
                tempLineRenderer = activeLines[sender.Id];
            }
            else
            {
                tempLineRenderer = Instantiate(uiLine, transform).GetComponent<UILineRenderer>();
                activeLines.Add(sender.Id, tempLineRenderer);
                // The sender sets isLeft from isMainPilot, so lines from anyone other than the
                // main pilot get rightColor, which matches the local coloring in AddStartPoint.
                if (!isLeft)
                {
                    tempLineRenderer.color = DroneSettings.rightColor;
                }
                tempLineRenderer.SetMaterialDirty();
            }

            tempLineRenderer.points.Clear();
            float xMultiplier = VideoScreenRect.Instance.panel.rect.width * 0.5f;
            float yMultiplier = VideoScreenRect.Instance.panel.rect.height * 0.5f;
            // Points arrive as a flat x,y list, and integer division drops a trailing odd value.
            // For example, on an 800-wide panel an x of 0.5 becomes 0.5 × 400 = 200.
            for (int i = 0; i < pointArr.Count / 2; i++)
            {
                int index = i * 2;
                tempLineRenderer.points.Add(new Vector2((float)pointArr.GetDouble(index) * xMultiplier, (float)pointArr.GetDouble(index + 1) * yMultiplier));
            }
            tempLineRenderer.SetVerticesDirty();

            // An inactive message ends the stroke: the line fades out after one second and the
            // dictionary entry is dropped, so the sender's next message creates a new line.
            if (!active)
            {
                Destroy(tempLineRenderer.gameObject, 1f);
                activeLines.Remove(sender.Id);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!DroneSettings.canControl && Camera360Controls.IsLocalView())
            {
                if (activeLines.Count > 0)
                {
                    foreach (var line in activeLines.Values)
                    {
                        Destroy(line.gameObject, 1f);
                    }
                    activeLines.Clear();
                }
                return;
            }

            // A stroke under way runs on to its mouse-up, even if drawing was turned off meanwhile.
            if (!MouseFuntionSelection.isDrawingActive() && !lineActive)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // On the press frame GetMouseButton is true as well, but AddMousePosition then
                // adds nothing because the distance from the start point is zero.
                AddStartPoint(Input.mousePosition);
            }
            if (Input.GetMouseButton(0))
            {
                if (lineActive)
                {
                    AddMousePosition(Input.mousePosition);
                }
                else
                {
                    // Retries the start while the button is held, so a drag that began outside the
                    // panel starts a line once it enters the panel.
                    AddStartPoint(Input.mousePosition);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (lineActive)
                {
                    // The destroy is delayed, so lineRenderer's points can still be read by
                    // SendCurrentLine, which sends active=false so receivers remove the line too.
                    Destroy(lineRenderer.gameObject, 1f);
                    lineActive = false;

                    SendCurrentLine();
                }
            }

        }

        private IEnumerator SendLineEnd()
        {
            yield return new WaitForSeconds(0.1f);
            SendCurrentLine();
        }

        private void SendCurrentLine()
        {

            Sfs2X.Entities.Data.ISFSObject dataObj = new Sfs2X.Entities.Data.SFSObject();
            dataObj.PutBool("isLeft", DroneSettings.isMainPilot);
            dataObj.PutBool("active", lineActive);

            Sfs2X.Entities.Data.ISFSArray pointArr = new Sfs2X.Entities.Data.SFSArray();

            float xMultiplier = VideoScreenRect.Instance.panel.rect.width * 0.5f;
            float yMultiplier = VideoScreenRect.Instance.panel.rect.height * 0.5f;
            // This divides by the same half-dimensions the receiver multiplies by; a local x of
            // 200 on an 800-wide panel is sent as 0.5.
            for (int i = 0; i < lineRenderer.points.Count; i++)
            {
                pointArr.AddDouble(lineRenderer.points[i].x / xMultiplier);
                pointArr.AddDouble(lineRenderer.points[i].y / yMultiplier);
            }
            dataObj.PutSFSArray("points", pointArr);
            Network.NetworkManager.Instance.SendPublicMessage("line", dataObj);
        }

        /// <summary>
        /// AddStartPoint
        /// </summary>
        /// <param name="mousePos"></param>
        private void AddStartPoint(Vector3 mousePos)
        {
            var pos = lineParentRectTransform.InverseTransformPoint(mousePos);

            // Clicks outside the parent's rect leave lineActive false, so no stroke starts.
            if (!lineParentRectTransform.rect.Contains(pos)) return;

            lineActive = true;
            lineRenderer = Instantiate(uiLine, transform).GetComponent<UILineRenderer>();
            lineRenderer.points.Clear();
            if (!DroneSettings.isMainPilot)
            {
                lineRenderer.color = DroneSettings.rightColor;
            }
            Vector2 linePos = lineRenderer.GetComponent<RectTransform>().InverseTransformPoint(mousePos);
            lineRenderer.points.Add(linePos);
            lastPosition = linePos;

            lineRenderer.SetMaterialDirty();

            return;
        }

        private void AddMousePosition(Vector3 mousePos)
        {
            Vector2 pos = lineRenderer.rectTransform.InverseTransformPoint(mousePos);
            if (!lineRenderer.rectTransform.rect.Contains(pos)) return;

            // A point is kept only after the mouse moves more than 10 local units, which limits
            // both the point count and the message rate. Each kept point resends the full point
            // list.
            if (Vector3.Distance(lastPosition, pos) > 10)
            {
                lastPosition = pos;
                lineRenderer.points.Add(pos);
                lineRenderer.SetVerticesDirty();

                //send currentline
                SendCurrentLine();

            }
        }
    }
}
