/*
 * Runs the pilot cockpit HUD of a networked drone session. Start subscribes handlers to
 * SmartfoxManager events and controller input, and OnDestroy removes them. Between those calls,
 * the four shield values in the shared DroneMissionState are mirrored into fill gauges, broadcast
 * by the main pilot and checked by an alarm that can lock the controls. Update advances the
 * mission clock, weapon salvo reloads, periodic shield repair and shortcut keys. Every 0.1 s it
 * also turns joystick, key and armrest input into drive commands for the server. Mission end fills
 * a results panel, and the main pilot sends the end-of-mission data only once.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;
using TMPro;
using System.Collections;

public class PilotCockpitUI : MonoBehaviour
{
	public RectTransform videoScreen;
	[SerializeField] private TMP_Text teamText;
	[SerializeField] private Text timeText;

	[SerializeField] private GameObject buttonsPanelLeft;
	[SerializeField] private GameObject buttonsPanelRight;

	/// <summary>
	/// Raised by 0.05 per matching pickup in UpdatePowerUp with no upper cap, then passed to both
	/// the flat and 360 gauges.
	/// </summary>
	[SerializeField] private float powerValue;
	[SerializeField] private float healthValue;
	[SerializeField] private float ammoValue;

	/// <summary>
	/// The local seat's current choice. The Left slot holds the main pilot's weapon and the Right
	/// slot the other seat's, filled locally by sendSelectedWeapon or from the network by
	/// ReceiveSelectedWeapon.
	/// </summary>
	public WeaponType weaponSelected;
	public WeaponType weaponSelectedLeft;
	public WeaponType weaponSelectedRight;

	[Header("Flat screen")]
	[SerializeField] private PowerUpCollect sheildFrontCollect;
	[SerializeField] private PowerUpCollect sheildBackCollect;
	[SerializeField] private PowerUpCollect sheildLeftCollect;
	[SerializeField] private PowerUpCollect sheildRightCollect;
	[SerializeField] private PowerUpCollect scanCollect;
	[SerializeField] private PowerUpCollect powerCollect;
	[SerializeField] private PowerUpCollect healthCollect;
	[SerializeField] private PowerUpCollect ammoCollect;
	[SerializeField] private SpriteRenderer recGlowLeft;
	[SerializeField] private SpriteRenderer recGlowRight;

	[Header("360 screen")]
	[SerializeField] private PowerUpCollect powerCollect360;
	[SerializeField] private PowerUpCollect healthCollect360;
	[SerializeField] private PowerUpCollect ammoCollect360;
	[SerializeField] private SpriteRenderer recGlowLeft360;
	[SerializeField] private SpriteRenderer recGlowRight360;

	[SerializeField] private Toggle laserSelect;
	[SerializeField] private Toggle missileSelect;
	[SerializeField] private Toggle flareSelect;


	[SerializeField] private Slider missileSalvoSlider;
	[SerializeField] private Text missileSalvoText;
	/// <summary>
	/// Shots left in the current missile salvo. GetMissile spends one per shot, and Update refills
	/// it to ClientARObjectManager.missileSalvo when a reload finishes.
	/// </summary>
	public int missileSolvo = 0;
	bool missileloding = false;

	[SerializeField] private Slider flareSalvoSlider;
	[SerializeField] private Text flareSalvoText;
	public int flareSolvo = 0;
	bool flareloding = false;
	float flareLoadingTime;
	float missileLoadingTime;

	/// <summary>
	/// Counted by DiskCollected and added to RingsCollected, both for the completion check in
	/// Update and for the collection-mode score.
	/// </summary>
	int disks;

	[SerializeField] private Text missiontimeText;
	/// <summary>
	/// Elapsed seconds, derived in Update as the mission time limit minus the last server timer
	/// value, and capped at the limit when reported.
	/// </summary>
	public float missionTime;

	[SerializeField] private Color colorPower;
	[SerializeField] private Color colorHealth;
	[SerializeField] private Color colorAmmo;
	[SerializeField] private Color colorSocial;

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before the first Start and after
	/// destruction.
	/// </summary>
	public static PilotCockpitUI instance;

	public RectTransform leftDot, rightDot;

	/// <summary>
	/// Null until LoadPresets succeeds. While null, SendPreset only changes highlights and sends
	/// nothing.
	/// </summary>
	JSONObject presets;

	[SerializeField] private RectTransform p1Rect;
	[SerializeField] private RectTransform p2Rect;
	[SerializeField] private RectTransform p3Rect;

	[SerializeField] private Sprite presetNormal;
	[SerializeField] private Sprite presetSelected;
	public RectTransform joystick;


	[SerializeField] private Slider forwardSlider;

	[SerializeField] private ToggleButtonImage rotationToggle;
	[SerializeField]
	private RectTransform thumbPos;

	[SerializeField]
	private AudioClip alarmClip;

	public WarningMessages warnigMessages;

	/// <summary>
	/// Set by checkAlarm. While true, Update skips the whole drive-command block.
	/// </summary>
	public bool isSheildDamaged = false;

	public GameObject controlObject;

	[SerializeField]
	private bool isControlsEnable;

	/// <summary>
	/// Filled and shown by SendMissionComplete, except in free flight and tourism modes.
	/// </summary>
	public RaceEndResults raceEndResults;

	public GameObject raceEndFlightComplete;

	bool isRaceStarted = false;

	public GameObject mapCameraObj;

	[SerializeField]
	private TMP_Text titleText;
	[SerializeField]
	private TMP_Text leftUserText;
	[SerializeField]
	private TMP_Text rightUserText;
	public bool isVideoScreenHit = false;

	/// <summary>
	/// Last value pushed to UpdateTime. Update uses it to derive missionTime, and RingCollected
	/// sends it with each ring.
	/// </summary>
	int serverTimer;

	bool useThumStick = false;

	DroneMissionState droneMissionState;

	float mouseWheelTime;
	bool mouseWheelEnable;

	/// <summary>
	/// Dead-zoned stick vectors from LeftStick and RightStick. Update scales them by 100 and lets
	/// them override the on-screen joystick per axis.
	/// </summary>
	public Vector2 left;
	public Vector2 right;

	void Start()
	{
		// The main pilot and camera observers start with control. Other users keep whatever
		// canControl already holds.
		if (DroneSettings.isMainPilot || DroneSettings.userType == UserType.CAMERA_OBSERVER)
		{
			DroneSettings.canControl = true;
		}

		instance = this;
		if (teamText != null)
		{
			teamText.text = DroneSettings.missionData.mission_name;
		}

		// Each subscription here has a matching removal in OnDestroy. The static events
		// OnRingPassed and RalveLixInputManager would otherwise keep calling this destroyed
		// component.
		SmartfoxManager.instance.updateTime += UpdateTime;
		SmartfoxManager.instance.updateDroneState += UpdateRemoteShield;
		PerformenceTest.buttonsLeft = buttonsPanelLeft;
		SmartfoxManager.instance.updateSelectedWeapon += ReceiveSelectedWeapon;
		SmartfoxManager.instance.presetChange += OnReceivePreset;
		SmartfoxManager.instance.inputDiskUpdate += OnReceiveDisk;
		SmartfoxManager.instance.moveSliderUpdate += OnReceiveMoveSlider;
		SmartfoxManager.instance.onTakeOff += OnTakeOff;
		SmartfoxManager.instance.onTakeOffFailed += OnTakeFailed;
		SmartfoxManager.instance.onControlStatus += OnControlStatus;
		SmartfoxManager.instance.onFullCommands += OnFullCommands;
		SmartfoxManager.OnRingPassed += RingCollectedRemote;

		missionTime = 0;

		if (DroneSettings.isObserver != true)
		{
			// Observers never load presets. The URL carries the passcode and the mission id.
			StartCoroutine(LoadPresets(DroneSettings.GetUrl("Presets", DroneSettings.passcodeStr + "&missionId=" + DroneSettings.missionData.missionId)));
		}

		// Shield values live in the shared mission state, so the gauges are synced to whatever
		// values it already holds.
		droneMissionState = GameStateManager.instace.droneMissionState;
		sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
		sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
		sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
		sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);

		if (mapCameraObj != null)
			mapCameraObj.SetActive(true);

		if (titleText != null)
		{
			titleText.text = DroneSettings.missionData.mission_name;
		}

		if (leftUserText != null)
		{
			leftUserText.text = DroneSettings.leftPilotName;
		}
		if (rightUserText != null)
		{
			rightUserText.text = DroneSettings.rightpilotName;
		}

		// Applies the server's current control flag. This also clears the touch start and may mark
		// the race as started.
		SetControlsActive(SmartfoxManager.instance.isControlsEnabled);

		RalveLixInputManager.NorthButton += OnNextPresetClicked;
		RalveLixInputManager.leftStickMovement += LeftStick;
		RalveLixInputManager.rightStick += RightStick;
	}

	void OnDestroy()
	{
		instance = null;
		SmartfoxManager.instance.updateTime -= UpdateTime;
		SmartfoxManager.instance.updateDroneState -= UpdateRemoteShield;
		SmartfoxManager.instance.updateSelectedWeapon -= ReceiveSelectedWeapon;
		SmartfoxManager.instance.presetChange -= OnReceivePreset;
		SmartfoxManager.instance.inputDiskUpdate -= OnReceiveDisk;
		SmartfoxManager.instance.moveSliderUpdate -= OnReceiveMoveSlider;
		SmartfoxManager.instance.onTakeOff -= OnTakeOff;
		SmartfoxManager.instance.onTakeOffFailed -= OnTakeFailed;
		SmartfoxManager.instance.onControlStatus -= OnControlStatus;
		SmartfoxManager.instance.onFullCommands -= OnFullCommands;
		SmartfoxManager.OnRingPassed -= RingCollectedRemote;

		RalveLixInputManager.NorthButton -= OnNextPresetClicked;
		RalveLixInputManager.leftStickMovement -= LeftStick;
		RalveLixInputManager.rightStick -= RightStick;
	}

	public void SetTitleText(string str)
	{
		if (titleText != null)
		{
			titleText.text = str;
		}
		if (teamText != null)
		{
			teamText.text = str;
		}
	}

	void LeftStick(Vector2 dir)
	{
		// Inputs with magnitude 0.15 or less become zero. For example, (0.1, 0.1) has magnitude
		// 0.141 and is dropped. Larger inputs are kept unscaled, so (0.2, 0) stays (0.2, 0).
		if (dir.magnitude > 0.15f)
		{
			left = dir;
		}
		else
		{
			left = Vector2.zero;
		}
	}

	void RightStick(Vector2 dir)
	{
		if (dir.magnitude > 0.15f)
		{
			right = dir;
		}
		else
		{
			right = Vector2.zero;
		}
	}

	public void OnScreenPointerDown()
	{
		isVideoScreenHit = true;
	}

	public void OnScreenPointerUp()
	{
		isVideoScreenHit = false;
	}

	public void OnFullCommands()
	{
	}

	/// <summary>
	/// The reset is overwritten on the next Update after takeoff, which derives missionTime from
	/// the server timer.
	/// </summary>
	public void OnTakeOff()
	{
		missionTime = 0;
		if (!GameStateManager.IsDiscoveryMode)
			warnigMessages.AddMessage(DroneMessage.Takeoff);
	}

	/// <summary>
	/// Refills every shield to full and refreshes the gauges locally without broadcasting. The
	/// alarm check then releases a shield lock if one was active.
	/// </summary>
	public void RestoreShields()
	{
		droneMissionState.shieldFrontValue = 1f;
		droneMissionState.shieldBackValue = 1f;
		droneMissionState.shieldLeftValue = 1f;
		droneMissionState.shieldRightValue = 1f;
		sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
		sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
		sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
		sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
		checkAlarm();
	}

	/// <summary>
	/// Subtracts damage from the named shield and clamps at 0, so 0.3 minus 0.5 becomes 0. Names
	/// other than front, back, left and right change no shield but still run the alarm check and
	/// the broadcast.
	/// </summary>
	public void UpdateShield(string sheildName, float damage)
	{
		if (sheildName == "front")
		{
			droneMissionState.shieldFrontValue -= damage;
			if (droneMissionState.shieldFrontValue < 0)
			{
				droneMissionState.shieldFrontValue = 0;
			}
			sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
		}
		else if (sheildName == "back")
		{
			droneMissionState.shieldBackValue -= damage;
			if (droneMissionState.shieldBackValue < 0)
			{
				droneMissionState.shieldBackValue = 0;
			}
			sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
		}
		else if (sheildName == "left")
		{
			droneMissionState.shieldLeftValue -= damage;
			if (droneMissionState.shieldLeftValue < 0)
			{
				droneMissionState.shieldLeftValue = 0;
			}
			sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
		}
		else if (sheildName == "right")
		{
			droneMissionState.shieldRightValue -= damage;
			if (droneMissionState.shieldRightValue < 0)
			{
				droneMissionState.shieldRightValue = 0;
			}
			sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
		}
		checkAlarm();

		// Only the main pilot broadcasts all four shields. Other clients apply them through
		// UpdateRemoteShield.
		if (DroneSettings.isMainPilot)
		{
			ISFSObject dataObject = new SFSObject();
			dataObject.PutDouble("fs", droneMissionState.shieldFrontValue);
			dataObject.PutDouble("bs", droneMissionState.shieldBackValue);
			dataObject.PutDouble("ls", droneMissionState.shieldLeftValue);
			dataObject.PutDouble("rs", droneMissionState.shieldRightValue);
			SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("DroneState", dataObject));
		}
	}

	/// <summary>
	/// Overwrites all four shields from the main pilot's DroneState message, narrowing doubles to
	/// float without clamping, then re-runs the alarm so remote damage also locks or unlocks the
	/// controls.
	/// </summary>
	public void UpdateRemoteShield(ISFSObject sfso)
	{
		droneMissionState.shieldFrontValue = (float)sfso.GetDouble("fs");
		droneMissionState.shieldBackValue = (float)sfso.GetDouble("bs");
		droneMissionState.shieldLeftValue = (float)sfso.GetDouble("ls");
		droneMissionState.shieldRightValue = (float)sfso.GetDouble("rs");
		sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
		sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
		sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
		sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
		checkAlarm();
	}


	/// <summary>
	/// The alarm only runs after takeoff, before mission completion, and in mission mode. Any
	/// shield under 0.1 locks the controls. The sound and message repeat at most once every 5
	/// seconds while the shield stays low.
	/// </summary>
	void checkAlarm()
	{
		if (GameStateManager.instace.isMissionCompleted || SmartfoxManager.instance.isTakeOff == false)
		{
			return;
		}
		if (GameStateManager.gameMode != GameStateManager.MissionMode)
		{
			return;
		}
		if (droneMissionState.shieldFrontValue < 0.1f || droneMissionState.shieldBackValue < 0.1f || droneMissionState.shieldLeftValue < 0.1f || droneMissionState.shieldRightValue < 0.1f)
		{
			// checkShiledTime starts at 0, so the first low reading sounds at once if more than 5
			// s of game time have passed.
			if (Time.time - checkShiledTime > 5)
			{
				SoundManager.instance.PlayMusic(alarmClip);
				warnigMessages.AddMessage(DroneMessage.CheckShields);
				checkShiledTime = Time.time;
			}
			isSheildDamaged = true;
			SetControlsActive(false);
		}
		else
		{
			SoundManager.instance.StopMusic();
			isSheildDamaged = false;
			// Unlocking restores the server's control flag rather than forcing the controls on, so
			// controls the server disabled stay off.
			SetControlsActive(SmartfoxManager.instance.isControlsEnabled);
		}
	}

	/// <summary>
	/// The four shield types add 0.05 to their shield, capped at 1, and flash the flat right glow.
	/// Power, health and ammo add 0.05 to their uncapped value and flash both right glows. The
	/// second chain is a separate if, so the shield types also fall into its final else and flash
	/// the left glows in the social colour.
	/// </summary>
	public void UpdatePowerUp(PowerUpType powerType)
	{
		if (powerType == PowerUpType.Shield)
		{
			recGlowRight.color = colorHealth;
			// Fades the glow's alpha to 1 over 0.3 s and ping-pongs it back once.
			LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
			droneMissionState.shieldFrontValue += 0.05f;
			if (droneMissionState.shieldFrontValue > 1)
			{
				droneMissionState.shieldFrontValue = 1;
			}
			sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
			checkAlarm();
		}
		else if (powerType == PowerUpType.SheildBack)
		{
			recGlowRight.color = colorHealth;
			LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
			droneMissionState.shieldBackValue += 0.05f;
			if (droneMissionState.shieldBackValue > 1)
			{
				droneMissionState.shieldBackValue = 1;
			}
			sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
			checkAlarm();
		}
		else if (powerType == PowerUpType.SheildLeft)
		{
			recGlowRight.color = colorHealth;
			LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
			droneMissionState.shieldLeftValue += 0.05f;
			if (droneMissionState.shieldLeftValue > 1)
			{
				droneMissionState.shieldLeftValue = 1;
			}
			sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
			checkAlarm();
		}
		else if (powerType == PowerUpType.SheildRight)
		{
			recGlowRight.color = colorHealth;
			LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
			droneMissionState.shieldRightValue += 0.05f;
			if (droneMissionState.shieldRightValue > 1)
			{
				droneMissionState.shieldRightValue = 1;
			}
			sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
			checkAlarm();
		}

		if (powerType == PowerUpType.Power)
		{
			recGlowRight.color = colorPower;
			recGlowRight360.color = colorPower;
			LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
			LeanTween.alpha(recGlowRight360.gameObject, 1, 0.3f).setLoopPingPong(1);
			powerValue += 0.05f;
			powerCollect.UpdateFill(powerValue);
			powerCollect360.UpdateFill(powerValue);
		}
		else if (powerType == PowerUpType.Health)
		{
			recGlowRight.color = colorHealth;
			recGlowRight360.color = colorHealth;
			LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
			LeanTween.alpha(recGlowRight360.gameObject, 1, 0.3f).setLoopPingPong(1);
			healthValue += 0.05f;
			healthCollect.UpdateFill(healthValue);
			healthCollect360.UpdateFill(healthValue);
		}
		else if (powerType == PowerUpType.Ammo)
		{
			recGlowRight.color = colorAmmo;
			recGlowRight360.color = colorAmmo;
			LeanTween.alpha(recGlowRight.gameObject, 1, 0.3f).setLoopPingPong(1);
			LeanTween.alpha(recGlowRight360.gameObject, 1, 0.3f).setLoopPingPong(1);
			ammoValue += 0.05f;
			ammoCollect.UpdateFill(ammoValue);
			ammoCollect360.UpdateFill(ammoValue);
		}
		else
		{
			recGlowLeft.color = colorSocial;
			recGlowLeft360.color = colorSocial;
			LeanTween.alpha(recGlowLeft.gameObject, 1, 0.3f).setLoopPingPong(1);
			LeanTween.alpha(recGlowLeft360.gameObject, 1, 0.3f).setLoopPingPong(1);
		}
	}

	public void UpdateTime(int time)
	{
		// Splits seconds for display, so 125 becomes "2:05" and 59 becomes "0:59".
		int minutes = time / 60;
		int seconds = time % 60;
		timeText.text = string.Format("{0:0}:{1:00}", minutes, seconds);
		serverTimer = time;

		// Outside replay rooms, a timer at or below zero ends the mission as failed (status 2),
		// unless it has already ended; later ticks leave the ended mission's results as they are.
		if (DroneSettings.isReplayRoom == false)
		{
			if (time <= 0 && !GameStateManager.instace.isMissionCompleted)
			{
				warnigMessages.AddMessage(DroneMessage.RaceFailed);
				warnigMessages.AddMessage(DroneMessage.ReturningToBase);
				SendMissionComplete(2);
			}
		}
	}

	public void OnControlStatus(ISFSObject sfso)
	{
		// A value of 1 enables the controls, and any other value disables them.
		int isEnable = sfso.GetInt("s");
		SetControlsActive(isEnable == 1);
	}

	/// <summary>
	/// Also clears touchStartPos and shows or hides controlObject to match the flag. Every control
	/// change funnels through here, including the alarm lock.
	/// </summary>
	public void SetControlsActive(bool enable)
	{
		Debug.Log("Controls " + enable);
		// isRaceStarted flips once, on the first control change after takeoff, in any mode except
		// discovery.
		if ((GameStateManager.gameMode != GameStateManager.DiscoveryMode && isRaceStarted == false) && SmartfoxManager.instance.isTakeOff)
		{
			isRaceStarted = true;
		}
		touchStartPos = Vector2.zero;
		isControlsEnable = enable;
		controlObject.SetActive(isControlsEnable);
	}

	public void OnTakeFailed()
	{
		warnigMessages.AddMessage(DroneMessage.TakeoffError);
	}

	public void OnTakeOffClicked()
	{
	}

	public void OnLandClicked()
	{
		// Only the main pilot, and only when not an observer, can trigger landing.
		if (DroneSettings.isMainPilot && DroneSettings.isObserver == false)
		{
			SoundManager.instance.PlayButtonClick();
			InputCotrol.instance.OnToggleLand(true);
		}
	}

	public void OnSwitchControl()
	{
		if (DroneSettings.isMainPilot)
		{
			SoundManager.instance.PlayButtonClick();
			// Flips local control and reports the new state to the server.
			DroneSettings.canControl = !DroneSettings.canControl;
			SmartfoxManager.instance.ChangeUserControl(DroneSettings.canControl);
		}
	}

	public void OnControlModeChange()
	{
		SoundManager.instance.PlayButtonClick();
		// Expects an OVRInputDrone component on the InputCotrol object.
		InputCotrol.instance.GetComponent<OVRInputDrone>().OnControlChangeClick();
	}

	public void SetEnableButtonPanels(bool enable)
	{
		buttonsPanelLeft.SetActive(enable);
		buttonsPanelRight.SetActive(enable);
	}

	public void OnLaserSelected()
	{
		// Observers cannot pick weapons. The same guard is in the other two selectors.
		if (DroneSettings.isObserver == true)
		{
			return;
		}
		weaponSelected = WeaponType.Lazer;
		laserSelect.isOn = true;
		sendSelectedWeapon();
		SoundManager.instance.PlayButtonClick();
	}
	public void OnMissileSelected()
	{
		if (DroneSettings.isObserver == true)
		{
			return;
		}
		weaponSelected = WeaponType.Missile;
		missileSelect.isOn = true;
		sendSelectedWeapon();
		SoundManager.instance.PlayButtonClick();
	}
	public void OnFlareSelected()
	{
		if (DroneSettings.isObserver == true)
		{
			return;
		}
		weaponSelected = WeaponType.Flare;
		flareSelect.isOn = true;
		sendSelectedWeapon();
		SoundManager.instance.PlayButtonClick();
	}

	/// <summary>
	/// Stores the choice in the local seat's slot, where main pilot means left. It broadcasts the
	/// weapon as an int with isLeft, then redraws both seats' markers.
	/// </summary>
	public void sendSelectedWeapon()
	{
		if (DroneSettings.isMainPilot)
		{
			weaponSelectedLeft = weaponSelected;
		}
		else
		{
			weaponSelectedRight = weaponSelected;
		}

		ISFSObject sfso = new SFSObject();
		sfso.PutInt("Selected", (int)weaponSelected);
		sfso.PutBool("isLeft", DroneSettings.isMainPilot);
		SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("SelectedWeapon", sfso));

		UpdateWeapons();
	}

	/// <summary>
	/// Applies a seat's choice from the network by its isLeft flag, then redraws, so both cockpits
	/// show both seats.
	/// </summary>
	public void ReceiveSelectedWeapon(ISFSObject sfso)
	{
		if (sfso.GetBool("isLeft"))
		{
			weaponSelectedLeft = (WeaponType)sfso.GetInt("Selected");
		}
		else
		{
			weaponSelectedRight = (WeaponType)sfso.GetInt("Selected");
		}
		UpdateWeapons();
	}

	/// <summary>
	/// Clears all three toggles and turns on each seat's weapon, so two toggles are on when the
	/// seats differ.
	/// </summary>
	void UpdateWeapons()
	{
		laserSelect.isOn = false;
		missileSelect.isOn = false;
		flareSelect.isOn = false;
		Debug.Log(weaponSelectedLeft.ToString() + "  weapon  " + weaponSelectedRight.ToString() + "   " + DroneSettings.isMainPilot.ToString());
		WeaponSelectUI(weaponSelectedLeft, true);
		WeaponSelectUI(weaponSelectedRight, false);
	}

	/// <summary>
	/// Moves the seat's dot to x -37 for left or 37 for right, at row y 105 for laser, 19 for
	/// missile or -67 for flare. Any other enum value leaves the toggles off and the dot in place.
	/// </summary>
	void WeaponSelectUI(WeaponType type, bool left)
	{
		switch (type)
		{
			case WeaponType.Lazer:
				laserSelect.isOn = true;
				if (left)
				{
					leftDot.anchoredPosition = new Vector2(-37, 105);
				}
				else
				{
					rightDot.anchoredPosition = new Vector2(37, 105);
				}
				break;
			case WeaponType.Missile:
				missileSelect.isOn = true;
				if (left)
				{
					leftDot.anchoredPosition = new Vector2(-37, 19);
				}
				else
				{
					rightDot.anchoredPosition = new Vector2(37, 19);
				}
				break;
			case WeaponType.Flare:
				flareSelect.isOn = true;
				if (left)
				{
					leftDot.anchoredPosition = new Vector2(-37, -67);
				}
				else
				{
					rightDot.anchoredPosition = new Vector2(37, -67);
				}
				break;
		}
	}

	public void EndMission()
	{
		Debug.Log("Return home Clicked ");
		// Only a non-observer after takeoff can end the mission. Status 2 makes the panel read
		// "FAILED - TIMEOUT".
		if (DroneSettings.isObserver == false)
		{
			if (SmartfoxManager.instance.isTakeOff == true)
			{
				SendMissionComplete(2);
			}
		}
	}

	/// <summary>
	/// Ranks drones in list order, 1 for the first entry. It waits 1 s before sending the lastrace
	/// extension request.
	/// </summary>
	IEnumerator sendRacePositions()
	{
		ISFSObject LastRacedataObject = new SFSObject();
		LastRacedataObject.PutInt("missionID", DroneSettings.missionData.missionId);
		LastRacedataObject.PutInt("levelID", 1);
		LastRacedataObject.PutUtfString("passcode", DroneSettings.passcodeStr);


		List<RemoteDroneData> pilots = GameStateManager.instace.droneManager.dronesList;

		ISFSArray arr = new SFSArray();

		for (int i = 0; i < pilots.Count; i++)
		{
			ISFSObject pilot = new SFSObject();
			pilot.PutInt("order", i + 1);
			pilot.PutInt("id", pilots[i].id);
			pilot.PutUtfString("pilot_name", pilots[i].name);
			pilot.PutInt("rings_collected", pilots[i].sequence);
			arr.AddSFSObject(pilot);
		}

		LastRacedataObject.PutSFSArray("pilots", arr);

		yield return new WaitForSeconds(1f);
		SmartfoxManager.instance.sfs.Send(new ExtensionRequest("$Unity.lastrace", LastRacedataObject));
	}

	float checkShiledTime;
	public bool isEndMission = false;
	/// <summary>
	/// Every call shows the results panel and calls MissionEnd. The network reports go out only
	/// from the main pilot, guarded by isEndMission so they are sent once.
	/// </summary>
	public void SendMissionComplete(int status)
	{
		Debug.Log("SendMissionComplete " + status);
		// Sum of the four shields times 100, truncated. For example, 1 + 0.5 + 0.25 + 0 gives 175,
		// and four full shields give 400.
		int shieldValue = (int)((droneMissionState.shieldFrontValue + droneMissionState.shieldBackValue + droneMissionState.shieldLeftValue + droneMissionState.shieldRightValue) * 100);
		int missionCompleteTime = (int)missionTime;

		if (DroneSettings.missionData != null)
		{
			// Caps the reported time at the mission's limit. With missionData null, the uncapped
			// time is kept.
			if (missionCompleteTime > DroneSettings.missionData.missionTimeLimit)
			{
				missionCompleteTime = DroneSettings.missionData.missionTimeLimit;
			}
		}

		int minutes = missionCompleteTime / 60;
		int seconds = missionCompleteTime % 60;

		// Free flight and tourism modes skip the results panel.
		if (GameStateManager.gameMode == GameStateManager.FreeFlightMode || GameStateManager.gameMode == GameStateManager.TourismMode)
		{
		}
		else
		{
			// Status 1 reads COMPLETED, and any other status reads "FAILED - TIMEOUT".
			raceEndResults.status.text = (status == 1) ? "COMPLETED" : "FAILED - TIMEOUT";
			raceEndResults.time.text = string.Format("{0:0}:{1:00}", minutes, seconds);
			raceEndResults.shieldScore.text = shieldValue.ToString();
			raceEndResults.attackScore.text = ClientARObjectManager.instance.defenceObjectsDestroyed.ToString() + "/" + ClientARObjectManager.instance.totalDefenceCount.ToString();
			raceEndResults.positionText.text = DroneManager.dronePos.ToString() + "/" + DroneManager.totalDrones.ToString();

			raceEndResults.gameObject.SetActive(true);
		}
		SoundManager.instance.StopMusic();
		GameStateManager.instace.MissionEnd();
		if (DroneSettings.isMainPilot)
		{
			// A second call on the main pilot still shows the panel and calls MissionEnd above,
			// but sends nothing.
			if (isEndMission == true)
				return;
			isEndMission = true;

			ISFSObject sfs = new SFSObject();
			sfs.PutInt("status", status);
			sfs.PutInt("missionTime", missionCompleteTime);
			sfs.PutInt("shieldScore", shieldValue);
			sfs.PutInt("defenceDes", ClientARObjectManager.instance.defenceObjectsDestroyed);
			sfs.PutInt("defenceCount", ClientARObjectManager.instance.totalDefenceCount);
			// Tells the other room members the outcome before the extension report below.
			SmartfoxManager.instance.SendPublicMessage("emission", sfs);

			ISFSObject dataObject = new SFSObject();
			dataObject.PutInt("mID", DroneSettings.missionData.missionId);   //mission id
			dataObject.PutInt("lID", 1);
			dataObject.PutInt("mSc", status);               //mission task complete
			dataObject.PutInt("dur", missionCompleteTime);               //mission time

			dataObject.PutInt("sco", shieldValue);             //shield value
			dataObject.PutInt("ssc", shieldValue);
			dataObject.PutInt("sfr", 31);
			dataObject.PutInt("ode", 4);
			if (GameStateManager.gameMode == GameStateManager.CollectionMode)
			{
				// In collection mode, the score compares rings plus disks collected against the total
				// rings plus disks.
				dataObject.PutInt("ict", ClientARObjectManager.instance.totalRingCount + ClientARObjectManager.instance.totalDiskCount);  //Collected score - Total objects
				// For example, 7 rings plus 2 disks gives ic 9, reported against ict, the total of
				// rings plus disks.
				dataObject.PutInt("ic", droneMissionState.RingsCollected + disks);       //Collected score

			}
			if (GameStateManager.gameMode == GameStateManager.MissionMode)
			{
				List<RemoteDroneData> pilots = GameStateManager.instace.droneManager.dronesList;

				ISFSArray arr = new SFSArray();
				for (int i = 0; i < pilots.Count; i++)
				{
					ISFSObject pilot = new SFSObject();
					pilot.PutInt("id", pilots[i].id);
					pilot.PutUtfString("pilot_name", pilots[i].name);
					// Only entries with id -1 report their sequence. Every other drone is reported
					// with 0 rings.
					if (pilots[i].id == -1)
					{
						pilot.PutInt("rings_collected", pilots[i].sequence);
					}
					else
					{
						pilot.PutInt("rings_collected", 0);
					}
					arr.AddSFSObject(pilot);
				}
				dataObject.PutSFSArray("pilots", arr);
			}

			//ARS not defined
			ISFSArray ARS = new SFSArray();
			ISFSObject aR = new SFSObject();
			aR.PutInt("aOID", -1);  //aRO id
			aR.PutInt("aOSt", -1);  //aRO status
			ARS.AddSFSObject(aR);
			dataObject.PutSFSArray("ARS", ARS);

			//WMI not defined
			ISFSArray WMI = new SFSArray();
			ISFSObject wPM = new SFSObject();
			wPM.PutInt("wID", -1);
			wPM.PutInt("wBC", -1);
			wPM.PutInt("wRC", -1);
			WMI.AddSFSObject(wPM);
			dataObject.PutSFSArray("WMI", WMI);

			ISFSObject DRS = new SFSObject();
			// Each shield as a truncated integer percentage, so 0.999 becomes 99.
			DRS.PutInt("sFD", (int)(droneMissionState.shieldFrontValue * 100));     //shield front
			DRS.PutInt("sBD", (int)(droneMissionState.shieldBackValue * 100));     //shield back
			DRS.PutInt("sLD", (int)(droneMissionState.shieldLeftValue * 100));     //shield left
			DRS.PutInt("sRD", (int)(droneMissionState.shieldRightValue * 100));     //shield right
			dataObject.PutSFSObject("DRS", DRS);

			ISFSArray PFD = new SFSArray();
			ISFSObject pFDs = new SFSObject();
			pFDs.PutInt("cod", DroneSettings.passcode);
			// 0 marks the main pilot and 1 any other seat.
			pFDs.PutInt("iRS", DroneSettings.isMainPilot ? 0 : 1);
			pFDs.PutInt("wID", -1);
			pFDs.PutInt("sho", -1);
			pFDs.PutInt("aOi", -1);
			pFDs.PutInt("aOD", -1);
			PFD.AddSFSObject(pFDs);
			dataObject.PutSFSArray("PFD", PFD);

			SmartfoxManager.instance.SendExtentionResponce("$Unity.endofmission", dataObject, false);

			Debug.Log("end of the mission");
		}
	}

	/// <summary>
	/// Starts both reloads. Update advances their timers from their current values and refills the
	/// salvos when done.
	/// </summary>
	public void LoadSalvo()
	{
		flareloding = true;
		missileloding = true;
	}
	/// <summary>
	/// Reset on every control change in SetControlsActive.
	/// </summary>
	private Vector2 touchStartPos = Vector2.zero;
	private Vector2 touchCurrPos = Vector2.zero;

	/// <summary>
	/// Accumulates frame time so drive commands are sent at most every 0.1 s.
	/// </summary>
	float inputCheckTime;
	bool touchActive;
	/// <summary>
	/// Time of the last repair tick, compared against DroneSettings.auto_repair_shields_seconds.
	/// </summary>
	float sheilRepairTime;

	void Update()
	{
		if (SmartfoxManager.instance.isTakeOff)
		{
			if (GameStateManager.gameMode == GameStateManager.MissionMode || GameStateManager.gameMode == GameStateManager.CollectionMode)
			{
				// Rings plus disks are compared with their totals. With 10 rings and 2 disks, 9 +
				// 2 keeps the clock running, while 10 + 2 ends the mission with status 1 unless in
				// free flight or already completed. With both totals 0, the mission ends on the
				// first frame after takeoff.
				if ((droneMissionState.RingsCollected + disks) < (ClientARObjectManager.instance.totalRingCount + ClientARObjectManager.instance.totalDiskCount))
				{
					// With a 300 s limit and a server timer of 240, this shows "1:00".
					missionTime = DroneSettings.missionData.missionTimeLimit - serverTimer;
					int minutes = (int)missionTime / 60;
					int seconds = (int)missionTime % 60;
					missiontimeText.text = string.Format("{0:0}:{1:00}", minutes, seconds);
				}
				else if (!DroneSettings.freeFlight && GameStateManager.instace.isMissionCompleted == false)
				{
					warnigMessages.AddMessage(DroneMessage.RaceCompleted);
					warnigMessages.AddMessage(DroneMessage.ReturningToBase);
					SendMissionComplete(1);
				}

			}
			else
			{
				missionTime = DroneSettings.missionData.missionTimeLimit - serverTimer;
				int minutes2 = (int)missionTime / 60;
				int seconds2 = (int)missionTime % 60;
				missiontimeText.text = string.Format("{0:0}:{1:00}", minutes2, seconds2);
			}
		}
		if (missileloding)
		{
			missileLoadingTime += Time.deltaTime;
			// The slider shows reload progress as a fraction. For example, 1.5 s of a 3 s loading
			// time gives 0.5.
			missileSalvoSlider.value = missileLoadingTime / ClientARObjectManager.instance.missileLoadingTime;
			if (missileLoadingTime >= ClientARObjectManager.instance.missileLoadingTime)
			{
				missileloding = false;
				missileSolvo = ClientARObjectManager.instance.missileSalvo;
				missileSalvoText.text = missileSolvo.ToString();
			}
		}

		if (flareloding)
		{
			flareLoadingTime += Time.deltaTime;
			flareSalvoSlider.value = flareLoadingTime / ClientARObjectManager.instance.flareLoadingTime;
			if (flareLoadingTime >= ClientARObjectManager.instance.flareLoadingTime)
			{
				flareloding = false;
				flareSolvo = ClientARObjectManager.instance.flareSalvo;
				flareSalvoText.text = flareSolvo.ToString();
			}
		}

		// The tick timer resets on every client, but only the main pilot repairs. Each shield
		// below 1 gains 0.01 per tick. With a 2 s interval, an empty shield refills in 100 ticks,
		// or 200 s.
		if (Time.time - sheilRepairTime > DroneSettings.auto_repair_shields_seconds)
		{
			sheilRepairTime = Time.time;
			if (DroneSettings.isMainPilot)
			{
				bool isChanged = false;
				if (droneMissionState.shieldFrontValue < 1)
				{
					isChanged = true;
					droneMissionState.shieldFrontValue += 0.01f;
					if (droneMissionState.shieldFrontValue > 1)
					{
						droneMissionState.shieldFrontValue = 1;
					}
					sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
				}

				if (droneMissionState.shieldBackValue < 1)
				{
					isChanged = true;
					droneMissionState.shieldBackValue += 0.01f;
					if (droneMissionState.shieldBackValue > 1)
					{
						droneMissionState.shieldBackValue = 1;
					}
					sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
				}

				if (droneMissionState.shieldLeftValue < 1)
				{
					isChanged = true;
					droneMissionState.shieldLeftValue += 0.01f;
					if (droneMissionState.shieldLeftValue > 1)
					{
						droneMissionState.shieldLeftValue = 1;
					}
					sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
				}

				if (droneMissionState.shieldRightValue < 1)
				{
					isChanged = true;
					droneMissionState.shieldRightValue += 0.01f;
					if (droneMissionState.shieldRightValue > 1)
					{
						droneMissionState.shieldRightValue = 1;
					}
					sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
				}

				// Broadcasts and re-checks the alarm only when a shield actually changed, so full
				// shields send nothing.
				if (isChanged == true)
				{
					checkAlarm();
					ISFSObject dataObject = new SFSObject();
					dataObject.PutDouble("fs", droneMissionState.shieldFrontValue);
					dataObject.PutDouble("bs", droneMissionState.shieldBackValue);
					dataObject.PutDouble("ls", droneMissionState.shieldLeftValue);
					dataObject.PutDouble("rs", droneMissionState.shieldRightValue);
					SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("DroneState", dataObject));
				}
			}

		}

		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			OnPreset1Clicked();
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			OnPreset2Clicked();
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			OnPreset3Clicked();
		}

		// One weapon step per 0.5 s at most. The wheel must also pass a frame at rest to re-arm
		// mouseWheelEnable, so a long continuous scroll gives a single step. Scrolling up selects
		// the previous weapon and down the next.
		if ((Time.time - mouseWheelTime) > 0.5f)
		{
			if (Input.mouseScrollDelta.y > 0f)
			{
				if (mouseWheelEnable)
				{
					ChangeWeapon(-1);
					mouseWheelEnable = false;
					mouseWheelTime = Time.time;
				}
			}
			else if (Input.mouseScrollDelta.y < 0f)
			{
				if (mouseWheelEnable)
				{
					ChangeWeapon(1);
					mouseWheelEnable = false;
					mouseWheelTime = Time.time;
				}
			}
			else
			{
				mouseWheelEnable = true;
			}
		}

		// Drive input is processed only after takeoff, with healthy shields and controls enabled.
		if (SmartfoxManager.instance.isTakeOff && isSheildDamaged == false && isControlsEnable)
		{
			Vector2 handleforce = Vector2.zero;
			Vector2 diskforce = Vector2.zero;

			if (DroneSettings.canControl == false)
			{
				// A seat without control eases its joystick 20% per frame toward the position sent
				// by the controlling seat.
				joystick.localPosition = Vector3.Lerp(joystick.localPosition, targetDiskPosition, 0.2f);
			}

			inputCheckTime += Time.deltaTime;
			// This return leaves Update, so everything below runs every 0.1 s, while the easing
			// above runs every frame.
			if (inputCheckTime < 0.1f)
				return;
			inputCheckTime = 0f;

			Vector2 dir = joystick.localPosition;

			// Clamps the joystick to ±500 per axis. The WASD keys below override it with the full
			// ±500.
			if (dir.x > 500f)
			{
				dir.x = 500f;
			}
			if (dir.x < -500f)
			{
				dir.x = -500f;
			}
			if (dir.y > 500f)
			{
				dir.y = 500f;
			}
			if (dir.y < -500f)
			{
				dir.y = -500f;
			}

			if (Input.GetKey(KeyCode.W))
			{
				dir.y = 500;
			}
			else if (Input.GetKey(KeyCode.S))
			{
				dir.y = -500;
			}
			if (Input.GetKey(KeyCode.A))
			{
				dir.x = -500;
			}
			else if (Input.GetKey(KeyCode.D))
			{
				dir.x = 500;
			}
			// F and V set forward/back, and Q and E set strafe, each to ±1. The keys are the only
			// source of handleforce and diskforce.
			if (Input.GetKey(KeyCode.F))
			{
				handleforce.y = diskforce.y = 1;
			}
			else if (Input.GetKey(KeyCode.V))
			{
				handleforce.y = diskforce.y = -1;
			}
			else
			{
				handleforce.y = diskforce.y = 0;
			}
			if (Input.GetKey(KeyCode.Q))
			{
				handleforce.x = diskforce.x = -1;
			}
			else if (Input.GetKey(KeyCode.E))
			{
				handleforce.x = diskforce.x = 1;
			}
			else
			{
				handleforce.x = diskforce.x = 0;
			}

			float forwardSpeed = handleforce.y;
			float straifSpeed = handleforce.x;

			if (DroneSettings.canControl)
			{
				// The thumb marker moves 31 units per unit of force. OnReceiveDisk uses the same
				// scale.
				thumbPos.localPosition = diskforce * 31;
			}

			// Force 1 gives 150, which passes the dead zone of 20 and is clamped to 100. Key input
			// therefore yields only 0 or ±100.
			int left_right_speed = (int)(straifSpeed * 150);
			int forward_backward_speed = (int)(forwardSpeed * 150);
			if (Mathf.Abs(left_right_speed) < 20)
			{
				left_right_speed = 0;
			}
			if (Mathf.Abs(forward_backward_speed) < 20)
			{
				forward_backward_speed = 0;
			}

			if (left_right_speed > 100)
			{
				left_right_speed = 100;
			}
			if (left_right_speed < -100)
			{
				left_right_speed = -100;
			}
			if (forward_backward_speed > 100)
			{
				forward_backward_speed = 100;
			}
			if (forward_backward_speed < -100)
			{
				forward_backward_speed = -100;
			}

			// Joystick values map by /5, so ±500 becomes ±100 and x = 250 gives rotation 50.
			int rotation = (int)(dir.x / 5);
			// Forward input is negated into backward_speed.
			int backward_speed = -forward_backward_speed;
			int right_speed = left_right_speed;
			int vertical_speed = (int)(dir.y / 5);
			int armrestRotation = (int)(left.x*100);
			int armrestVertical = (int)(left.y*100);
			int armrestRotationRight = (int)(right.x*100);
			// The right stick's y is negated, so pushing it up yields a negative backward speed.
			int armrestHorizontal = -(int)(right.y*100);

			// For each axis the armrest value wins when its magnitude is larger. For example,
			// joystick rotation 40 against armrest -60 gives -60.
			if (Mathf.Abs(armrestRotation) > Mathf.Abs(rotation))
			{
				rotation = armrestRotation;
			}
			if (Mathf.Abs(armrestVertical) > Mathf.Abs(vertical_speed))
			{
				vertical_speed = armrestVertical;
			}
			if (Mathf.Abs(armrestRotationRight) > Mathf.Abs(right_speed))
			{
				right_speed = armrestRotationRight;
			}
			if (Mathf.Abs(armrestHorizontal) > Mathf.Abs(backward_speed))
			{
				backward_speed = armrestHorizontal;
			}			

			// Only the controlling client in a room sends commands. The last argument is false
			// only when both the local and server full-control flags are true.
			if (DroneSettings.canControl && SmartfoxManager.instance.myRoom != null)
			{
				Debug.Log("cockpit ui");
				SmartfoxManager.instance.SendCommandMulti(rotation, vertical_speed, right_speed, backward_speed, !SeatModeControl.isLocalFullControl || !SmartfoxManager.isFullControl);

				// Mirrors the raw joystick and disk force to the other seat, which applies them in
				// OnReceiveDisk.
				ISFSObject dataObject = new SFSObject();
				dataObject.PutFloat("x", joystick.localPosition.x);
				dataObject.PutFloat("y", joystick.localPosition.y);
				dataObject.PutFloat("tx", diskforce.x);
				dataObject.PutFloat("ty", diskforce.y);
				SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("inputDisk", dataObject));
			}
		}
	}

	/// <summary>
	/// Returns the longer vector, and a on a tie.
	/// </summary>
	static UnityEngine.Vector2 CalculateAbsMax(UnityEngine.Vector2 a, UnityEngine.Vector2 b)
	{
		float aSqr = a.sqrMagnitude;
		float bSqr = b.sqrMagnitude;

		if (aSqr >= bSqr)
		{
			return a;
		}
		return b;
	}

	bool isDiskActive = false;
	public void OnDiskEnable()
	{
		isDiskActive = true;
	}

	public void OnDiskDisable()
	{
		isDiskActive = false;
		// The controlling seat sends a zeroed disk so the other seat's joystick eases back to
		// centre and its thumb marker resets.
		if (DroneSettings.canControl)
		{
			ISFSObject dataObject = new SFSObject();
			dataObject.PutFloat("x", 0);
			dataObject.PutFloat("y", 0);
			dataObject.PutFloat("tx", 0);
			dataObject.PutFloat("ty", 0);
			SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("inputDisk", dataObject));
		}
	}

	Vector2 targetDiskPosition = Vector2.zero;
	public void OnReceiveDisk(ISFSObject sfso)
	{
		// The joystick only gets a target, eased toward in Update, while the thumb marker jumps
		// directly at 31 units per unit of force.
		targetDiskPosition = new Vector2(sfso.GetFloat("x"), sfso.GetFloat("y"));
		thumbPos.localPosition = new Vector2(sfso.GetFloat("tx") * 31, sfso.GetFloat("ty") * 31);

	}

	public void OnReceiveMoveSlider(ISFSObject sfso)
	{
		forwardSlider.value = sfso.GetFloat("move");
	}

	public void OnSendMoveSlider()
	{
		ISFSObject dataObject = new SFSObject();
		// Shares the slider value with the room, and OnReceiveMoveSlider applies it on the other
		// clients.
		dataObject.PutFloat("move", forwardSlider.value);
		SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("move", dataObject));
	}


	/// <summary>
	/// Returns false while reloading. With stock left, it spends one and returns true. At zero it
	/// starts a reload from 0 and returns false, so the shot that finds the rack empty is not
	/// fired. With a salvo of 3, the fourth call starts the reload.
	/// </summary>
	public bool GetMissile()
	{
		if (missileloding == true)
		{
			return false;
		}
		if (missileSolvo > 0)
		{
			missileSolvo--;
			missileSalvoText.text = missileSolvo.ToString();
			return true;
		}
		else if (missileloding == false)
		{
			missileSalvoSlider.value = 0;
			missileLoadingTime = 0;
			missileloding = true;
		}
		return false;
	}

	/// <summary>
	/// Same stock and reload rule as GetMissile, applied to flares.
	/// </summary>
	public bool GetFlare()
	{
		if (flareloding == true)
		{
			return false;
		}
		if (flareSolvo > 0)
		{
			flareSolvo--;
			flareSalvoText.text = flareSolvo.ToString();
			return true;
		}
		else if (flareloding == false)
		{
			flareSalvoSlider.value = 0;
			flareLoadingTime = 0;
			flareloding = true;
		}
		return false;
	}

	/// <summary>
	/// Cycles through the contiguous enum range Lazer to Flare, wrapping at both ends: Lazer with
	/// -1 gives Flare, Flare with +1 gives Lazer. A val of 0 keeps the weapon but still
	/// rebroadcasts it. Unlike the toggle handlers, this has no observer guard.
	/// </summary>
	public void ChangeWeapon(int val)
	{
		Debug.Log("Weapon Sel " + val + " " + weaponSelected.ToString());
		if (val > 0)
		{
			weaponSelected = weaponSelected + 1;
			if (weaponSelected > WeaponType.Flare)
			{
				weaponSelected = WeaponType.Lazer;
			}
		}
		else if (val < 0)
		{
			weaponSelected = weaponSelected - 1;
			if (weaponSelected < WeaponType.Lazer)
			{
				weaponSelected = WeaponType.Flare;
			}
		}
		switch (weaponSelected)
		{
			case WeaponType.Lazer:
				laserSelect.isOn = true;
				break;
			case WeaponType.Missile:
				missileSelect.isOn = true;
				break;
			case WeaponType.Flare:
				flareSelect.isOn = true;
				break;
		}
		sendSelectedWeapon();
	}

	IEnumerator LoadPresets(string url)
	{
		using WWW myWWW = new WWW(url);
		yield return myWWW;
		Debug.Log("mission " + url);
		// On a download error presets stays null, so later preset changes only update highlights.
		if (string.IsNullOrEmpty(myWWW.error) == true)
		{
			presets = new JSONObject(myWWW.text, -2, false, false);
			if (DroneSettings.isMainPilot == true)
			{
				// The main pilot announces preset 0 as soon as the presets arrive.
				SendPreset(0);
			}
		}
	}

	int presetSelectedId;

	/// <summary>
	/// Cycles the preset index 0, 1, 2, 0, starting from the last locally chosen id.
	/// </summary>
	void OnNextPresetClicked()
	{
		presetSelectedId++;
		if (presetSelectedId > 2)
		{
			presetSelectedId = 0;
		}
		SendPreset(presetSelectedId);
	}

	public void OnPreset1Clicked()
	{
		if (DroneSettings.isObserver == true)
		{
			return;
		}
		SoundManager.instance.PlayButtonClick();
		SendPreset(0);
	}
	public void OnPreset2Clicked()
	{
		if (DroneSettings.isObserver == true)
		{
			return;
		}
		SoundManager.instance.PlayButtonClick();
		SendPreset(1);
	}

	public void OnPreset3Clicked()
	{
		if (DroneSettings.isObserver == true)
		{
			return;
		}
		SoundManager.instance.PlayButtonClick();
		SendPreset(2);
	}

	void SendPreset(int i)
	{
		// Highlights the choice locally even when presets are not loaded. The send below expects
		// presets["info"] to hold at least i + 1 entries, and truncates each number to int.
		presetSelectedId = i;
		p2Rect.GetComponent<Image>().sprite = presetNormal;
		p3Rect.GetComponent<Image>().sprite = presetNormal;
		p1Rect.GetComponent<Image>().sprite = presetNormal;
		switch (presetSelectedId)
		{
			case 0:
				p1Rect.GetComponent<Image>().sprite = presetSelected;
				break;
			case 1:
				p2Rect.GetComponent<Image>().sprite = presetSelected;
				break;
			case 2:
				p3Rect.GetComponent<Image>().sprite = presetSelected;
				break;
		}
		if (presets != null)
		{
			ISFSObject jObject = new SFSObject();
			jObject.PutUtfString("pilot_preset_name", presets["info"][i]["pilot_preset_name"].str);
			jObject.PutInt("left_right_speed", (int)presets["info"][i]["left_right_speed"].n);
			jObject.PutInt("up_down_speed", (int)presets["info"][i]["up_down_speed"].n);
			jObject.PutInt("forward_backward_speed", (int)presets["info"][i]["forward_backward_speed"].n);
			jObject.PutInt("minimum_threshold", (int)presets["info"][i]["minimum_threshold"].n);
			jObject.PutInt("rotation_speed", (int)presets["info"][i]["rotation_speed"].n);
			jObject.PutInt("drone_max_speeds", (int)presets["info"][i]["drone_max_speeds"].n);
			jObject.PutInt("dead_zones", (int)presets["info"][i]["dead_zones"].n);
			jObject.PutInt("index", i);
			SmartfoxManager.instance.SendPublicMessage("preset_change", jObject);
			Debug.Log("preset_change");
		}
	}

	/// <summary>
	/// Only moves the highlight. presetSelectedId is not updated, so the next-preset button
	/// continues from the local choice. An index outside 0 to 2 leaves all three buttons normal.
	/// </summary>
	public void OnReceivePreset(ISFSObject sfso)
	{
		int index = sfso.GetInt("index");

		p1Rect.GetComponent<Image>().sprite = presetNormal;
		p2Rect.GetComponent<Image>().sprite = presetNormal;
		p3Rect.GetComponent<Image>().sprite = presetNormal;
		if (index == 0)
		{
			p1Rect.GetComponent<Image>().sprite = presetSelected;
		}
		else if (index == 1)
		{
			p2Rect.GetComponent<Image>().sprite = presetSelected;
		}
		else if (index == 2)
		{
			p3Rect.GetComponent<Image>().sprite = presetSelected;
		}
	}

	public void DiskCollected(int id)
	{
		// The id is not used. Each call counts one disk toward completion.
		disks++;
	}

	public void RingCollectedRemote(int RingsCollected)
	{
		// Applies only forward progress. The ring at index RingsCollected - 1, the last one
		// passed, is marked collected. For example, going from 3 to 5 marks only index 4.
		if (droneMissionState.RingsCollected < RingsCollected)
		{
			Collectable obj = ClientARObjectManager.instance.GetRing(RingsCollected - 1);
			if (obj != null)
			{
				obj.CollecRemote();
			}
			droneMissionState.RingsCollected = RingsCollected;
		}
	}

	

	public void RingCollected(int id, int sequence)
	{
		// Sets the count to the given sequence even if it is lower than the current one. Only the
		// main pilot sends the pass time, using the last server timer value.
		droneMissionState.RingsCollected = sequence;
		if (DroneSettings.isMainPilot)
		{
			SmartfoxManager.instance.sendRingPassTime(serverTimer, sequence);
		}
	}
}
