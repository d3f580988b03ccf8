using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Core;

public class HapticsManager : MonoBehaviour {
    public static HapticsManager Instance;
    public static bool isInsideCockpit = false;
    bool isPlaying = true;
    float leftDuration = 0, rightDuration = 0;
    public Queue<HapticData> leftData = new Queue<HapticData>();
    public Queue<HapticData> rightData = new Queue<HapticData>();

    float gamepadLeftSpeed, gamepadRightSpeed;

    bool prevIsInsideCockpit = false;

    float hapticTime;
    ISFSObject sfso;
    ISFSArray left, right;
    int leftIndex = 0, rightIndex = 0;

    public float currentLeftAmplitude, currentRightAmplitude;
    bool iosPlaying;
    float iosPlayTimeStamp;
    float iosPlayStartTimeStamp;
    float ioslastEventDuration;
    public struct HapticData {
        public int amplitude, duration, sharpness;
        public float timeStamp;
        public HapticData(int amplitude, int duration, float time, int sharpness = 128) {
            this.amplitude = amplitude;
            this.duration = duration;
            this.sharpness = sharpness;
            this.timeStamp = time;
        }
    }

    private void Awake() {
        Instance = this;
        Network.NetworkManager.Instance.AddMessageListener("haptics", OnHapticsReceive);
        StartCoroutine(UpdateLeftHaptics());
        StartCoroutine(UpdateRightHaptics());
    }

    private void OnDestroy() {
        isPlaying = false;
    }

    void UpdateNotsueing() {
        if(isInsideCockpit) {
            leftDuration -= Time.deltaTime;
            rightDuration -= Time.deltaTime;
            if(leftDuration < 0) {
                if(leftData.Count > 0) {
                    HapticData hapticData = leftData.Peek();
                    if(Time.time - hapticData.timeStamp < DroneSettings.videoLag)
                        return;
                    else
                        hapticData = leftData.Dequeue();                   
                    if(UnityEngine.InputSystem.Gamepad.current != null) {
                        gamepadLeftSpeed = (float)hapticData.amplitude / 255;
                        UnityEngine.InputSystem.Gamepad.current.SetMotorSpeeds(gamepadLeftSpeed, gamepadRightSpeed);
                    }
                    else {
                        SetVibrationLeft(hapticData.amplitude, hapticData.duration);
                    }
                    leftDuration = hapticData.duration * 0.001f;
                }
                else {
                    gamepadLeftSpeed = 0;
                    if(UnityEngine.InputSystem.Gamepad.current != null)
                        UnityEngine.InputSystem.Gamepad.current.SetMotorSpeeds(gamepadLeftSpeed, gamepadRightSpeed);
                }
            }

            if(rightDuration < 0) {
                if(rightData.Count > 0) {
                    HapticData hapticData = rightData.Peek();
                    if(Time.time - hapticData.timeStamp < DroneSettings.videoLag)
                        return;
                    else
                        hapticData = rightData.Dequeue();                   
                    rightDuration = hapticData.duration * 0.001f;
                    if(UnityEngine.InputSystem.Gamepad.current != null) {
                        gamepadRightSpeed = (float)hapticData.amplitude / 255;
                        UnityEngine.InputSystem.Gamepad.current.SetMotorSpeeds(gamepadLeftSpeed, gamepadRightSpeed);
                    }  
                    else {
                        iOSRestartHaptic();
                        SetVibrationRight(hapticData.amplitude, hapticData.duration, hapticData.sharpness);
                    }
                }
                else {
                    gamepadRightSpeed = 0;
                    if(UnityEngine.InputSystem.Gamepad.current != null) {
                        UnityEngine.InputSystem.Gamepad.current.SetMotorSpeeds(gamepadLeftSpeed, gamepadRightSpeed);
                    } else {
                        iOSStopHapptic();
                    }
                }
            }
        }
    }
    void iOSRestartHaptic()
    {

    }
    void iOSStopHapptic()
    {

    }
    IEnumerator UpdateLeftHaptics() {
        while(isPlaying) {
            if(isInsideCockpit) {
                if(leftData.Count > 0) {
                    HapticData hapticData = leftData.Peek();
                    if(Time.time - hapticData.timeStamp < DroneSettings.videoLag) {
                        yield return new WaitForSeconds(0.01f);
						continue;
					}
					else
						hapticData = leftData.Dequeue();
					SetVibrationLeft(hapticData.amplitude, hapticData.duration);
                    yield return new WaitForSeconds(hapticData.duration * 0.001f);
                }
                else
                    yield return new WaitForSeconds(0.05f);

            } else {
                yield return new WaitForSeconds(0.01f);
            }
        }
    }

