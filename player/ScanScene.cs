// Scan missions and the reference point: the reference-point and scan buttons that the pilot screens' right panel places, the
// panel of one scan-mission step and the step-group list of the cockpit.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class ScanScene
{
    static TMP_Text Tmp(GameObject parent, string name, string text = "")
    {
        var t = Child(parent, name).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    // The right panel's prefabs: the reference-point toggle with its radius label, the scan toggle with its icon.
    public static void PilotScreen(GameObject screen, CockpitObjectLoader loader)
    {
        GameObject assets = screen.transform.parent.gameObject;
        GameObject reference = Button(assets, "ReferencePointButton", "Reference point", null).gameObject;
        Tmp(reference, "RadiusfText");
        reference.AddComponent<ReferencePointSet>();
        Set(loader, "referencePointPrefab", reference);
        GameObject scan = Button(assets, "ScanButton", "Scan", null).gameObject;
        Add<ToggleButtonColor>(scan, ("iconImage", Child(scan, "Icon").AddComponent<Image>()));
        scan.AddComponent<ScanButton>();
        Set(loader, "scanButtonPrefab", scan);
    }

    // The step panel, shown when a caller opens a step; one row of the step-group list.
    public static void Cockpit(GameObject canvas)
    {
        GameObject panel = Child(canvas, "ScanSteps", false);
        var steps = panel.AddComponent<ScanSteps>();
        foreach (string field in new[] { "headerText", "scanCountText", "stepNameText", "descriptionText", "valueText" })
        {
            Set(steps, field, Tmp(panel, char.ToUpper(field[0]) + field.Substring(1, field.Length - 5)));
        }
        foreach (var (field, label) in new[] { ("closeButton", "Close"), ("confirmButton", "Confirm"), ("prevButton", "Prev"), ("nextButton", "Next"),
            ("upButton", "Up"), ("downButton", "Down") })
        {
            Set(steps, field, Button(panel, char.ToUpper(field[0]) + field.Substring(1), label, null).gameObject);
        }
        foreach (string side in new[] { "next", "previous" })
        {
            GameObject neighbour = Child(panel, side == "next" ? "NextStep" : "PreviousStep");
            Set(steps, side + "StepObject", neighbour);
            Set(steps, side + "StepText", Tmp(neighbour, "Text"));
        }
        var dropdown = Child(panel, "Dropdown").AddComponent<TMP_Dropdown>();
        dropdown.AddOptions(ScanSettings.cameraExposure.ToList());
        Set(steps, "dropdown", dropdown);

        GameObject row = Child(Child(canvas, "ScanStepGroups"), "Row");
        Add<StepGroupMenuItem>(row, ("serialNoText", Tmp(row, "Number")), ("itemText", Tmp(row, "Name")),
            ("startButton", Button(row, "StartButton", "", null)), ("buttonText", Tmp(row, "ButtonText", "Start")));
    }
}
