// Racing: the rings, portal, defences and disks that ClientARObjectManager places; the race prefabs that the screens' loaders place in
// race mode (shields with the alarm, the viewers' power-ups and their name tags, the power gauges of the flat and the 360 screen, the
// radar; the weapons; the end-of-mission report); the race parts of the 3D cockpit's screen; the boards and last races of the briefing.
using System.Linq;
using BansheeGz.BGSpline.Components;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

static class RaceScene
{
    // Prefabs are assets: built once, kept for the whole run under an inactive root.
    static GameObject assets, racing, weapons, report;

    static GameObject Asset(string name)
    {
        if (!assets)
        {
            assets = Root("RaceAssets", false);
            Object.DontDestroyOnLoad(assets);
        }
        return Child(assets, name);
    }

    static TMP_Text Tmp(GameObject parent, string name) => Child(parent, name).AddComponent<TextMeshProUGUI>();

    static PowerUpCollect Gauge(GameObject parent, string name) => Child(parent, name).AddComponent<PowerUpCollect>();

    // A UI event of a prefab's control, kept by its copies.
    static void On(GameObject go, Component target, string method, EventTriggerType? trigger = null) =>
        Add<UiEvent>(go, ("target", target), ("method", method), ("trigger", trigger == null ? -1 : (int)trigger));

    // The mission's objects: a ring flashes its highlight when a rival passes it; a defence has health.
    public static void Managers(ClientARObjectManager objects)
    {
        objects.ringPrefab = Asset("Ring");
        Add<Collectable>(objects.ringPrefab, ("highlight", Child(objects.ringPrefab, "Highlight", false)));
        objects.diskPrefab = Asset("Disk");
        Add<Collectable>(objects.diskPrefab, ("highlight", Child(objects.diskPrefab, "Highlight", false)));
        objects.defencePrefab = Asset("Defence");
        objects.defencePrefab.AddComponent<ARObject>();
        objects.portalPrefab = Asset("Portal");
    }

    public static void Screen(CockpitObjectLoader loader)
    {
        if (!racing)
        {
            racing = Racing();
            weapons = Asset("WeaponSelection");
            Toggle laser = Toggle(weapons, "Laser", "Laser");
            laser.isOn = true;
            Add<WeaponSelection>(weapons, ("laserSelect", laser), ("missileSelect", Toggle(weapons, "Missile", "Missile")), ("flareSelect", Toggle(weapons, "Flare", "Flare")));
            report = Asset("RaceEndResult");
            report.AddComponent<RaceEndResults>();
        }
        Set(loader, "racingPrefab", racing);
        Set(loader, "weaponSelectionPrefab", weapons);
        Set(loader, "RaceEndResultPrefab", report);
    }

    static GameObject Racing()
    {
        GameObject race = Asset("Racing");
        GameObject shields = Child(race, "Shields");
        Add<RacingController>(race, ("sheildFrontCollect", Gauge(shields, "Front")), ("sheildBackCollect", Gauge(shields, "Back")),
            ("sheildLeftCollect", Gauge(shields, "Left")), ("sheildRightCollect", Gauge(shields, "Right")));
        GameObject gauges = Child(race, "Gauges");
        GameObject gauges360 = Child(race, "Gauges360");
        Add<GameManager>(gauges, ("powerCollect", Gauge(gauges, "Power")), ("healthCollect", Gauge(gauges, "Health")), ("ammoCollect", Gauge(gauges, "Ammo")),
            ("powerCollect360", Gauge(gauges360, "Power")), ("healthCollect360", Gauge(gauges360, "Health")), ("ammoCollect360", Gauge(gauges360, "Ammo")));

        // Power-ups fly up from below the screen; the social ones to the left, where their name tags go too.
        GameObject effects = Child(race, "PowerUps");
        BGCcMath Curve(string name, float x)
        {
            var curve = Child(effects, name).AddComponent<BGCcMath>();
            curve.Math.Points.AddRange(new[] { new Vector3(0, -500, 0), new Vector3(x, 0, 0) });
            return curve;
        }
        GameObject tag = Asset("TwitchItem");
        Add<TwitchItem>(tag, ("nameText", Tmp(tag, "Name")), ("image", Child(tag, "Avatar").AddComponent<RawImage>()), ("iconImage", Child(tag, "Icon").AddComponent<Image>()));
        var effect = Add<EffectManager>(effects, ("twitchItemPrefab", tag), ("iconSprites", Enumerable.Range(0, 7).Select(i => new Sprite { name = "powerup" + i }).ToArray()),
            ("math", Curve("Curve", 400)), ("scocialMath", Curve("SocialCurve", -400)), ("twitchItemParent", Child(effects, "Names").transform),
            ("twitchItemParentLeft", Child(effects, "SocialNames").transform));
        effect.emojiparent = Child(effects, "Icons").transform;
        foreach (var (field, type) in new[] { ("iconSheildFront", PowerUpType.SheildFront), ("iconSheildBack", PowerUpType.SheildBack), ("iconSheildLeft", PowerUpType.SheildLeft),
            ("iconSheildRight", PowerUpType.SheildRight), ("iconPower", PowerUpType.Power), ("iconAmmo", PowerUpType.Ammo), ("iconHealth", PowerUpType.Health),
            ("iconSmile", PowerUpType.Shield), ("iconLike", PowerUpType.Shield), ("iconHand", PowerUpType.Shield) })
        {
            GameObject icon = Asset(field.Substring(4));
            icon.AddComponent<PowerUp>().powerUpType = type;
            Set(effect, field, icon);
        }

        // The radar with the drone's arrow, or the image map.
        GameObject radar = Child(race, "Radar");
        GameObject radarMap = Child(radar, "RadarMap");
        var map = Add<DroneMap>(radar, ("droneArrow", Child(radarMap, "Arrow").transform), ("radarMap", radarMap), ("imageMap", Child(radar, "ImageMap", false)));
        map.radarDiplay = Add<RadarDisplay>(radarMap, ("rangeText", Tmp(radarMap, "Range")));
        On(Toggle(radar, "MapToggle", "Image map").gameObject, map, "OnToggleMap");
        return race;
    }

