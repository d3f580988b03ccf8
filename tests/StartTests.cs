// The start-up jobs (C/J1, J2, J3, J6, J12, J13), each run through the player program.
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Three runs: a fresh start through the logo and the terms, a second start on the same data, and a
/// fresh start that refuses.
/// </summary>
public class TermsTest
{
    [Fact]
    public void LogoThenTermsAgreeSavesAndNextStartSkipsRefuseQuits()
    {
        string data = PlayerRun.NewDataDir();
        // At 1 s the logo is up and the terms are not; by 2.3 s the logo is gone and the terms
        // window offers Agree.
        string[] s = PlayerRun.Run(data, "wait 1", "show Canvas", "wait 1.3", "show Canvas",
            "click Canvas/TermsWindow/AgreeButton", "wait 0.5");
        Assert.Contains("Logo \"logo\"", s[2]);
        Assert.DoesNotContain("TermsWindow", s[2]);
        Assert.DoesNotContain("Logo", s[4]);
        Assert.Contains("AgreeButton [button \"Agree and continue\"]", s[4]);
        Assert.Matches("(?s)LoadingScene.*MenuPC", s[6]);
        Assert.Matches("\"pv\": 1", File.ReadAllText(Path.Combine(data, "playerprefs.json")));

        // The second run reuses the data folder with the keyboard off and must reach the menu with
        // no exception and no terms window.
        string next = string.Concat(PlayerRun.Run(data, "keyboard off", "wait 2.5"));
        Assert.Contains("[scene] MenuPC", next);
        Assert.DoesNotContain("NullReferenceException", next);
        Assert.DoesNotContain("TermsWindow", next);

        // Disagree quits the player, so the trailing show never executes and the last chunk ends
        // with the quit line.
        string[] refused = PlayerRun.Run(PlayerRun.NewDataDir(), "wait 2.2", "click Canvas/TermsWindow/DisagreeButton", "wait 2", "show");
        Assert.DoesNotContain(refused, r => r.StartsWith("show"));
        Assert.EndsWith("[player] quit\n", refused[^1]);
    }
}

public class PrivateServerTest
{
    [Fact]
    public void PopupSetsTheServerAndItSurvivesARestart()
    {
        string data = PlayerRun.NewDataDir(termsAccepted: true);
        const string popup = "Canvas/ServerSettingsPopup";
        string[] s = PlayerRun.Run(data, "key i", $"type {popup}/AddressInput", $"click {popup}/SaveButton", $"show {popup}",
            $"type {popup}/AddressInput 127.0.0.1", $"click {popup}/PrivateServerToggle", $"click {popup}/SaveButton", "show Canvas", "wait 2.5");
        Assert.Contains("Server address is empty", s[3]);
        Assert.Contains("PrivateServerToggle [toggle off", s[4]);
        Assert.DoesNotContain("ServerSettingsPopup", s[8]);
        Assert.Contains("versioncheck http://127.0.0.1/admin/", s[9]);

        // A second run on the same folder, with no use of the popup, must still check against that
        // address, which proves the setting was saved.
        Assert.Contains("versioncheck http://127.0.0.1/admin/", string.Concat(PlayerRun.Run(data, "wait 2.5")));
    }
}

public class MenuSceneTest
{
    [Fact]
    public void LoadingSceneLoadsMenuPCAfterATenthOfASecond()
    {
        string output = string.Concat(PlayerRun.Run(PlayerRun.NewDataDir(termsAccepted: true), "wait 2.5", "show MainCanvas"));
        // Reads the time the player logged for a scene; InvariantCulture parses the decimal point
        // the same in every locale, and if the scene is missing the empty group value makes
        // float.Parse throw.
        float At(string scene) => float.Parse(Regex.Match(output, $@"\[scene\] {scene} at ([\d.]+)s").Groups[1].Value, CultureInfo.InvariantCulture);
        // The menu scene must follow the loading scene by at least 0.1 s and at most 1 s.
        Assert.InRange(At("MenuPC") - At("LoadingScene"), 0.1f, 1f);
        Assert.Contains("ConnectingStatus \"Checking for Update", output);
    }
}

