// The cockpit HUD: battery, signal, alert icons, warning box, clocks, title and robot status on the flat pilot and crew screens;
// the compass, speed, altitude and race-position prefabs that CockpitObjectLoader places; the left panel, battery and wifi sprite
// of the 3D cockpit models; the race ranking and the decorative flying drone of the cockpit scene.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class HudScene
{
    // Prefabs that the screens' loaders instantiate: assets for the whole run, under an inactive root.
    static GameObject assets;

    static GameObject Asset(string name)
    {
        if (!assets)
        {
            assets = Root("HudAssets", false);
            Object.DontDestroyOnLoad(assets);
        }
        return Child(assets, name);
    }

    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

    static TMP_Text Tmp(GameObject parent, string name) => Child(parent, name).AddComponent<TextMeshProUGUI>();

    // The pilot's screen gets the battery and wifi panel that places itself by mode; the crew screen the separate battery and signal.
    public static void Screen(CockpitObjectLoader loader, bool crew)
    {
        GameObject panels = loader.gameObject;
        if (!assets)
        {
            Asset("compassPrefab").AddComponent<CompassDisplay>();
            Asset("speedPrefab").AddComponent<SpeedDisplay>();
            Asset("altitudePrefab").AddComponent<AltitudeDisplay>();
            Asset("RacePositionPrefab").AddComponent<PositionUI>();
        }
        foreach (string prefab in new[] { "compassPrefab", "speedPrefab", "altitudePrefab", "RacePositionPrefab" })
        {
            Set(loader, prefab, assets.transform.Find(prefab).gameObject);
        }
        if (crew)
        {
            Child(panels, "Battery").AddComponent<BatteryDisplay>();
            Add<SignalStrength>(Child(panels, "Signal"), ("wifiSprites", Sprites("wifi", 3)));
        }
        else
        {
            var panel = new GameObject("BatteryWifi", typeof(RectTransform));
            panel.transform.SetParent(panels.transform, false);
            Add<BatteryWifi>(panel, ("wifiSprites", Sprites("wifi", 3)));
        }
        Add<AlertIcons>(Child(panels, "AlertIcons"), ("compassSprite", Sprites("compass", 2)), ("gpsSprite", Sprites("gps", 2)),
            ("networkSprite", Sprites("network", 2)), ("collisionSprite", Sprites("collision", 2)), ("signalSprite", Sprites("signal", 2)),
            ("weatherSprite", Sprites("weather", 2)));
        GameObject message = Child(panels, "Message");
        message.AddComponent<WarningMessages>();
        GameObject box = Child(message, "Box", false);
        Add<MessageDisplay>(message, ("box", box), ("bg", box.AddComponent<Image>()), ("boxText", Tmp(box, "Text")));
        Child(panels, "Time").AddComponent<TimeDisplay>();
        TMP_Text title = Tmp(panels, "Title");
        Add<CockpitTitleText>(title.gameObject, ("titleText", title));
        Tmp(panels, "Clock").gameObject.AddComponent<DisplaySystemTime>();
        Child(panels, "RobotStatus").AddComponent<StatusDisplay>();
    }

    // The 3D cockpit models (the mobile ones too): a dashboard with the left panel, the battery and the wifi sprite.
    public static void Model(GameObject cockpit)
    {
        GameObject dashboard = Child(cockpit, "Dashboard");
        dashboard.AddComponent<UILeftPanel>();
        Child(dashboard, "Battery").AddComponent<BatteryDisplay>();
        GameObject wifi = Child(dashboard, "Wifi");
        wifi.AddComponent<SpriteRenderer>();
        wifi.AddComponent<WifiDisplay>().wifiSprites = Sprites("wifi", 3);
    }

    // The cockpit scene: the flying drone on its curve (the drone ranking is the persistent GameStateManager.droneManager).
    public static void Cockpit()
    {
        var curve = Root("FlyingDroneCurve").AddComponent<BansheeGz.BGSpline.Components.BGCcMath>();
        curve.Math.Points.AddRange(new[] { new Vector3(0, 1, 10), new Vector3(0, 11, 30), new Vector3(1, 11, 31) });
        Add<FlyingDrone>(Root("FlyingDrone"), ("math", curve));
    }
}
