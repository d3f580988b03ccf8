/*
 * Turns drone control input into voice clips and four engine sounds. UpdateSound accepts either a
 * server object with axis values or a command string. Both paths pick the strongest input, play
 * its clip through SoundManager and set move, rotate or upDown. Update maps those values onto the
 * engines' AccelInput every frame and clears them on a one-second timer, so the sound settles when
 * input stops. A takeoff command runs a three-second burst on all four engines.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening.Core;
using Sfs2X.Entities.Data;
using Unity.XR.CoreUtils;
using UnityEngine;


public class DroneSoundManager : MonoBehaviour
{
    public static DroneSoundManager instace;
    public float distance = 1;
    public float minVolume = 0.5f;

    public DroneEngineSound frontLeft, frontRight, backLeft, backRight;
    float move, rotate, upDown;
    bool isJump;
    string previousCmd;
    /// <summary>
    /// Counts up every frame, and after passing one second it clears the three axes. Only the
    /// takeoff command resets it early.
    /// </summary>
    float stopTimer;
    /// <summary>
    /// Id of the last clip played. A different id forces playback, and a repeated id does not.
    /// </summary>
    private int prevClipId = -1;
    /// <summary>
    /// Last dominant axis from the server input. It is -1 after a dead-zone reading, so the next
    /// strong input plays even on the same axis.
    /// </summary>
    private int prevAxisID = -1;
    int prevSign;
    private void Awake()
    {
        instace = this;
    }
    private void OnEnable()
    {
        UpdateDistance();
    }
    /// <summary>
    /// Positions are world coordinates. In drive mode all four engines sit on the x axis; e.g.
    /// distance 1 puts the left pair at (-1,0,0) and the right pair at (1,0,0). In flight they form
    /// a square, with the front at +z and the back at -z.
    /// </summary>
    void UpdateDistance()
    {
        if (DroneSettings.IsDrive())
        {
            frontLeft.transform.position = new Vector3(-distance, 0, 0);
            frontRight.transform.position = new Vector3(distance, 0, 0);
            backLeft.transform.position = new Vector3(-distance, 0, 0);
            backRight.transform.position = new Vector3(distance, 0, 0);
        }
        else
        {
            frontLeft.transform.position = new Vector3(-distance, 0, distance);
            frontRight.transform.position = new Vector3(distance, 0, distance);
            backLeft.transform.position = new Vector3(-distance, 0, -distance);
            backRight.transform.position = new Vector3(distance, 0, -distance);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Restored from the inspector value each frame, so the lower minimum set further down
        // lasts for that frame only.
        DroneEngineSound.minVolume = minVolume;
        stopTimer += Time.deltaTime;
        // The timer is not tied to when input arrived, so an axis set just before a tick is
        // cleared almost at once.
        if (stopTimer > 1)
        {
            stopTimer = 0;
            upDown = 0;
            rotate = 0;
            move = 0;
        }
        // Later blocks overwrite earlier ones, giving upDown priority over rotate and rotate over
        // move. Moving drives the front and back engines in opposite directions, and rotating
        // drives the left and right engines in opposite directions.
        if (move != 0)
        {
            frontLeft.AccelInput = move;
            frontRight.AccelInput = move;
            backLeft.AccelInput = -move;
            backRight.AccelInput = -move;
        }

        if (rotate != 0)
        {
            frontLeft.AccelInput = -rotate;
            backLeft.AccelInput = -rotate;
            frontRight.AccelInput = rotate;
            backRight.AccelInput = rotate;
        }

        if (upDown > 0)
        {
            frontLeft.AccelInput = upDown;
            backLeft.AccelInput = upDown;
            frontRight.AccelInput = upDown;
            backRight.AccelInput = upDown;
        }
        else if (DroneSettings.IsFly() && upDown < 0)
        {
            DroneEngineSound.minVolume = 0.25f;
        }

        // Engines are not zeroed during a takeoff burst, so JumpUP's values hold unless an axis
        // overwrites them.
        if (!isJump && upDown == 0 && rotate == 0 && move == 0)
        {
            frontLeft.AccelInput = 0;
            backLeft.AccelInput = 0;
            frontRight.AccelInput = 0;
            backRight.AccelInput = 0;
        }
    }
    /// <summary>
    /// Holds all four engines at full input for three seconds. Meanwhile isJump blocks a second
    /// takeoff and the idle reset.
    /// </summary>
    IEnumerator JumpUP()
    {
        isJump = true;
        frontLeft.AccelInput = 1;
        backLeft.AccelInput = 1;
        frontRight.AccelInput = 1;
        backRight.AccelInput = 1;
        yield return new WaitForSeconds(3);
        frontLeft.AccelInput = 0;
        backLeft.AccelInput = 0;
        frontRight.AccelInput = 0;
        backRight.AccelInput = 0;
        isJump = false;
    }
    void PlayClip(AudioClip clip, int id)
    {
        bool forcePlay = id != prevClipId;
        prevClipId = id;
        SoundManager.instance.PlaySingle(clip, forcePlay);
    }

    /// <summary>
    /// Reads four int axes, negates gaz, and takes the axis with the largest magnitude. Strict
    /// comparisons keep the earlier axis on ties, in the order yaw, roll, pitch, gaz. For yaw 5,
    /// roll -40, pitch 30 and gaz 20 (negated to -20), roll wins with sign -1, so move becomes -1
    /// and the forward or tilt-up clip plays.
    /// </summary>
    public void UpdateSound(ISFSObject sfso)
    {
        int yaw = sfso.GetInt("yaw");
        int roll = sfso.GetInt("roll");
        int pitch = sfso.GetInt("pitch");
        int gaz = -sfso.GetInt("gaz");
        UserType userType = (UserType)sfso.GetInt("ut");
        // Input counts as gimbal input when the flag is 1 or the sender is a camera observer.
        bool forGimbal = sfso.GetInt("isForGimbal") == 1 || userType == UserType.CAMERA_OBSERVER;

        int maxAxisValue = 0;
        int maxAxisId = 0;
        int sign = 0;
        if (Mathf.Abs(yaw) > maxAxisValue)
        {
            maxAxisValue = Mathf.Abs(yaw);
            sign = (int)Mathf.Sign(yaw);
            maxAxisId = 0;
        }
        if (Mathf.Abs(roll) > maxAxisValue)
        {
            maxAxisValue = Mathf.Abs(roll);
            maxAxisId = 1;
            sign = (int)Mathf.Sign(roll);
        }
        if (Mathf.Abs(pitch) > maxAxisValue)
        {
            maxAxisValue = Mathf.Abs(pitch);
            maxAxisId = 2;
            sign = (int)Mathf.Sign(pitch);
        }
        if (Mathf.Abs(gaz) > maxAxisValue)
        {
            maxAxisValue = Mathf.Abs(gaz);
            maxAxisId = 3;
            sign = (int)Mathf.Sign(gaz);
        }
        // A dominant magnitude of 10 or less is a dead zone: nothing plays and the repeat guard
        // resets.
        if (maxAxisValue <= 10)
        {
            prevAxisID = -1;
            return;
        }

        // Holding the same axis in the same direction does not retrigger the clip.
        if (prevAxisID == maxAxisId && sign == prevSign)
            return;


        prevAxisID = maxAxisId;
        prevSign = sign;

        if (maxAxisId == 2)
        {
            if (pitch < 0)
            {
                PlayClip(InputCotrol.instance.move_leftClip, 6);
                rotate = -1;
            }
            else
            {
                PlayClip(InputCotrol.instance.move_righClip, 7);
                rotate = 1;
            }
        }
        else if (maxAxisId == 3)
        {
            if (gaz > 0)
            {
                PlayClip(InputCotrol.instance.move_upClip, 4);
                upDown = 1;

            }
            else
            {
                PlayClip(InputCotrol.instance.move_downClip, 5);
                // Downward gaz plays its clip but leaves upDown at 0, so the engines get no lift
                // input.
                upDown = 0;
            }
        }
        else if (maxAxisId == 1)
        {
            if (roll < 0)
            {
                move = -1;
                // The tilt clips are used when the config's "inputvertical" message is "tilt" or
                // the input is gimbal input.
                if (ConfigLoader.configData["messages"]["inputvertical"].str == "tilt" | forGimbal)
                {
                    PlayClip(VoiceCommandsManager.instance.tiltUpClip, 2);
                }
                else
                {
                    PlayClip(InputCotrol.instance.motion_forwardClip, 2);
                }
            }
            else
            {
                if (ConfigLoader.configData["messages"]["inputvertical"].str == "tilt" | forGimbal)
                {
                    PlayClip(VoiceCommandsManager.instance.tiltDownClip, 3);
                }
                else
                {
                    PlayClip(InputCotrol.instance.motion_backwardClip, 3);
                }
                move = 1;
            }
        }
        else if (maxAxisId == 0)
        {
            if (yaw < 0)
            {
                PlayClip(InputCotrol.instance.rotate_leftClip, 0);
                rotate = -1;
            }
            else
            {
                PlayClip(InputCotrol.instance.rotate_rightClip, 1);
                rotate = 1;
            }
        }
    }
    public void PlayTakeoff()
    {
        SoundManager.instance.PlaySingle(InputCotrol.instance.takeoffClip, true);
    }

    /// <summary>
    /// A takeoff command starts JumpUP unless a burst is already running, and plays the takeoff
    /// clip except in drive mode. Any other command is split on ';' and ':' into alternating name
    /// and value tokens.
    /// </summary>
    public void UpdateSound(string curentCommond)
    {

        if (!isJump && curentCommond == InputCotrol.takeoff)
        {
            StartCoroutine(JumpUP());
            previousCmd = curentCommond;
            stopTimer = 0;
            if (!DroneSettings.IsDrive())
            {
                SoundManager.instance.PlaySingle(InputCotrol.instance.takeoffClip, true);
            }
            return;
        }
        string[] cmdData = curentCommond.Split(';', ':');


        // Commands with fewer than eight tokens, that is fewer than four name/value pairs, are
        // ignored.
        if (cmdData.Length < 8)
        {
            return;
        }

        float maxValue = 0;
        int maxId = 0;
        // Steps through the pairs by their name index. A value that fails to parse counts as 0,
        // and the first pair with the largest positive value wins. Tokens name, 0, name, 3, name,
        // 5, name, 1 give maxValue 5 at index 4, the third pair.
        for (int i = 0; i < cmdData.Length - 1; i = i + 2)
        {
            var value = 0;
            int.TryParse(cmdData[i + 1], out value);
            if (value > maxValue)
            {
                maxValue = value;
                maxId = i;
            }

        }

        // When no value is positive, all three axes stop.
        if (maxValue == 0)
        {
            rotate = 0;
            upDown = 0;
            move = 0;
            return;
        }

        // Indexes 0, 2, 4 and 6 are the first four pairs. Each compares its name with an
        // InputCotrol constant to pick the direction and clip, and a non-matching name takes the
        // second branch. The value becomes the axis value; e.g. 5 on the first pair sets rotate to
        // -5 or 5.
        if (maxId == 0)
        {
            if (cmdData[maxId] == InputCotrol.move_left)
            {
                SoundManager.instance.PlaySingle(InputCotrol.instance.move_leftClip, false);
                rotate = -maxValue;
            }
            else
            {
                SoundManager.instance.PlaySingle(InputCotrol.instance.move_righClip, false);
                rotate = maxValue;
            }
        }
        else if (maxId == 2)
        {
            if (cmdData[maxId] == InputCotrol.move_up)
            {
                SoundManager.instance.PlaySingle(InputCotrol.instance.move_upClip, false);
                upDown = maxValue;

            }
            else
            {
                SoundManager.instance.PlaySingle(InputCotrol.instance.move_downClip, false);
                upDown = 0;
            }
        }
        else if (maxId == 4)
        {
            if (cmdData[maxId] == InputCotrol.motion_forward)
            {
                move = -maxValue;
                SoundManager.instance.PlaySingle(InputCotrol.instance.motion_forwardClip, false);
            }
            else
            {
                SoundManager.instance.PlaySingle(InputCotrol.instance.motion_backwardClip, false);
                move = maxValue;
            }
        }
        else if (maxId == 6)
        {
            if (cmdData[maxId] == InputCotrol.rotate_left)
            {
                SoundManager.instance.PlaySingle(InputCotrol.instance.rotate_leftClip, false);
                rotate = -maxValue;
            }
            else
            {
                SoundManager.instance.PlaySingle(InputCotrol.instance.rotate_rightClip, false);
                rotate = maxValue;
            }
        }
    }
}
