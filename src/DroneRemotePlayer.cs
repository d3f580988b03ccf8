/*
 * Plain data holder for one remote participant: received body position and rotation with prior
 * values, avatar, body object, pointer line and seat side.
 */
using UnityEngine;

public class DroneRemotePlayer
{

    public int remoteUserID;
    public bool stillInRoom;

    public CustomAvatar RemoteCustomAvatar;
    public GameObject remotePlayerBody;
    public Vector3 receivedBodyPosition;
    public Vector3 receivedBodyPositionPrior;
    public Quaternion receivedBodyRotation;

    public int sfsUserId;
    public Quaternion receivedBodyRotationPrior;

    public RemoteAvatarLine line;
    public bool isLeft;
}
