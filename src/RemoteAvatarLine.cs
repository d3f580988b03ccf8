/*
 * Animates the far end (index 1) of a remote avatar's pointer line toward new targets.
 */
using UnityEngine;

public class RemoteAvatarLine : MonoBehaviour
{

    public LineRenderer lineRenderer;

	/// <summary>
	/// A value of 1 means no animation is running; it starts at 1, so Update does nothing until
	/// SetEndPoint is called.
	/// </summary>
	float time=1;
    public Vector3 targetEndPoint;
    public Vector3 startPoint;
	// Use this for initialization
	void Awake ()
	{
	lineRenderer = GetComponent<LineRenderer>();
	}
	
    /// <summary>
    /// Snaps the end point with no animation.
    /// </summary>
    public void Reset(Vector3 endPoint)
    {
        targetEndPoint = endPoint;
        startPoint = endPoint;
        lineRenderer.SetPosition(1,endPoint);
    }

    public void SetEndPoint(Vector3 endPont)
    {
        targetEndPoint = endPont;
        time = 0f;
       // Starting from the end point as currently drawn keeps the line continuous when a new
       // target arrives mid-animation.
       startPoint = lineRenderer.GetPosition(1);
    
    }
    // Update is called once per frame
    void Update ()
    {
        if(time<1)
        {
            // Advancing by four times deltaTime completes the move in about 0.25 seconds; the last
            // step may pass 1, which Vector3.Lerp clamps.
            time+=Time.deltaTime*4;
            lineRenderer.SetPosition(1, Vector3.Lerp(startPoint, targetEndPoint, time));
        }

		
	}
}