    // The 3D cockpit's screen: weapon toggles picked by a click, the return-home button and the end-of-mission report.
    public static void Cockpit3D(GameObject ui, PilotCockpitUI cockpit)
    {
        foreach (string weapon in new[] { "Laser", "Missile", "Flare" })
        {
            Toggle toggle = Toggle(ui, weapon, weapon);
            Set(cockpit, weapon.ToLower() + "Select", toggle);
            On(toggle.gameObject, cockpit, $"On{weapon}Selected", EventTriggerType.PointerClick);
        }
        Button(ui, "ReturnHomeButton", "Return home", cockpit.EndMission);
        cockpit.raceEndResults = Child(ui, "RaceEndResult").AddComponent<RaceEndResults>();
    }

    // Tabs of which one is on, as a toggle group keeps them; each change calls changed.
    static Toggle[] Tabs(GameObject parent, UnityAction changed, params string[] names)
    {
        Toggle[] tabs = names.Select(n => Toggle(parent, n + "Tab", n)).ToArray();
        tabs[0].isOn = true;
        foreach (Toggle tab in tabs)
        {
            tab.onValueChanged.AddListener(on => tabs.Where(t => on && t != tab).ToList().ForEach(t => t.isOn = false));
            tab.onValueChanged.AddListener(_ => changed());
        }
        return tabs;
    }

    static GameObject Row<T>(string name) where T : Component
    {
        GameObject row = Prefab(name);
        row.AddComponent<T>();
        return row;
    }

    // The briefing's boards (race mode only): the last race, the team's board and the pilot's races, each of all or the recent ones.
    public static void Briefing(GameObject canvas)
    {
        GameObject panel = Child(canvas, "Leaderboards");
        var boards = panel.AddComponent<LoadLeaderBoard>();
        boards.LastRaceObject = Child(panel, "LastRace");
        boards.leaderBoard = Child(panel, "TeamBoard", false);
        boards.leaderBoardPilot = Child(panel, "PilotBoard", false);
        Toggle[] tabs = Tabs(panel, boards.OnBoardChange, "LastRace", "Team", "Pilot");
        (boards.lastRaceToggle, boards.leaderBoardToggle, boards.leaderBoardPilotToggle) = (tabs[0], tabs[1], tabs[2]);
        Add<LastRaceDisplay>(boards.LastRaceObject, ("LastRaceItemPrefab", Row<LastRaceItem>("LastRaceItem")), ("listParent", Child(boards.LastRaceObject, "Rows").transform));

        tabs = Tabs(boards.leaderBoard, boards.OnLeaderBoardChange, "All", "Recent");
        (boards.leaderBoardAll, boards.leaderBoardRecent) = (tabs[0], tabs[1]);
        boards.headerLeaderboard = Text(boards.leaderBoard, "Header", "Rank  Pilot  Time  Shields  Date").gameObject;
        boards.headerLeaderboardCollection = Text(boards.leaderBoard, "CollectionHeader", "Rank  Pilot  Time  Items  Status  Date").gameObject;
        boards.leaderBoardParent = Child(boards.leaderBoard, "AllRows").transform;
        boards.leaderBoardRecentParent = Child(boards.leaderBoard, "RecentRows", false).transform;
        boards.leaderBoardItemPrefab = Row<LeaderBoardItem>("LeaderBoardItem");
        boards.leaderBoardItemCollectionPrefab = Row<LeaderBoardItem>("LeaderBoardCollectionItem");
        boards.AvatarSprites = new[] { new Sprite { name = "Male 1" }, new Sprite { name = "Male 2" }, new Sprite { name = "Female 1" } };

        tabs = Tabs(boards.leaderBoardPilot, boards.OnLeaderBoardPilotChange, "All", "Recent");
        (boards.leaderBoardPilotAll, boards.leaderBoardPilotRecent) = (tabs[0], tabs[1]);
        boards.leaderBoardPilotParent = Child(boards.leaderBoardPilot, "AllRows").transform;
        boards.leaderBoardPilotRecentParent = Child(boards.leaderBoardPilot, "RecentRows", false).transform;
        boards.leaderBoardPilotItemPrefab = Row<LeaderBoardPilotItem>("LeaderBoardPilotItem");
    }
}
