/*
 * Data container for one avatar snapshot: head and hand positions and rotations, controller type,
 * voice amplitude, input axes, XR type, and a visibility flag.
 */
using UnityEngine;

public class CustomAvatarData {
    public int activeHand;
    public Vector3 origin;
    public Vector3 position;
    public Vector3 rot;
    public Vector3 rightHandPos;
    public Quaternion rightHandRot;
    public Vector3 lefttHandPos;
    public Quaternion lefttHandRot;
    public int hand;
    public ControllerType contrllerType;
    public float voiceAmplitude;
    public Vector3 endPos;
    public float horizontal;
    public float vertical;
    public XRType xrType;
    public bool enableAvatar;
    
}
