/*
 * Serializes the local player's head, hand, controller, voice, pointer and placement state into a
 * fixed 139-byte packet, sends it through SmartfoxManager under the key "da", and decodes incoming
 * packets of the same layout into the matching remote AvatarUser. The constructor hooks
 * SmartfoxManager seat events, so remote avatars are added on the left or right seat, and a
 * placeholder left pilot with id -1 is added or removed. After each send the same values are
 * copied into the static localAvatarData and localAvatarDataUpdate is raised, so local listeners
 * see what was transmitted. The writer and the reader must keep the same field order and VERSION.
 */
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;

public class AvatarDataManager
{
    /// <summary>
    /// Byte size of one packet: 12 bytes of header ints, 68 for head rotation and both hands, 8 for
    /// hand flags and controller type, 24 for voice, pointer end and input, 2 single bytes, 24 for
    /// origin and position and 1 for the XR type, which totals 139.
    /// </summary>
    const int DATA_LENGTH = 139;
    public static CustomAvatarData localAvatarData = new CustomAvatarData();
    /// <summary>
    /// Starts with an empty handler so it can be invoked without a null check, even when nobody
    /// subscribes.
    /// </summary>
    public static event Action localAvatarDataUpdate = () => { };

    /// <summary>
    /// First uint of every packet; receivers drop any packet whose value differs, so both sides
    /// must change it together whenever the layout changes.
    /// </summary>
    const uint VERSION = 5;
    public AvatarDataManager()
    {
        SmartfoxManager.onLeftUserUpdate += LeftUserUpdate;
        SmartfoxManager.onRightUserUpdate += RightUserUpdate;
        SmartfoxManager.OnLeftPilotDummy += OnLeftPilotDummy;

    }

