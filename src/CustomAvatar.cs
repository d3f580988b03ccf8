/*
 * Applies one snapshot of a remote user's avatar data to this rig. A disabled avatar hides the
 * whole object. Otherwise the rig is placed (in AR only), the head is turned, and each hand is
 * shown or hidden from a bit mask.
 */
using UnityEngine;

public class CustomAvatar : MonoBehaviour
{
    public Transform head;
    public Transform rightHand;
    public Transform leftHand;
    public RemoteAvatarLine line;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetAvatarData(CustomAvatarData data, bool isAR)
    {
        SetActive(data.enableAvatar);
        if (!data.enableAvatar)
            return;
        if (isAR)
            transform.position = data.origin + data.position;
        head.localRotation = Quaternion.Euler(data.rot);
        // Bit 0 of hand marks the right hand and bit 1 the left, so hand 3 shows both and hand 2
        // shows only the left.
        SetHand(rightHand, (data.hand & 0x1) != 0, data.rightHandPos, data.rightHandRot);
        SetHand(leftHand, (data.hand & 0x2) != 0, data.lefttHandPos, data.lefttHandRot);
        if (line != null)
            line.SetEndPoint(data.endPos);
    }

    static void SetHand(Transform hand, bool present, Vector3 position, Quaternion rotation)
    {
        hand.gameObject.SetActive(present);
        hand.localPosition = position;
        hand.rotation = rotation;
    }
}
