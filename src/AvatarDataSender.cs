/*
 * Sends the local avatar's pose to the network on a fixed interval. Update adds up frame time and
 * calls SendData once the timer reaches 0.05 seconds. SendData does nothing until a Smartfox
 * manager and a room exist. It then passes the voice amplitude to GameStateManager and hands the
 * body position, head, hands and flags to the AvatarDataManager created in Awake.
 */
using UnityEngine;
using UnityEngine.XR;
using Sfs2X.Entities.Data;
using Mapbox.Json;

public class AvatarDataSender : MonoBehaviour {
    public static AvatarDataSender Instance;
    
    float timer = 0;
    public Transform lineEndTransform;
    public GameObject localPlayerHead;
    public Transform eyeTransform;
    public GameObject rightControllerObject;
    public GameObject leftControllerObject;
    public Transform handLeft;
    public Transform handRight;
    [SerializeField]
    LineRenderer rightLine;
    [SerializeField]
    LineRenderer leftLine;
    /// <summary>
    /// Static, so it can be set from anywhere; each send reads it for both the local voice update
    /// and the network packet.
    /// </summary>
    public static float voiceAplitude;
    public AvatarDataManager p2pManager;
    public virtual void Awake() {
        Instance = this;
        p2pManager = new AvatarDataManager();
    }

    // Update is called once per frame
    public virtual void Update() {
        // Observers send nothing unless they sit in the pilot cockpit.
        if(DroneSettings.isObserver && HandRaiseController.isPilotCockpit == false) {
            return;
        }
        timer += Time.deltaTime;
        if(timer < 0.05f)
            return;
        // Resetting to zero drops any overshoot past 0.05 s, so the real gaps between sends run
        // slightly longer than the threshold.
        timer = 0;
        SendData();
    }

    
    void SendData() {
        if(SmartfoxManager.instance == null) {
            return;
        }
        if(SmartfoxManager.instance.myRoom != null) {
            Vector3 endPos = Vector3.zero;
            GameStateManager.instace.UpdateLocalVoice(voiceAplitude);
            Vector3 rotation = Vector3.zero;
            
            ControllerType controllerType = ControllerType.None;
            
            Vector3 axis = Vector3.zero;
            // Rotation, end position and axis always go out as zero vectors with
            // ControllerType.None. The head is sent in local space, while the body uses world
            // position. The last flag is true only while GameStateManager reports no loading.
            p2pManager.SendAvatarUpdateCustom(SmartfoxManager.instance.myID, transform.position, localPlayerHead.transform.localPosition, 
            rotation, handRight, handLeft, endPos, voiceAplitude, controllerType, axis, !GameStateManager.instace.IsLoading());
        }
        
    }
    public void DisableLocalAvatar() {
        
    }
}