    /// <summary>
    /// A LeftPilotDummy value of 1 creates a left-seat remote user with id -1, avatar 0 and this
    /// client's platform type; any other value removes that id.
    /// </summary>
    void OnLeftPilotDummy()
    {
        if (SmartfoxManager.LeftPilotDummy == 1)
        {
            AvatarManager.Instance.AddRemoteUser(-1, 0, true,DroneSettings.platformType);
        }
        else
        {
            AvatarManager.Instance.RemoveRemoteUser(-1);
        }
    }
    public void LeftUserUpdate(int userId, string name, int avatarId, int platformType)
    {
        Debug.Log("avatar left " + userId);
        // An empty name adds nothing, and this handler never removes an avatar; the true argument
        // marks the left seat, where RightUserUpdate passes false.
        if (name != "")
        {
            AvatarManager.Instance.AddRemoteUser(userId, avatarId, true, platformType);
        }
    }
    public void RightUserUpdate(int userId, string name, int avatarId, int platformType)
    {
        Debug.Log("avatar right " + userId);
        if (name != "")
        {
            AvatarManager.Instance.AddRemoteUser(userId, avatarId, false, platformType);
        }
    }
    public void SendAvatarUpdateCustom(int userID, Vector3 origin, Vector3 position, Vector3 headRotation, Transform rightHand, Transform leftHand, Vector3 positionOffset, float voiceAplitude,ControllerType contrllerType,Vector3 lineEnd, bool avatarEnable)
    {
        // Nothing is sent or stored in localAvatarData while roomJoinTime is below 1.
        if(SmartfoxManager.instance.roomJoinTime<1)
        {
            return;
        }
        byte[] rawAvatarData = new byte[DATA_LENGTH];
        Vector3 rightHandPos = Vector3.zero;
        Quaternion rightHandRot = Quaternion.identity;

        Vector3 leftHandPos = Vector3.zero;
        Quaternion leftHandRot = Quaternion.identity;

        // Bit flags for the hands that were supplied: 0x1 is right and 0x2 is left, so both hands
        // give 3 and none gives 0. A missing hand is sent at the zero position with identity
        // rotation.
        int handActive = 0;
        if (rightHand != null)
        {
            // Positions are taken relative to the hand's parent, while rotations are world-space.
            rightHandPos = rightHand.localPosition;
            rightHandRot = rightHand.rotation;

            handActive |= 0x1;
        }

        if (leftHand != null)
        {
            leftHandPos = leftHand.localPosition;
            leftHandRot = leftHand.rotation;

            handActive |= 0x2;
        }


        int offset = 0;
        // activeHand and HorizontalInput keep fixed values here (2 and zero) but still take their
        // slots in the layout.
        int activeHand = 2;

        Vector2 HorizontalInput = Vector2.zero;

        // Field order fixes the offsets the reader uses; for example, the right-hand position
        // starts at byte 24 and the hand flags at byte 80.
        PackUInt32(VERSION, rawAvatarData, ref offset);
        PackUInt32((uint)userID, rawAvatarData, ref offset);
        PackUInt32((uint)activeHand, rawAvatarData, ref offset);
        PackFloat(headRotation.x, rawAvatarData, ref offset); PackFloat(headRotation.y, rawAvatarData, ref offset); PackFloat(headRotation.z, rawAvatarData, ref offset);
        PackFloat(rightHandPos.x, rawAvatarData, ref offset); PackFloat(rightHandPos.y, rawAvatarData, ref offset); ; PackFloat(rightHandPos.z, rawAvatarData, ref offset);
        PackFloat(rightHandRot.x, rawAvatarData, ref offset); PackFloat(rightHandRot.y, rawAvatarData, ref offset); PackFloat(rightHandRot.z, rawAvatarData, ref offset); PackFloat(rightHandRot.w, rawAvatarData, ref offset);

        PackFloat(leftHandPos.x, rawAvatarData, ref offset); PackFloat(leftHandPos.y, rawAvatarData, ref offset); ; PackFloat(leftHandPos.z, rawAvatarData, ref offset);
        PackFloat(leftHandRot.x, rawAvatarData, ref offset); PackFloat(leftHandRot.y, rawAvatarData, ref offset); PackFloat(leftHandRot.z, rawAvatarData, ref offset); PackFloat(leftHandRot.w, rawAvatarData, ref offset);

        PackUInt32((uint)handActive, rawAvatarData, ref offset);
        PackUInt32((uint)contrllerType, rawAvatarData, ref offset);

        PackFloat(voiceAplitude, rawAvatarData, ref offset);
        PackFloat(lineEnd.x, rawAvatarData, ref offset);
        PackFloat(lineEnd.y, rawAvatarData, ref offset);
        PackFloat(lineEnd.z, rawAvatarData, ref offset);
        PackFloat(HorizontalInput.x, rawAvatarData, ref offset);
        PackFloat(HorizontalInput.y, rawAvatarData, ref offset);
        // Single bytes at offsets 112 (the avatar id, cut to its low 8 bits) and 113 (1 when
        // avatarEnable is set, else 0).
        rawAvatarData[offset] = (byte)DroneSettings.AvatarId;
        offset += 1;
        rawAvatarData[offset] = (byte)((avatarEnable) ? 1 : 0);
        offset += 1;
        // In Normal XR mode the position is zeroed before it is packed and before it is stored
        // locally, so the sent and local copies agree.
        if (XRManager.xrType == XRType.Normal)
            position = Vector3.zero;
        PackFloat(origin.x, rawAvatarData, ref offset); PackFloat(origin.y, rawAvatarData, ref offset); PackFloat(origin.z, rawAvatarData, ref offset);
        PackFloat(position.x, rawAvatarData, ref offset); PackFloat(position.y, rawAvatarData, ref offset); PackFloat(position.z, rawAvatarData, ref offset);
        // The last byte, at offset 138, carries the XR mode; after it, offset equals DATA_LENGTH.
        rawAvatarData[offset] = (byte)XRManager.xrType;
        offset += 1;

        ISFSObject sfso = new SFSObject();
        ByteArray byteArray = new ByteArray(rawAvatarData);
        // GetRemotePackets reads the packet back through the same "da" key.
        sfso.PutByteArray("da", byteArray);

        SmartfoxManager.instance.SendExtentionResponce("$Udp.av", sfso, SmartfoxManager.instance.udpIntialized);

 
        localAvatarData.rot = headRotation;
        localAvatarData.hand = handActive;
        localAvatarData.contrllerType = contrllerType;
        localAvatarData.activeHand = activeHand;
        localAvatarData.rightHandPos = rightHandPos;
        localAvatarData.rightHandRot = rightHandRot;
        localAvatarData.lefttHandPos = leftHandPos;
        localAvatarData.lefttHandRot  = leftHandRot; ;
        localAvatarData.voiceAmplitude = voiceAplitude;

        localAvatarData.horizontal = HorizontalInput.x;
        localAvatarData.vertical = HorizontalInput.y;
        localAvatarData.endPos = lineEnd;
        localAvatarData.origin = origin;
        localAvatarData.position = position;
        localAvatarData.enableAvatar = avatarEnable;

        // Raised after every send, but not on the early return above.
        localAvatarDataUpdate();


    }
    /// <summary>
    /// BitConverter writes in the machine's byte order; the reader also uses BitConverter, so both
    /// ends must share that order.
    /// </summary>
    void PackFloat(float f, byte[] buf, ref int offset)
    {
        System.Buffer.BlockCopy(BitConverter.GetBytes(f), 0, buf, offset, 4);
        offset += 4;
    }

    void PackULong(ulong u, byte[] buf, ref int offset)
    {
        System.Buffer.BlockCopy(BitConverter.GetBytes(u), 0, buf, offset, 8);
        offset += 8;
    }