public class VersionAndFullScreenTest
{
    [Fact]
    public void VersionLabelAndPSwapsCanvases()
    {
        // P is pressed twice, with a full dump after each press, so the swap is seen going both
        // ways.
        string[] s = PlayerRun.Run(PlayerRun.NewDataDir(termsAccepted: true), "wait 2.5", "show MainCanvas/VersionLabel", "key p", "show", "key p", "show");
        Assert.Matches("VersionLabel \"\\d+\\.\\d+\\.\\d+\"", s[2]);
        // (?m) makes ^ match at each line start, and because the dump indents children, only
        // top-level canvases can match.
        Assert.Matches("(?m)^FullScreenCanvas", s[4]);
        Assert.DoesNotMatch("(?m)^MainCanvas", s[4]);
        Assert.Matches("(?m)^MainCanvas", s[6]);
        Assert.DoesNotMatch("(?m)^FullScreenCanvas", s[6]);
    }
}

public class CodeKeyboardTest
{
    [Fact]
    public void KeysTypeIntoTheActiveFieldAndNextNeedsBoth()
    {
        const string keys = "MainCanvas/CodeEntry/Keys";
        // a, CapsLock, b gives aB; tab moves to the password, where 1 then Backspace leaves it
        // empty before c types C; with the keyboard off, the on-screen Backspace is clicked once
        // more.
        string[] s = PlayerRun.Run(PlayerRun.NewDataDir(termsAccepted: true), "wait 2.5", "call MainMenu MainMenu.EnterCodeClicked",
            $"click {keys}/a", $"click {keys}/CapsLock", $"click {keys}/b", "show MainCanvas/CodeEntry",
            "key tab", $"click {keys}/1", $"click {keys}/Backspace", $"click {keys}/c", "show MainCanvas/CodeEntry", "keyboard off",
            $"click {keys}/Backspace", "show MainCanvas/CodeEntry");
        Assert.Contains("PasscodeInput [input \"aB\"]", s[6]);
        Assert.Contains("PasswordInput [input \"\"]", s[6]);
        // The password is still empty here, so Next stays hidden.
        Assert.DoesNotContain("NextButton", s[6]);
        // With caps lock on, the a key is labelled A.
        Assert.Contains("a [button \"A\"]", s[6]);
        Assert.Contains("PasswordInput [input \"C\"]", s[11]);
        Assert.Contains("NextButton [button \"Next\"]", s[11]);
        Assert.DoesNotContain("NextButton", s[14]);
    }
}

public class CockpitSelectionTest
{
    [Fact]
    public void CockpitAndAvatarButtonsCycleWithTheirLabels()
    {
        const string sel = "MainCanvas/Menu/CockpitSelection";
        // EnableMainmenu brings up the menu directly; the cockpit button is clicked twice and the
        // avatar button three times, with a dump after the clicks.
        string[] s = PlayerRun.Run(PlayerRun.NewDataDir(termsAccepted: true), "wait 2.5", "call MainMenu MainMenu.EnableMainmenu",
            $"click {sel}/CockpitButton", $"show {sel}", $"click {sel}/CockpitButton", $"click {sel}/AvatarButton", $"show {sel}",
            $"click {sel}/AvatarButton", $"show {sel}", $"click {sel}/AvatarButton", $"show {sel}");
        // The cockpit label goes to 2 and back to 1 after two clicks; the avatar label steps Male
        // 2, Female 1, then Male 1.
        Assert.Contains("CockpitButton [button \"cockpit 2\"]", s[4]);
        Assert.Contains("CockpitButton [button \"cockpit 1\"]", s[7]);
        Assert.Contains("AvatarButton [button \"Avatar: Male 2\"]", s[7]);
        Assert.Contains("AvatarButton [button \"Avatar: Female 1\"]", s[9]);
        Assert.Contains("AvatarButton [button \"Avatar: Male 1\"]", s[11]);
    }
}
