// A race ring or disk: passing it counts the ring, a teammate's pass marks it, a rival's pass flashes it.
using System;
using System.Collections;
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public static event Action<Collectable> OnCollect = item => { };

    public int objectId;
    public int type;
    public int sequence;
    public bool isCollected;
    [SerializeField] GameObject highlight;

    public void Collect()
    {
        if (isCollected)
        {
            return;
        }
        isCollected = true;
        OnCollect(this);
        RacingController.instance?.RingCollected(objectId, sequence);
    }

    public void CollecRemote()
    {
        isCollected = true;
    }

    public void UpdateCollect()
    {
        StartCoroutine(Flash());
    }

    IEnumerator Flash()
    {
        highlight.SetActive(true);
        yield return new WaitForSeconds(1);
        highlight.SetActive(false);
    }
}