    IEnumerator UpdateRightHaptics() {
        while(isPlaying) {
            if(isInsideCockpit) {
                if(prevIsInsideCockpit == false) {
                    prevIsInsideCockpit = true;
                }

                if(rightData.Count > 0) {
                    HapticData hapticData = rightData.Peek();
                    hapticData = rightData.Dequeue();
                    SetVibrationRight(hapticData.amplitude, hapticData.duration, hapticData.sharpness);
                    yield return new WaitForSeconds(hapticData.duration * 0.001f);
                }
                else {
                    yield return new WaitForSeconds(0.01f);
                }
            }
            else {
                yield return new WaitForSeconds(0.01f);
                prevIsInsideCockpit = false;
            }
        }
    }

    void OnHapticsReceive(BaseEvent evt) {
        if(isInsideCockpit) {
            if(prevIsInsideCockpit == false) {
                return;
            }

            ISFSObject hapticData = (SFSObject)evt.Params["data"];
            ISFSArray left = hapticData.GetSFSArray("left");
            if(left != null && left.Count > 0) {
                for(int i = 0; i < left.Count; i++) {
                    ISFSObject leftHaptic = left.GetSFSObject(i);
                    int a = leftHaptic.GetInt("a");
                    int dt = leftHaptic.GetInt("dt");
					leftData.Enqueue(new HapticData(a, dt, Time.time));
                }
            }
            ISFSArray right = hapticData.GetSFSArray("right");
            if(right != null && right.Count > 0) {
                for(int i = 0; i < right.Count; i++) {
                    ISFSObject rightHaptic = right.GetSFSObject(i);
                    int a = rightHaptic.GetInt("a");
                    int dt = rightHaptic.GetInt("dt");
                    HapticData hData;
                    if(rightHaptic.ContainsKey("s")) {
                        int s = rightHaptic.GetInt("s");
                        hData = new HapticData(a, dt, Time.time, s);
                    }
                    else
                        hData = new HapticData(a, dt, Time.time);
                    rightData.Enqueue(hData);
                }
            }
        }
        else {
            iOSStopHapptic();
        }
    }

    void HapticFormat() {
        ISFSObject hapticData = new SFSObject();
        hapticData.PutInt("sq", 1);
        hapticData.PutBool("o", false);

        ISFSArray left = new SFSArray();
        left.AddSFSObject(CreateElemet(100, 50));
        left.AddSFSObject(CreateElemet(100, 90));

        ISFSArray right = new SFSArray();
        right.AddSFSObject(CreateElemet(100, 50));
        right.AddSFSObject(CreateElemet(100, 90));

        hapticData.PutSFSArray("left", left);
        hapticData.PutSFSArray("right", right);
        Debug.Log("haptic " + hapticData.ToJson());
    }

    ISFSObject CreateElemet(int a, int dt) {
		SFSObject element = new SFSObject();
		element.PutInt("a", a);
		element.PutInt("dt", dt);
        return element;
    }

#if NEW_INPUT_SYSTEM && UNITY_ANDROID

    public void SetVibrationLeft(int amplitude, int duration) {

    }


    public void SetVibrationRight(int amplitude, int duration, int sharpness = 128) {

    }

#elif UNITY_ANDROID
    public void SetVibrationLeft(int amplitude, int duration) {

    }

    public void SetVibrationRight(int amplitude, int duration, int sharpness = 128) {

    }
#elif UNITY_IOS
    public void SetVibrationLeft(int amplitude, int duration) {

    }

    public void SetVibrationRight(int amplitude, int duration, int sharpness = 128) {

    }




#else
    public void SetVibrationLeft(int amplitude, int duration) {
        XRManager.Instance.SendLeftHaptics(amplitude / 255f, duration * 0.001f);
    }

    public void SetVibrationRight(int amplitude, int duration, int sharpness = 128) {
        XRManager.Instance.SendRightHaptics(amplitude / 255f, duration * 0.001f);
    }
#endif

}
