/*
 * Builds the UI layout config for each product variant as JSON from a set of static flags.
 * GenarateFiles sets a combination of flags, calls toConfigSFSObject, then changes flags for the
 * next file, so each output depends on every flag left over from earlier steps. toConfigSFSObject
 * reads the flags through the small Create helpers, each of which returns an SFSObject tagged with
 * a "key" string and often an "elements" array. The keys it writes (mode, presets,
 * forcevectorscale, and the cockpit entries left, right, settings and controls) are the ones
 * ConfigLoader reads back when it applies a downloaded config.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class ConfigJSONGenarator 
{
    /// <summary>
    /// Shared build flags read by the builders below. toConfigSFSObject never resets them, so every
    /// flag must be set before each call. enterprise starts true, so a build with no setup is an
    /// enterprise one.
    /// </summary>
    public static bool enterprise = true;
    public static bool promode = false;
    public static bool basicMode = false;
    public static bool xprise = false;
    public static bool race = false;
    public static bool gimbal = false;
    public static bool mobile = false;
    
    /// <summary>
    /// Base for most entries: an object whose "key" names the UI element the entry describes.
    /// </summary>
    static ISFSObject CreateElement(string key)
    {
        ISFSObject element = new SFSObject();
        element.PutUtfString("key", key);
        return element;
    }

    static ISFSObject CreatDynamic(string key)
    {
        ISFSObject element = new SFSObject();
        element.PutUtfString("key", "dynamic");
        element.PutUtfString("subkey", key);
        return element;
    }

    public static void ToConfigJSON()
    {
        JSONObject root = new JSONObject();

        JSONObject cockpit = new JSONObject(JSONObject.Type.ARRAY);
        root.Add(cockpit);
    }

    public static void GenarateFiles()
    {
        // dataPath has no trailing separator, so this is a sibling folder named after the data
        // folder plus "_uiconfig", not a subfolder.
        string path = Application.dataPath + "_uiconfig";
        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        Debug.Log("path " + path);

        // Flags per file, traced through these steps: mobile_enterprise is
        // mobile+gimbal+enterprise, mobile_pro is mobile+gimbal+promode, and mobile_basic is
        // mobile+gimbal+basicMode.
        mobile = true;
        gimbal = true;
        enterprise = true;
        System.IO.File.WriteAllText(path + "/mobile_enterprise.json", toConfigSFSObject());
        enterprise = false;
        promode = true;
        System.IO.File.WriteAllText(path + "/mobile_pro.json", toConfigSFSObject());
        promode = false;
        basicMode = true;
        System.IO.File.WriteAllText(path + "/mobile_basic.json", toConfigSFSObject());
        mobile = false;
        gimbal = false;
        basicMode = false;

        // The desktop variants start from all flags off: enterprise.json has only enterprise,
        // enterprisegimbal.json adds gimbal, and enterpriserobot.json has only xprise.
        enterprise = true;
        System.IO.File.WriteAllText(path + "/enterprise.json", toConfigSFSObject());
        gimbal = true;
        System.IO.File.WriteAllText(path + "/enterprisegimbal.json", toConfigSFSObject());
        enterprise = false;
        gimbal = false;

        xprise = true;
        System.IO.File.WriteAllText(path + "/enterpriserobot.json", toConfigSFSObject());
        xprise = false;

        // standard.json is basicMode alone and standardgimbal.json adds gimbal. Both flags are
        // cleared before the pro block.
        basicMode = true;
        System.IO.File.WriteAllText(path + "/standard.json", toConfigSFSObject());
        gimbal = true;
        System.IO.File.WriteAllText(path + "/standardgimbal.json", toConfigSFSObject());
        gimbal = false;
        basicMode = false;

        promode = true;

        System.IO.File.WriteAllText(path + "/pro.json", toConfigSFSObject());
        gimbal = true;
        System.IO.File.WriteAllText(path + "/progimbal.json", toConfigSFSObject());
        gimbal = false;

        // customracetour.json is built with race and promode set. promode is cleared last, after
        // every file is written.
        race = true;
        System.IO.File.WriteAllText(path + "/customracetour.json", toConfigSFSObject());
        race = false;
        promode = false;
    }

    /// <summary>
    /// Reads the static flags and returns the whole config as one JSON string. Nothing is cached,
    /// so each call reflects the flags at that moment.
    /// </summary>
    public static string toConfigSFSObject()
    {
        ISFSObject root = new SFSObject();
        ISFSObject config = new SFSObject();

        ISFSArray briefing = new SFSArray();
        // mode is written only for basicMode. ConfigLoader treats a missing mode as not standard.
        if (basicMode)
        {
            root.PutUtfString("mode", "standard");
        }
        // Mobile variants turn presets off. The field is written in every variant, so ConfigLoader
        // never keeps a stale presetsEnable for these files.
        if (mobile)
        {
            root.PutBool("presets", false);
        }
        else
        {
            root.PutBool("presets", true);
        }

        if (enterprise)
        {
            root.PutBool("autoflight", true);
        }
        else
        {
            root.PutBool("autoflight", false);
        }

        // help is gimbal whenever gimbal is set, even together with xprise. robot needs xprise
        // without gimbal.
        if (gimbal)
        {
            root.PutUtfString("help", "gimbal");
        }
        else
        {
            if (xprise)
            {
                root.PutUtfString("help", "robot");
            }
            else
            {
                root.PutUtfString("help", "drone");
            }
        }

        if (xprise)
        {
            root.PutUtfString("startmode", "briefing");
        }
        else
        {
            root.PutUtfString("startmode", "briefing");
        }

        root.PutFloat("forcevectorscale", 0.2f);
        {
            root.PutSFSObject("alerticons", CreateAlertIcons());
        }

        root.PutSFSObject("messages", createMessageObject());
        root.PutSFSObject("xrtrackers", CreateOpenXRTrackers());
        root.PutSFSArray("briefing", briefing);
        
        // Briefing order is map, then crewready unless basicMode, then shared unless race, then
        // the help links. Example: standard.json gets map, shared and help.
        briefing.AddSFSObject(CreateElement("map"));

        if (!basicMode)
        {
            briefing.AddSFSObject(CreateElement("crewready"));
        }

        if (!race)
        {
            briefing.AddSFSObject(CreateElement("shared"));
        }
        briefing.AddSFSObject(createHelpObject());    
        
        // Cockpit entries go in display order (markers, left, right, settings, buttons, jsonmenu,
        // help, controls), skipping those the flags exclude. Example: enterpriserobot.json, with
        // only xprise set, gets left, settings, buttons, jsonmenu, help and controls.
        ISFSArray cockpit = new SFSArray();
        root.PutSFSArray("cockpit", cockpit);
        if (!basicMode && !xprise && !race)
        {
            cockpit.AddSFSObject(createMarkersObject());
        }
        cockpit.AddSFSObject(CreateLeft());
        if( !xprise && !race)
        {
            cockpit.AddSFSObject(CreateRight());
        }
        
        cockpit.AddSFSObject(CreateCockpitSettings()); 
        cockpit.AddSFSObject(CreateButtons());

        if( !basicMode  && !race)
        {
            cockpit.AddSFSObject(CreateDynamicMenu());
        }

        // controls stays last. It is the entry ConfigLoader scans the cockpit for to set its stick
        // and XR flags.
        cockpit.AddSFSObject(createHelpObject());  
        cockpit.AddSFSObject(createControlsObject());

        // The object is serialised twice, once for the log and once for the return value.
        Debug.Log("config " + root.ToJson());
        return root.ToJson();
    }

    /// <summary>
    /// height is 150 in every variant. Gimbal variants get a visibleheight of 0 instead of 30.
    /// </summary>
    static ISFSObject createMarkersObject()
    {
        ISFSObject markers = CreateElement("markers");
        markers.PutInt("height", 150);
        if (gimbal)
        {
            markers.PutInt("visibleheight", 0);
        }
        else
        {
            markers.PutInt("visibleheight", 30);
        }
        
        return markers;
    }

    /// <summary>
    /// Gimbal and robot variants start with a session message and tilt input. Drone variants use
    /// takeoff and forward.
    /// </summary>
    static ISFSObject createMessageObject()
    {
        ISFSObject messages = CreateElement("messages");
        if(gimbal || xprise)
        {
            messages.PutUtfString("startmessage", "session");
            messages.PutUtfString("inputvertical", "tilt");
        }
        else
        {
            messages.PutUtfString("startmessage", "takeoff");
            messages.PutUtfString("inputvertical", "forward");
        }      
        
        return messages;
    }

    /// <summary>
    /// Maps flags to input methods: mobile drops the left stick, gimbal drops the right stick, only
    /// xprise enables the XR controller, and the XR head is on in every variant. Example:
    /// mobile_basic.json has both sticks off.
    /// </summary>
    static ISFSObject createControlsObject()
    {
        ISFSObject controls = CreateElement("controls");
        if (mobile)
        {
            controls.PutBool("leftstick", false);
        }
        else
        {
            controls.PutBool("leftstick", true);
        }      
        
        if (gimbal)
        {
            controls.PutBool("rightstick", false);       
        }
        else
        {
            controls.PutBool("rightstick", true);
        }

        if (xprise)
        {
            controls.PutBool("xrcontroller", true);
            controls.PutBool("xrhead", true);
        }
        else
        {
            controls.PutBool("xrcontroller", false);
            controls.PutBool("xrhead", true);
        }
        
        return controls;
    }

    /// <summary>
    /// Every platform gets the same placeholder link. A new object is built on each call, so
    /// briefing and cockpit each get their own.
    /// </summary>
    static ISFSObject createHelpObject()
    {
        ISFSObject help = CreateElement("help");
        help.PutUtfString("pc", "url");
        help.PutUtfString("mobile", "url");
        help.PutUtfString("vr", "url");
       
        return help;
    }
    
    /// <summary>
    /// The dynamic menu holds only the zoom slider, which ranges from 1 to 7 with a default of 3.5.
    /// </summary>
    static ISFSObject CreateDynamicMenu()
    {
        ISFSObject menu = CreateElement("jsonmenu");
        ISFSArray elements = new SFSArray();    
        elements.AddSFSObject(CreateZoomSlider());
        menu.PutSFSArray("elements", elements);
        return menu;
    }

    static ISFSObject CreateZoomSlider()
    {
        ISFSObject zoomSlider = CreateElement("zoomslider");
        zoomSlider.PutDouble("min", 1);
        zoomSlider.PutDouble("max", 7);
        zoomSlider.PutDouble("default", 3.5);
        return zoomSlider;
    }
    
    /// <summary>
    /// Button order traced for mobile_basic.json: settings, takeoffland and fpvcockpit drop out for
    /// basicMode and cameratilt for mobile, leaving camerazoom, changecontrol, mobilecamera and
    /// mobilecamerafovsetting.
    /// </summary>
    static ISFSObject CreateButtons()
    {
        ISFSObject buttons = CreateElement("buttons");
        ISFSArray array = new SFSArray();
        
        if (!basicMode)
        {
            array.AddSFSObject(CreateElement("settings"));
        }
        if(!basicMode)
        {
            array.AddSFSObject(CreateElement("takeoffland"));
        }

        if (!mobile)
        {
            array.AddSFSObject(CreateElement("cameratilt"));
        }
        array.AddSFSObject(CreateElement("camerazoom"));

        if(!basicMode && !race)
        {
            array.AddSFSObject(CreateElement("fpvcockpit"));
        }
        array.AddSFSObject(CreateElement("changecontrol"));

        if (!race)
        {
            array.AddSFSObject(CreateElement("mobilecamera"));
            array.AddSFSObject(CreateElement("mobilecamerafovsetting"));
        }
        

        buttons.PutSFSArray("elements", array);
        return buttons;
    }
    
    /// <summary>
    /// The left panel lists compass, altitude and speed in every variant.
    /// </summary>
    static ISFSObject CreateLeft()
    {
        ISFSObject left = new SFSObject();
        left.PutUtfString("key", "left");
        ISFSArray array = new SFSArray();
        array.AddSFSObject(CreateElement("compass"));
        array.AddSFSObject(CreateElement("altitude"));
        array.AddSFSObject(CreateElement("speed"));
        left.PutSFSArray("elements", array);
        return left;
    }

    /// <summary>
    /// refpoint and scan appear only for enterprise without gimbal. Example: enterprise.json gives
    /// refpoint, photo, multiphoto, video, scan and photopreview, while enterprisegimbal.json drops
    /// refpoint and scan.
    /// </summary>
    static ISFSObject CreateRight()
    {
        ISFSObject right = new SFSObject();
        right.PutUtfString("key", "right");
        
        ISFSArray array = new SFSArray();
        if (enterprise && !gimbal)
        {
            array.AddSFSObject(CreateElement("refpoint"));
        }
        
        array.AddSFSObject(CreateElement("photo"));
        if (!basicMode)
        {
            array.AddSFSObject(CreateElement("multiphoto"));
        }
        array.AddSFSObject(CreateElement("video"));
        if( enterprise && !gimbal)
        {
            array.AddSFSObject(CreateElement("scan"));
        }

        array.AddSFSObject(CreateElement("photopreview"));
        right.PutSFSArray("elements", array);

        return right;
    }

    /// <summary>
    /// This entry's elements are tabs: the settings tab, the mission tab for enterprise, and
    /// photopreview unless xprise or race. ConfigLoader.GetSettings returns this array.
    /// </summary>
    static ISFSObject CreateCockpitSettings()
    {
        ISFSObject settings = new SFSObject();
        settings.PutUtfString("key", "settings");

        ISFSArray array = new SFSArray();
        array.AddSFSObject(CreateSettingsTab());
        
        if (enterprise)
        {
            array.AddSFSObject(CreateMissionTab());
        }
        if(!xprise && !race)
        {
            array.AddSFSObject(CreateElement("photopreview"));
        }
        

        settings.PutSFSArray("elements", array);
        return settings;
    }

    /// <summary>
    /// Mission types offered in enterprise variants, in menu order.
    /// </summary>
    static ISFSObject CreateMissionTab()
    {
        ISFSObject mission = CreateElement("mission");
        ISFSArray array = new SFSArray();

        array.AddSFSObject(CreateElement("circle"));
        array.AddSFSObject(CreateElement("panorama"));
        array.AddSFSObject(CreateElement("waypiont"));
        array.AddSFSObject(CreateElement("area"));

        mission.PutSFSArray("elements", array);

        return mission;
    }

    /// <summary>
    /// General settings come first. The enterprise tab follows only for enterprise variants.
    /// </summary>
    static ISFSObject CreateSettingsTab()
    {
        ISFSObject settings = CreateElement("settings");
        ISFSArray settingTabs = new SFSArray();
        settings.PutSFSArray("elements", settingTabs);
        settingTabs.AddSFSObject(CreateGenaralSettings());

        if (enterprise)
        {
            settingTabs.AddSFSObject(CreateEnterpriseSettings());
        }

        return settings;
    }

    /// <summary>
    /// pushtotalk, videovolume and vibration appear in every variant. videostream needs a non-basic
    /// variant, and videofocus needs one that is neither race nor mobile.
    /// </summary>
    static ISFSObject CreateGenaralSettings()
    {
        ISFSObject general = CreateElement("general");
        ISFSArray array = new SFSArray();
        general.PutSFSArray("elements", array);

        array.AddSFSObject(CreateElement("pushtotalk"));
        if (!basicMode)
        {
            array.AddSFSObject(CreateElement("videostream"));
        }
        if (!race && !mobile)
        {
            array.AddSFSObject(CreateElement("videofocus"));
        }
        array.AddSFSObject(CreateVideoVolume());
        array.AddSFSObject(CreateElement("vibration"));

        return general;
    }

    /// <summary>
    /// Gimbal variants start with video volume 100 and all other variants with 0.
    /// </summary>
    static ISFSObject CreateVideoVolume()
    {
        ISFSObject videoVolume = CreateElement("videovolume");
        if (gimbal)
        {
            videoVolume.PutInt("volume", 100);
        }
        else
        {
            videoVolume.PutInt("volume", 0);
        }
        return videoVolume;
    }

    /// <summary>
    /// A fixed list of enterprise settings, built only when CreateSettingsTab sees enterprise.
    /// </summary>
    static ISFSObject CreateEnterpriseSettings()
    {
        ISFSObject enterpriseSettings = CreateElement("enterprise");
        ISFSArray array = new SFSArray();
        enterpriseSettings.PutSFSArray("elements", array);

        array.AddSFSObject(CreateElement("waypoint_speed"));
        array.AddSFSObject(CreateElement("angular_rate"));
        array.AddSFSObject(createPhotoFrequency());
        array.AddSFSObject(CreateElement("waypointphoto_distance"));
        array.AddSFSObject(CreateElement("autoimagestart"));
        array.AddSFSObject(CreateElement("panorama"));
        array.AddSFSObject(CreateElement("cameralighting"));
        array.AddSFSObject(CreateElement("camerascandirection"));
        array.AddSFSObject(CreateElement("returnhomealtitude"));
        array.AddSFSObject(CreateElement("hovertime"));
        array.AddSFSObject(CreateElement("returnhometime"));
        array.AddSFSObject(CreateElement("imagecategory"));
        array.AddSFSObject(CreateElement("boundaries"));

        return enterpriseSettings;
    }

    static ISFSObject createPhotoFrequency()
    {
        ISFSObject photoFrequency = CreateElement("photofrequency");
        photoFrequency.PutInt("format0min", 1);
        photoFrequency.PutInt("format1min", 10);
        return photoFrequency;
    }

    /// <summary>
    /// Gimbal variants keep only gps, battery, network and admin. Race variants without gimbal drop
    /// disk and sdcard, so customracetour.json gets compass, gps, battery, network, collision,
    /// signal, weather and admin.
    /// </summary>
    static ISFSObject CreateAlertIcons()
    {
        ISFSObject alertIcons = CreateElement("alerticons");
        ISFSArray array = new SFSArray();
        alertIcons.PutSFSArray("elements", array);

        if (!gimbal)
        {
            array.AddSFSObject(CreateElement("compass"));
        }       
        array.AddSFSObject(CreateElement("gps"));
        array.AddSFSObject(CreateElement("battery"));
        array.AddSFSObject(CreateElement("network"));
        if (!gimbal)
        {
            array.AddSFSObject(CreateElement("collision"));
            array.AddSFSObject(CreateElement("signal"));
            array.AddSFSObject(CreateElement("weather"));
            if (!race)
            {
                array.AddSFSObject(CreateElement("disk"));
                array.AddSFSObject(CreateElement("sdcard"));
            }           
        }
        array.AddSFSObject(CreateElement("admin"));

        return alertIcons;
    }

    /// <summary>
    /// Every tracker is written as false in all variants.
    /// </summary>
    static ISFSObject CreateOpenXRTrackers()
    {
        ISFSObject trackers = CreateElement("xrtrackers");
        trackers.PutBool("leftelbow", false);
        trackers.PutBool("rightelbow", false);
        trackers.PutBool("leftfoot", false);
        trackers.PutBool("rightfoot", false);
        trackers.PutBool("leftshoulder", false);
        trackers.PutBool("rightshoulder", false);
        trackers.PutBool("leftknee", false);
        trackers.PutBool("rightknee", false);
        trackers.PutBool("waist", false);
        trackers.PutBool("chest", false);
        trackers.PutBool("camera", false);
        trackers.PutBool("keyboard", false);

        return trackers;
    }
}
