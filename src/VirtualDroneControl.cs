/*
 * Drives one racer's floating label. Each frame it moves and rotates toward the target pose in its
 * RemoteDroneData, shows the race place, and refreshes that drone's distance to its next ring.
 * UpdateCollect flashes the text and background to the highlight colour and back through
 * LeanTween, and the label hides itself after 5 seconds without a data update.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VirtualDroneControl : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer bgRenderer;
    [SerializeField]
    Color highLightColor;
    [SerializeField]
    Color normalColor;

    public TMP_Text droneNameText;
    public TMP_Text dronePosText;
    public Renderer droneRenderer;

    [HideInInspector]
    public RemoteDroneData droneData;
    
   
   
    public void UpdateCollect()
    {
        // Coroutines cannot start on an inactive object, so a hidden label skips the flash.
        if (gameObject.activeSelf)
        {
            StartCoroutine(CollectAnimation());
        }
    }

    IEnumerator CollectAnimation()
    {
        // Waits 1 second, fades to the highlight over 0.1 seconds, holds for about 2 seconds, then
        // fades back over 1 second.
        yield return  new WaitForSeconds(1);
        LeanTween.value(gameObject, normalColor, highLightColor, 0.1f).setOnUpdateColor(UpdateColor);
        yield return new WaitForSeconds(2);
        LeanTween.value(gameObject, highLightColor, normalColor, 1.0f).setOnUpdateColor(UpdateColor);
    }

    void UpdateColor(Color color)
    {
        droneNameText.color = color;
        dronePosText.color = color;
        bgRenderer.color = color;
    }

    private void Update()
    {
        if((Time.time - droneData.timeStamp) > 5.0f)
        {
            gameObject.SetActive(false);
        }

        // lerpTime is used directly as the blend factor, so movement ends about a second after
        // each new target until DroneManager resets it to 0.
        if (droneData.lerpTime > 1.0f)
            return;
        droneData.lerpTime += Time.deltaTime;
        transform.localPosition = Vector3.Lerp(droneData.StartPos, droneData.TargetPos, droneData.lerpTime);
        transform.localRotation = Quaternion.Lerp(transform.localRotation, droneData.TargetRot, droneData.lerpTime);
        dronePosText.text = droneData.pos + "";
        Collectable ring = ClientARObjectManager.instance.GetRing(droneData.sequence);
        if (ring != null)
        {
            droneData.ditanceToNextRing = Vector3.Distance(transform.localPosition,
                 ring.transform.localPosition);
        }
    }
}
