using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// Abstract class for handling network messages.
	/// Provides a base structure for sending and receiving standardized messages.
	/// </summary>
	public abstract class Message
	{
		public string name;     //!< The name identifier for the message type
		/// <summary>
		/// Each subclass sets this flag: Haptics keeps its own messages, and ControllerInput asks
		/// to drop them.
		/// </summary>
		public bool ingoreMine; //!< Flag to determine if messages from self should be ignored

		/// <summary>
		/// Abstract method to define the behavior when sending a message
		/// </summary>
		public abstract void Send();

		/// <summary>
		/// Abstract method to define the behavior when receiving a message
		/// </summary>
		/// <param name="evt">The SFS2X event containing the message data</param>
		public abstract void Receive(BaseEvent evt);

		/// <summary>
		/// Constructor for creating a new message instance
		/// </summary>
		/// <param name="name">The name identifier for this message type</param>   
		public Message(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// Class representing haptic feedback messages in the network system.
	/// Handles sending and receiving of haptic information between clients.
	/// </summary>
	public class Haptics : Message
	{
        /// <summary>
        /// Starting from a no-op handler lets OnReceive be invoked with no subscribers without
        /// throwing a NullReferenceException.
        /// </summary>
        public event Action<ISFSObject> OnReceive = (a) =>
        {
            return;
        };


        /// <summary>
        /// Constructor for creating a Haptics message handler
        /// </summary>
        /// <param name="name">The name identifier for this haptics message</param>
        public Haptics(string name): base(name)
        {
            ingoreMine = false;        // Set to true to ignore own haptic messages
		}

        /// <summary>
        /// Handles incoming haptic messages from other clients
        /// Extracts the data and invokes the OnReceive event
        /// </summary>
        /// <param name="evt">The SFS2X event containing the haptic data</param>
        public override void Receive(BaseEvent evt)
        {
            // The "data" parameter must hold an SFSObject or the cast throws. Listeners get the
            // object as sent, with its side key and pulse fields.
            Debug.Log("Haptics message received");

            // Extract the haptic data from the event parameters
            ISFSObject hapticData = (SFSObject)evt.Params["data"];

            // Broadcast the received haptic data to any listening components
            OnReceive(hapticData);
        }

        /// <summary>
        /// Placeholder method for sending haptic messages
        /// Currently only logs a message but doesn't actually send anything
        /// </summary>
        public override void Send()
        {
            Debug.Log("test message sent");
        }

        /// <summary>
        /// Structure representing a single haptic pattern
        /// Contains all parameters needed for haptic feedback generation
        /// </summary>
        private struct Haptic
        {
            public int frequency;      // Frequency of the haptic pulse in Hz
            public int amplitude;      // Strength/intensity of the haptic pulse
            public int duration;       // Length of the haptic pulse in milliseconds
            public int delay;          // Delay before starting the haptic pulse
        }

        /// <summary>
        /// Sends a predefined set of haptic patterns to the right hand controller
        /// Creates and sends a SmartFox message with three haptic pulse sequences
        /// </summary>
        public static void sendHapticsSFSObjectRight()
        {
            // Create the main SFS object to hold all haptic data
            ISFSObject hapticSFSObject = new SFSObject();

            // Create an array to hold multiple haptic patterns
            ISFSArray hapticsArray = new SFSArray();

            // Put the haptics array into the message with the key "right"
            hapticSFSObject.PutSFSArray("right", hapticsArray);

            // Create 3 identical haptic patterns 
            for (int i = 0; i < 3; i++)
            {
                // Create an object for this specific haptic pattern
                ISFSObject hapticSFSObj = new SFSObject();

                // Define the haptic parameters:
                hapticSFSObj.PutInt("frequnecy", 70);      // 70Hz - Medium frequency vibration
                // Each pulse is read by these exact key strings, so a key renamed here must be
                // renamed where the pulses are read.
                hapticSFSObj.PutInt("amplitude", 50);      // 50% strength - Moderate intensity
                hapticSFSObj.PutInt("duration", 1000);     // 1000ms - 1 second duration
                // The result is three identical entries, {"right": [{70, 50, 1000, 100} x3]}. Only
                // the side key and the duration differ from sendHapticsSFSObject.
                hapticSFSObj.PutInt("delay", 100);         // 100ms delay before starting

                // Add this haptic pattern to the array
                hapticsArray.AddSFSObject(hapticSFSObj);
            }

            // Log the complete haptic message for debugging
            Debug.Log("Haptics  " + hapticSFSObject.ToJson());

            // Send the haptic message to all other clients in the room
            SmartfoxManager.instance.SendPublicMessage("haptics", hapticSFSObject);
        }

        /// <summary>
        /// This is the left-hand counterpart of sendHapticsSFSObjectRight: the same three pulses
        /// under "left", but 200 ms each instead of 1000 ms. Both use the "haptics" message name,
        /// so receivers tell the side apart only by which key is present.
        /// </summary>
        public static void sendHapticsSFSObject()
        {
            // Create the main SFS object to hold all haptic data
            ISFSObject hapticSFSObject = new SFSObject();

            // Create an array to hold multiple haptic patterns
            ISFSArray hapticsArray = new SFSArray();

            // Put the haptics array into the message with the key "left"
            hapticSFSObject.PutSFSArray("left", hapticsArray);

            // Create 3 identical haptic patterns 
            for (int i = 0; i < 3; i++)
            {
                // Create an object for this specific haptic pattern
                ISFSObject hapticSFSObj = new SFSObject();

                // Define the haptic parameters:
                hapticSFSObj.PutInt("frequnecy", 70);      // 70Hz - Medium frequency vibration
                hapticSFSObj.PutInt("amplitude", 50);      // 50% strength - Moderate intensity
                hapticSFSObj.PutInt("duration", 200);      // 200ms - 0.2 seconds duration
                hapticSFSObj.PutInt("delay", 100);         // 100ms delay before starting

                // Add this haptic pattern to the array
                hapticsArray.AddSFSObject(hapticSFSObj);
            }

            // Log the complete haptic message for debugging
            Debug.Log("Haptics  " + hapticSFSObject.ToJson());

            // Send the haptic message to all other clients in the room
            SmartfoxManager.instance.SendPublicMessage("haptics", hapticSFSObject);
        }
	}

    /// <summary>
    /// Class for handling networked AR object updates.
    /// Manages synchronization of augmented reality objects between clients without using messages.
    /// Uses room variables for persistent storage and retrieval of AR data.
    /// </summary>
    public class ARObjects : NetworkVar
    {
        /// <summary>
        /// This holds the last object read. It is left unchanged when the variable is absent and
        /// becomes null when the variable exists without an object value.
        /// </summary>
        public ISFSObject sfso;
        public event Action OnUpdate = () =>
        {
            return;
        };

        /// <summary>
        /// Constructor for creating an ARObjects network synchronization instance
        /// </summary>
        /// <param name="name">The name identifier for this AR objects variable</param>
        public ARObjects(string name) : base(name)
        {
        }

        /// <summary>
        /// Retrieves AR object data from the server's room variables
        /// Called when the client needs to receive updated AR object information
        /// </summary>
        public override void Receive()
        {
            // Get the room variable containing AR object data
            var variable = SmartfoxManager.instance.myRoom.GetVariable(name);

            // OnUpdate fires only when the room variable exists and carries an object, so
            // listeners can read sfso without a null check.
            if (variable != null)
            {
                // Extract the SFS object from the room variable
                sfso = variable.GetSFSObjectValue();

                // Only process if we successfully got valid data
                if (sfso != null)
                {
                    Debug.Log("arobjects " + sfso.ToJson());
                    // Notify any listening AR components about the update
                    OnUpdate();
                }
            }
        }

        /// <summary>
        /// Placeholder method for sending AR object data
        /// This method doesn't do anything as clients only receive AR data
        /// </summary>
        public override void Send()
        {
            // Empty implementation - clients only receive updates, they don't send AR object data
        }
    }

    /// <summary>
    /// Class for handling networked cockpit object updates.
    /// Manages synchronization of cockpit visualization states between clients.
    /// Uses room variables for persistent storage and retrieval of cockpit data.
    /// </summary>
    public class CockpitObjects : NetworkVar
    {
        /// <summary>
        /// The same rules as ARObjects.sfso apply: unchanged when the variable is missing, null
        /// when it holds no object.
        /// </summary>
        public ISFSObject sfso;
        public event Action OnUpdate = () =>
        {
            return;
        };

        /// <summary>
        /// Constructor for creating a CockpitObjects network synchronization instance
        /// </summary>
        /// <param name="name">The name identifier for this cockpit objects variable</param>
        public CockpitObjects(string name) : base(name)
        {
        }

        /// <summary>
        /// Retrieves cockpit object data from the server's room variables
        /// Called when the client needs to receive updated cockpit information
        /// </summary>
        public override void Receive()
        {
            // Get the room variable containing cockpit object data
            var variable = SmartfoxManager.instance.myRoom.GetVariable(name);

            // OnUpdate is raised only after sfso has been set to a non-null object.
            if (variable != null)
            {
                // Extract the SFS object from the room variable
                sfso = variable.GetSFSObjectValue();

                // Only process if we successfully got valid data
                if (sfso != null)
                {
                    Debug.Log(" " + sfso.ToJson());
                    // Notify any listening cockpit components about the update
                    OnUpdate();
                }
            }
        }

        /// <summary>
        /// Placeholder method for sending cockpit object data
        /// This method doesn't do anything as clients only receive cockpit data
        /// </summary>
        public override void Send()
        {
            // Empty implementation - clients only receive updates, they don't send cockpit object data
        }
    }
    
    /// <summary>
    /// Message class for handling controller input data transmission in the NetworkManager system.
    /// This class is responsible for sending controller state information to other clients,
    /// but ignores incoming controller messages to prevent loopback issues.
    /// </summary>
    public class ControllerInput : Message
    {
        // Device references for tracking VR controllers
        private UnityEngine.XR.InputDevice rightHandDevice;   // Right controller reference
        /// <summary>
        /// These fields keep the last device found and are not cleared when a controller
        /// disappears. The packet falls back to ControllerEmptyState in that case.
        /// </summary>
        private UnityEngine.XR.InputDevice leftHandDevice;    // Left controller reference

        /// <summary>
        /// Constructor for the ControllerInput message class
        /// </summary>
        /// <param name="name">The name identifier for this message type</param>
        public ControllerInput(string name) : base(name)
        {
            ingoreMine = true;  //!< Ignore messages from self to prevent loopback feedback
		}

        /// <summary>
        /// Send method - intentionally empty as this class doesn't actively send messages.
        /// Sending is handled by Send(string mode).
        /// </summary>
        public override void Send() { }
        
        /// <summary>
        /// Receive method - intentionally empty as this class is set to ignore incoming controller messages.
        /// This is due to the ingoreMine flag being set to true in the constructor.
        /// </summary>
        public override void Receive(BaseEvent evt) { }

        /// <summary>
        /// Placeholder for Oculus/Meta-specific controller input; currently does nothing.
        /// </summary>
        /// <param name="mode">The current control mode that determines how controller inputs should be interpreted</param>
        private void OculusControllers(string mode)
        {

        }

        /// <summary>
        /// Captures and sends state information from XR VR controllers (Oculus, HTC Vive, etc.).
        /// Tracks button states, triggers, joysticks, positions, and rotations of VR controllers
        /// and headset, then sends this data to other clients in the network.
        /// </summary>
        /// <param name="mode">The current control mode that determines how controller inputs should be interpreted</param>
        private void XRControllers(string mode)
        {
            // Create the main data object to store all controller state information
            ISFSObject controllerSFSOObject = new SFSObject();
            controllerSFSOObject.PutUtfString("title", "UI Output");

            // Create object for controller button states (buttons, triggers, axes)
            ISFSObject controllerButtonSFSOState = new SFSObject();
            controllerSFSOObject.PutSFSObject("controllerButtonState", controllerButtonSFSOState);

            // Initialize controller position and rotation vectors
            Vector3 rightHandPosInput = Vector3.zero;
            // These stay zero and identity when no device matches, and those values are what gets
            // sent for a missing controller.
            Quaternion rightHandRotInput = Quaternion.identity;
            Vector3 leftHandPosInput = Vector3.zero;
            Quaternion leftHandRotInput = Quaternion.identity;

            // Find and track right controller
            List<UnityEngine.XR.InputDevice> rightHandedControllers = new List<UnityEngine.XR.InputDevice>();
            // Any device carrying the Right characteristic matches. When several do, the first one
            // in the list is used.
            UnityEngine.XR.InputDevices.GetDevicesWithCharacteristics(UnityEngine.XR.InputDeviceCharacteristics.Right, rightHandedControllers);

            if (rightHandedControllers.Count > 0)
            {
                rightHandDevice = rightHandedControllers[0];

                // Get controller position and rotation in 3D space
                rightHandDevice.TryGetFeatureValue(UnityEngine.XR.CommonUsages.devicePosition, out rightHandPosInput);
                rightHandDevice.TryGetFeatureValue(UnityEngine.XR.CommonUsages.deviceRotation, out rightHandRotInput);

                // Capture right controller input states (buttons, triggers, etc.)
                controllerButtonSFSOState.PutSFSObject("rightController", XRControllerInput(rightHandDevice));
            }
            else
            {
                // If no right controller is detected, send empty state
                controllerButtonSFSOState.PutSFSObject("rightController", ControllerEmptyState());
            }

            // Find and track left controller (same process as right controller)
            List<UnityEngine.XR.InputDevice> leftHandedControllers = new List<UnityEngine.XR.InputDevice>();
            UnityEngine.XR.InputDevices.GetDevicesWithCharacteristics(UnityEngine.XR.InputDeviceCharacteristics.Left, leftHandedControllers);

            if (leftHandedControllers.Count > 0)
            {
                leftHandDevice = leftHandedControllers[0];

                // Get controller position and rotation in 3D space
                leftHandDevice.TryGetFeatureValue(UnityEngine.XR.CommonUsages.devicePosition, out leftHandPosInput);
                leftHandDevice.TryGetFeatureValue(UnityEngine.XR.CommonUsages.deviceRotation, out leftHandRotInput);

                // Capture left controller input states (buttons, triggers, etc.)
                controllerButtonSFSOState.PutSFSObject("leftController", XRControllerInput(leftHandDevice));
            }
            else
            {
                // If no left controller is detected, send empty state
                controllerButtonSFSOState.PutSFSObject("leftController", ControllerEmptyState());
            }
            
            // Create object for headset position and orientation data
            ISFSObject headSetPositionSFSOState = new SFSObject();
            controllerSFSOObject.PutSFSObject("headSetPositionState", headSetPositionSFSOState);

            // Get headset orientation data as angle and axis representation
            float angle = 0f;
            Vector3 axis = Vector3.zero;
            // localRotation is relative to the head's parent, not world space. ToAngleAxis gives
            // the angle in degrees, so a 90 degree turn about Y is sent as [0, 1, 0, 90]. Only
            // rotation is written into headSetPositionState.
            XRManager.Instance.headTransform.localRotation.ToAngleAxis(out angle, out axis);

            // Create object for headset device data
            ISFSObject headsetDeviceSFSO = new SFSObject();
            // Store headset rotation as a 4-element array (x, y, z, angle)
            headSetPositionSFSOState.PutFloatArray("deviceRotation", new float[] { axis.x, axis.y, axis.z, angle });


            // Controller position states

            // Create object for position/rotation data of both controllers
            ISFSObject controllerPositionSFSOState = new SFSObject();
            // Both left and right entries are always present, filled even when the matching
            // controller was not found.
            controllerSFSOObject.PutSFSObject("controllerPositionState", controllerPositionSFSOState);
            // Store left controller position/rotation
            controllerPositionSFSOState.PutSFSObject("leftController", ControllerPositionState(leftHandRotInput, leftHandPosInput));
            // Store right controller position/rotation
            controllerPositionSFSOState.PutSFSObject("rightController", ControllerPositionState(rightHandRotInput, rightHandPosInput));

            // UI logic state - determines the UI mode and state
            ISFSObject UIlogicSFSOState = new SFSObject();
            // These three flags are the same constants on every send.
            controllerSFSOObject.PutSFSObject("UIlogicState", UIlogicSFSOState);
            UIlogicSFSOState.PutBool("stop", false);                  // Stop flag (not used currently)
            UIlogicSFSOState.PutBool("teleoperationMode", true);      // Enable teleoperation
            UIlogicSFSOState.PutBool("autonomousMode", false);        // Disable autonomous mode

            // Store the current UI mode (drone, line, an etc.)
            controllerSFSOObject.PutUtfString("mode", mode);
            // menuEnabled is read at send time, so each controllers packet carries the current
            // menu toggle.
            controllerSFSOObject.PutBool("jsonMenu", JsonUI.Menu.menuEnabled);

            // Send the controller data to the network
            SmartfoxManager.instance.SendPublicMessage("controllers", controllerSFSOObject);
        }

        /// <summary>
        /// Captures and formats input states from a single controller.
        /// Records button presses, touch, triggers, grips, and joystick movements.
        /// </summary>
        /// <param name="device">The VR controller device whose input should be captured</param>
        /// <returns>SFSObject containing all button and axis states for the controller</returns>
        private ISFSObject XRControllerInput(UnityEngine.XR.InputDevice device)
        {
            // Read primary button states (A, B, X, Y, Menu buttons)
            bool primaryValue = false, secondaryValue = false, menuValue = false;
            // Keys and array lengths here must match ControllerEmptyState: press 4, touch 6,
            // nearTouch 3, squeeze 2, thumbstickMovement 2, plus touchpadPressed. That way
            // receivers parse a present and a missing controller the same way.
            device.TryGetFeatureValue(UnityEngine.XR.CommonUsages.primaryButton, out primaryValue);       // A or X button
            device.TryGetFeatureValue(UnityEngine.XR.CommonUsages.secondaryButton, out secondaryValue);   // B or Y button
            device.TryGetFeatureValue(UnityEngine.XR.CommonUsages.menuButton, out menuValue);             // Menu button

            // Read thumbstick/touchpad state
            bool touchpadValue = false;
            device.TryGetFeatureValue(UnityEngine.XR.CommonUsages.primary2DAxisClick, out touchpadValue); // Thumbstick click or touchpad press

            // Read analog inputs
            float triggerValue = 0f;
            device.TryGetFeatureValue(UnityEngine.XR.CommonUsages.trigger, out triggerValue);             // Trigger pull (0.0-1.0)
            float gripValue = 0f;
            device.TryGetFeatureValue(UnityEngine.XR.CommonUsages.grip, out gripValue);                   // Grip squeeze (0.0-1.0)
            Vector2 primary2DAxisValue = Vector2.zero;
            device.TryGetFeatureValue(UnityEngine.XR.CommonUsages.primary2DAxis, out primary2DAxisValue); // Thumbstick/touchpad movement (-1.0 to 1.0)

            // Create and populate the controller state object
            ISFSObject buttonSFSO = new SFSObject();

            // Add button press states (4 buttons: primary, secondary, menu, touchpad)
            // Note: Order matters for receiving code - [Primary(A)], [Secondary(B)], [Menu], [Touchpad/Thumbstick]
            buttonSFSO.PutBoolArray("press", new bool[] { primaryValue, secondaryValue, menuValue, touchpadValue });

            // Add touch sensor states (6 sensors, always false)
            buttonSFSO.PutBoolArray("touch", new bool[] { false, false, false, false, false, false });

            // Add proximity sensor states (3 sensors, always false)
            buttonSFSO.PutBoolArray("nearTouch", new bool[] { false, false, false });

            // Add analog values for trigger squeeze and grip squeeze (0.0-1.0 range)
            buttonSFSO.PutFloatArray("squeeze", new float[] { triggerValue, gripValue });

            // Add thumbstick/touchpad movement values (X,Y coordinates)
            buttonSFSO.PutFloatArray("thumbstickMovement", new float[] { primary2DAxisValue.x, primary2DAxisValue.y });

            // Add touchpad press state separately for easier access
            buttonSFSO.PutBool("touchpadPressed", touchpadValue);

            return buttonSFSO;
        }

        /// <summary>
        /// Creates a standardized empty ISFSObject for controllers that are not detected.
        /// Used when a physical controller is disconnected or not tracked.
        /// </summary>
        /// <returns>An ISFSObject containing default (zero/false) values for all inputs</returns>
        private ISFSObject ControllerEmptyState()
        {
            // This uses the same keys and array lengths as XRControllerInput with every value
            // false or zero. A change to either layout has to be made in both.
            ISFSObject buttonSFSO = new SFSObject();

            // Initialize button press states (4 buttons: primary, secondary, menu, touchpad)
            buttonSFSO.PutBoolArray("press", new bool[] { false, false, false, false });

            // Initialize touch sensor states (6 sensors)
            buttonSFSO.PutBoolArray("touch", new bool[] { false, false, false, false, false, false });

            // Initialize proximity sensor states (3 sensors)
            buttonSFSO.PutBoolArray("nearTouch", new bool[] { false, false, false });

            // Initialize analog trigger and grip values (0.0-1.0 range)
            buttonSFSO.PutFloatArray("squeeze", new float[] { 0, 0 });

            // Initialize thumbstick/touchpad movement values (X,Y coordinates)
            buttonSFSO.PutFloatArray("thumbstickMovement", new float[] { 0, 0 });

            // Initialize touchpad press state
            buttonSFSO.PutBool("touchpadPressed", false);

            return buttonSFSO;
        }

        /// <summary>
        /// Public method to send controller input based on the selected mode
        /// </summary>
        /// <param name="mode">The current control mode that determines how inputs are processed</param>

        public void Send(string mode)
        {
            // This overload is the one that gathers the current state and sends one "controllers"
            // message per call. The parameterless Send does nothing.
            XRControllers(mode);
        }

        /// <summary>
        /// Converts controller position and rotation data into an ISFSObject format.
        /// Transforms controller rotation into angle-axis representation for transmission.
        /// </summary>
        /// <param name="controllerRotation">The 3D rotation quaternion of the controller</param>
        /// <param name="pos">The 3D position vector of the controller</param>
        /// <returns>ISFSObject containing rotation data as axis-angle and position as x,y,z values</returns>
        private ISFSObject ControllerPositionState(Quaternion controllerRotation, Vector3 pos)
        {
            ISFSObject controllerPositionState = new SFSObject();

            // Convert quaternion rotation to angle-axis representation
            float angle = 0f;
            Vector3 axis = Vector3.zero;
            // The angle is in degrees, so a 180 degree roll about Z becomes [0, 0, 1, 180].
            controllerRotation.ToAngleAxis(out angle, out axis);

            // Store rotation as a 4-element array: [x, y, z, angle]
            // where x,y,z define the rotation axis and angle is the rotation amount
            controllerPositionState.PutFloatArray("controllerRotation", new float[] { axis.x, axis.y, axis.z, angle });

            // Store position as a 3-element array: [x, y, z]
            controllerPositionState.PutFloatArray("controllerPosition", new float[] { pos.x, pos.y, pos.z });

            return controllerPositionState;
        }
    }

    /// <summary>
    /// Menu state is shared through a persistent "jsonMenu" room variable. Send publishes
    /// JsonUI.Menu.menuSFSO, and Receive overwrites that same static field, so clients end up with
    /// the last value set.
    /// </summary>
    public class JsonMenu : NetworkVar
    {
        /// <summary>
        /// The no-op default lets OnJsonMenuUpdate fire even when nothing has subscribed.
        /// </summary>
        public event Action OnJsonMenuUpdate = () =>
        {
            return;
        };
        public JsonMenu(string name) : base(name)
        {
        }
        public override void Receive()
        {

            // The key is fixed to "jsonMenu" instead of the constructor's name, so Send and
            // Receive always meet on that key.
            var variable = SmartfoxManager.instance.myRoom.GetVariable("jsonMenu");
            if (variable != null)
            {
                JsonUI.Menu.menuSFSO = variable.GetSFSObjectValue();
                if (JsonUI.Menu.menuSFSO != null)
                {
                    Debug.Log("menu " + JsonUI.Menu.menuSFSO.ToJson());
                    OnJsonMenuUpdate();
                }
            }
        }

        public override void Send()
        {
            RoomVariable updateVariable = new SFSRoomVariable("jsonMenu", JsonUI.Menu.menuSFSO);
            // Persistent, so the variable is not removed when the user who set it leaves the room.
            updateVariable.IsPersistent = true;
            // No room is passed, so the request applies to the client's last joined room.
            SmartfoxManager.instance.sfs.Send(new Sfs2X.Requests.SetRoomVariablesRequest(new RoomVariable[] { updateVariable }));
            Debug.Log("test message sent");
        }

	}
}
