/*
 * Lets the two pilots of one drone each pick laser, missile or flare, and limits missile and flare
 * fire with salvos that reload over time. A local pick goes into weaponSelected. It is stored as
 * the left choice on the main pilot or the right choice on the other pilot, and sent as a
 * SelectedWeapon public message. ReceiveSelectedWeapon stores the other pilot's pick the same way.
 * UpdateWeapons then redraws the toggles and moves a left and a right dot onto each pilot's
 * weapon. GetMissile and GetFlare spend salvo shots, and Update refills a salvo once its loading
 * time has passed.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using UnityEngine.UI;


public class WeaponSelection : MonoBehaviour
{
    /// <summary>
    /// The local pilot's pick. On every client, weaponSelectedLeft holds the main pilot's weapon
    /// and weaponSelectedRight the other pilot's.
    /// </summary>
    public WeaponType weaponSelected = WeaponType.Lazer;
    public WeaponType weaponSelectedLeft = WeaponType.Lazer;
    public WeaponType weaponSelectedRight = WeaponType.Lazer;

    [SerializeField] private Toggle laserSelect;
    [SerializeField] private Toggle missileSelect;
    [SerializeField] private Toggle flareSelect;

    [SerializeField] private Slider missileSalvoSlider;
    [SerializeField] private Text missileSalvoText;
    /// <summary>
    /// Shots left in the current salvo. It starts at 0, so the first GetMissile call starts a
    /// reload instead of firing.
    /// </summary>
    public int missileSolvo;
    bool missileloding;

    [SerializeField] private Slider flareSalvoSlider;
    [SerializeField] private Text flareSalvoText;
    public int flareSolvo;
    bool flareloding;

    float flareLoadingTime;
    float missileLoadingTime;
    public RectTransform leftDot;
    public RectTransform rightDot;
    public static WeaponSelection instance;

    void Awake()
    {
        instance = this;
        // Click handlers are attached as PointerClick EventTrigger entries on each toggle.
        // SmartfoxManager.instance is dereferenced below, so it must be set before this Awake
        // runs.
        laserSelect.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(Util.CreateEntry(UnityEngine.EventSystems.EventTriggerType.PointerClick, new UnityEngine.Events.UnityAction(OnLaserSelected)));
        missileSelect.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(Util.CreateEntry(UnityEngine.EventSystems.EventTriggerType.PointerClick, new UnityEngine.Events.UnityAction(OnMissileSelected)));
        flareSelect.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(Util.CreateEntry(UnityEngine.EventSystems.EventTriggerType.PointerClick, new UnityEngine.Events.UnityAction(OnFlareSelected)));


        SmartfoxManager.instance.updateSelectedWeapon += ReceiveSelectedWeapon;
    }

    void OnDestroy()
    {
        SmartfoxManager.instance.updateSelectedWeapon -= ReceiveSelectedWeapon;
    }

    // Update is called once per frame
    void Update()
    {
        // Reload progress. The slider shows elapsed time over loading time, so 1 s of a 4 s load
        // shows 0.25. When the load time is reached, the salvo refills to ClientARObjectManager's
        // salvo size and loading stops.
        if (missileloding)
        {
            missileLoadingTime += Time.deltaTime;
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
    }

    /// <summary>
    /// Observers return without changing anything. Otherwise the pick is stored, sent and answered
    /// with a click sound; OnMissileSelected and OnFlareSelected work the same way.
    /// </summary>
    public void OnLaserSelected()
    {
        if (DroneSettings.isObserver)
            return;

        weaponSelected = WeaponType.Lazer;
        laserSelect.isOn = true;
        sendSelectedWeapon();

        SoundManager.instance.PlayButtonClick();
    }

    public void OnMissileSelected()
    {
        if (DroneSettings.isObserver)
            return;

        weaponSelected = WeaponType.Missile;
        missileSelect.isOn = true;
        sendSelectedWeapon();

        SoundManager.instance.PlayButtonClick();
    }

    public void OnFlareSelected()
    {
        if (DroneSettings.isObserver)
            return;

        weaponSelected = WeaponType.Flare;
        flareSelect.isOn = true;
        sendSelectedWeapon();

        SoundManager.instance.PlayButtonClick();
    }

    /// <summary>
    /// isLeft is true on the main pilot, which decides which of the two fields the receiver
    /// updates.
    /// </summary>
    public void sendSelectedWeapon()
    {
        if (DroneSettings.isMainPilot)
            weaponSelectedLeft = weaponSelected;
        else
            weaponSelectedRight = weaponSelected;

        ISFSObject data = new SFSObject();
        data.PutInt("Selected", (int)weaponSelected);
        data.PutBool("isLeft", DroneSettings.isMainPilot);
        SmartfoxManager.instance.sfs.Send(new Sfs2X.Requests.PublicMessageRequest("SelectedWeapon", data));

        UpdateWeapons();
    }

    public void ReceiveSelectedWeapon(ISFSObject sfso)
    {
        if (sfso.GetBool("isLeft"))
            weaponSelectedLeft = (WeaponType)(sfso.GetInt("Selected"));
        else
            weaponSelectedRight = (WeaponType)(sfso.GetInt("Selected"));

        UpdateWeapons();
    }

    /// <summary>
    /// All toggles are cleared first, then both pilots' weapons are turned on, so two toggles are
    /// on when the pilots differ. The dots sit at x -37 for left and x 37 for right, on rows y 105,
    /// 19 and -67 for laser, missile and flare.
    /// </summary>
    void UpdateWeapons()
    {
        laserSelect.isOn = false;
        missileSelect.isOn = false;
        flareSelect.isOn = false;
        Debug.Log(weaponSelectedLeft.ToString() + "  weapon  " + weaponSelectedRight.ToString() + "   " + DroneSettings.isMainPilot);
        WeaponSelectUI(weaponSelectedLeft, true);
        WeaponSelectUI(weaponSelectedRight, false);
    }

    void WeaponSelectUI(WeaponType type, bool left)
    {
        switch (type)
        {
            case WeaponType.Lazer:
                laserSelect.isOn = true;
                if (left)
                    leftDot.anchoredPosition = new Vector2(-37, 105);
                else
                    rightDot.anchoredPosition = new Vector2(37, 105);
                break;
            case WeaponType.Missile:
                missileSelect.isOn = true;
                if (left)
                    leftDot.anchoredPosition = new Vector2(-37, 19);
                else
                    rightDot.anchoredPosition = new Vector2(37, 19);
                break;
            case WeaponType.Flare:
                flareSelect.isOn = true;
                if (left)
                    leftDot.anchoredPosition = new Vector2(-37, -67);
                else
                    rightDot.anchoredPosition = new Vector2(37, -67);
                break;
        }


    }


    /// <summary>
    /// Returns false while reloading. With shots left, it spends one and returns true; with none,
    /// it starts a reload and returns false. A salvo of 2 fires twice, and the third call starts
    /// loading. GetFlare follows the same steps.
    /// </summary>
    public bool GetMissile()
    {
        if (missileloding)
            return false;
        if (missileSolvo > 0)
        {
            missileSolvo--;
            missileSalvoText.text = missileSolvo.ToString();
            return true;
        }
        if (!missileloding)
        {
            missileSalvoSlider.value = 0;
            missileLoadingTime = 0;
            missileloding = true;
        }
        return false;
    }

    public bool GetFlare()
    {
        if (flareloding)
            return false;
        if (flareSolvo > 0)
        {
            flareSolvo--;
            flareSalvoText.text = flareSolvo.ToString();
            return true;
        }
        if (!flareloding)
        {
            flareSalvoSlider.value = 0;
            flareLoadingTime = 0;
            flareloding = true;
        }

        return false;
    }

    /// <summary>
    /// A positive val steps to the next weapon and a negative one to the previous, wrapping above 2
    /// to Lazer and below 0 to Flare. A val of 0 keeps the weapon but still sends it.
    /// </summary>
    public void ChangeWeapon(int val)
    {
        Debug.Log("Weapon Sel " + val  + " " + weaponSelected.ToString());
        if (val > 0)
        {
            weaponSelected += 1;
            if ((int)weaponSelected > 2)
                weaponSelected = WeaponType.Lazer;
        }
        else if (val < 0)
        {
            weaponSelected -= 1;
            if ((int)weaponSelected < 0)
                weaponSelected = WeaponType.Flare;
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

    /// <summary>
    /// Starts both reloads from their current elapsed times; once done, Update fills both salvos.
    /// </summary>
    public void LoadSalvo()
    { 
         flareloding = true;
        missileloding = true;
    }

}