    void PackUInt32(uint u, byte[] buf, ref int offset)
    {
        System.Buffer.BlockCopy(BitConverter.GetBytes(u), 0, buf, offset, 4);
        offset += 4;
    }
    public void GetRemotePackets(ISFSObject sfso)
    {
        byte[] packet = sfso.GetByteArray("da").Bytes;
        processAvatarPacketCustom(ref packet);
    }
    /// <summary>
    /// Reads each field at the offset where SendAvatarUpdateCustom writes it, so a layout change on
    /// one side needs the same change on the other.
    /// </summary>
    public void processAvatarPacketCustom(ref byte[] packet)
    {

        int userId = 0;
        int offset = 0;
        uint ver = BitConverter.ToUInt32(packet, offset);
        offset += 4;
        // A version mismatch drops the whole packet before any user lookup.
        if (ver != VERSION)
        {
            return;
        }
        userId = BitConverter.ToInt32(packet, offset);
        offset += 4;
        AvatarUser user = AvatarManager.Instance.GetRemoteUser(userId);

        // Packets for unknown users, or for users whose avatar is not yet created, are discarded
        // without touching any state.
        if (user == null || user.avatarCreated == false)
        {
            return;
        }

        int activeHand = BitConverter.ToInt32(packet, offset); offset += 4;
        Vector3 cockpitRot = Vector3.zero;
        cockpitRot.x = BitConverter.ToSingle(packet, offset); offset += 4;
        cockpitRot.y = BitConverter.ToSingle(packet, offset); offset += 4;
        cockpitRot.z = BitConverter.ToSingle(packet, offset); offset += 4;

        user.data.rot = cockpitRot;

        Vector3 rightHandPos = Vector3.zero;
        rightHandPos.x = BitConverter.ToSingle(packet, offset); offset += 4;
        rightHandPos.y = BitConverter.ToSingle(packet, offset); offset += 4;
        rightHandPos.z = BitConverter.ToSingle(packet, offset); offset += 4;


        Quaternion rightHandRot = Quaternion.identity;
        rightHandRot.x = BitConverter.ToSingle(packet, offset); offset += 4;
        rightHandRot.y = BitConverter.ToSingle(packet, offset); offset += 4;
        rightHandRot.z = BitConverter.ToSingle(packet, offset); offset += 4;
        rightHandRot.w = BitConverter.ToSingle(packet, offset); offset += 4;


        Vector3 leftHandPos = Vector3.zero;
        leftHandPos.x = BitConverter.ToSingle(packet, offset); offset += 4;
        leftHandPos.y = BitConverter.ToSingle(packet, offset); offset += 4;
        leftHandPos.z = BitConverter.ToSingle(packet, offset); offset += 4;


        Quaternion leftHandRot = Quaternion.identity;
        leftHandRot.x = BitConverter.ToSingle(packet, offset); offset += 4;
        leftHandRot.y = BitConverter.ToSingle(packet, offset); offset += 4;
        leftHandRot.z = BitConverter.ToSingle(packet, offset); offset += 4;
        leftHandRot.w = BitConverter.ToSingle(packet, offset); offset += 4;

        int hand = BitConverter.ToInt32(packet, offset);
        offset += 4;

        ControllerType contrllerType = (ControllerType)BitConverter.ToInt32(packet, offset);
        offset += 4;

        user.data.hand = hand;
        user.data.contrllerType =  contrllerType;
        user.data.activeHand = activeHand;
        user.data.rightHandPos = rightHandPos;
        user.data.rightHandRot = rightHandRot;
        user.data.lefttHandPos = leftHandPos;
        user.data.lefttHandRot = leftHandRot;
        float amplitude = BitConverter.ToSingle(packet, offset);
        offset += 4;
        // The voice level goes to the left or right seat's voice update, chosen by the user's
        // side, as well as into user.data.
        if (user.isLeft)
        {
            GameStateManager.instace.UpdateRemoteVoiceLeft(amplitude);
        }
        else
        {
            GameStateManager.instace.UpdateRemoteVoiceRight(amplitude);
        }
        user.data.voiceAmplitude = amplitude;
        Vector3 lineEnd = Vector3.zero;
        lineEnd.x = BitConverter.ToSingle(packet, offset); offset += 4;
        lineEnd.y = BitConverter.ToSingle(packet, offset); offset += 4;
        lineEnd.z = BitConverter.ToSingle(packet, offset); offset += 4;

        float x  = BitConverter.ToSingle(packet, offset);
        offset+=4;
        float y  = BitConverter.ToSingle(packet, offset);
        offset+=4;
        user.data.horizontal =x;
        user.data.vertical = y;
        user.data.endPos = lineEnd;
        // Skips the avatar-id byte at offset 112; the enable flag is read from 113, and only the
        // value 1 counts as enabled.
        offset +=1;
        user.data.enableAvatar = packet[offset]==1;

        offset+=1;
        Vector3 origin = Vector3.zero;
        origin.x = BitConverter.ToSingle(packet, offset); offset += 4;
        origin.y = BitConverter.ToSingle(packet, offset); offset += 4;
        origin.z = BitConverter.ToSingle(packet, offset); offset += 4;

        Vector3 position = Vector3.zero;
        position.x = BitConverter.ToSingle(packet, offset); offset += 4;
        position.y = BitConverter.ToSingle(packet, offset); offset += 4;
        position.z = BitConverter.ToSingle(packet, offset); offset += 4;
        // The sender's origin height is replaced with this client's camera height, so only the x
        // and z of the remote origin are kept.
        origin.y = CameraController.Instance.transform.position.y;
        user.data.origin = origin;
         user.data.position = position;

        user.data.xrType = (XRType)packet[offset];
        offset+=1;

        // Runs once, after every user.data field has been written from this packet.
        user.UpdateUserData();
    }   
}
