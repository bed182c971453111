/*
 * Drives each scene through a Session built from the scene name, whose Type takes text commands
 * (hold and let keys, wait seconds, drag, tilt the phone, press, release or click a button, set a
 * value) and returns the same session, so calls chain and later commands act on the state the
 * earlier ones left. Each test then reads the printed log, named objects, their components and UI
 * texts, and asserts the positions, angles, parents and states the scene's scripts should reach.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of ../shared/DESIGN.md, each typed into its scene through player/.
/// </summary>
public class JobTests
{
    /// <summary>
    /// InvariantCulture makes the dot the decimal mark, so a text such as 0.5 parses the same on a
    /// machine whose culture writes 0,5.
    /// </summary>
    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void DemoCtrl1_KeysGripPullAndDrawOutTheDirt()
    {
        var s = new Session("DemoCtrl1").Type("hold W", "wait 0.3", "let W", "press pushbtn", "hold S", "wait 1.2");

        Assert.Contains("EnterDrog", s.Log);
        Assert.Contains("EnterOut", s.Log);
        Assert.Equal("niezijia", s.Get<Animator>("niezi").state);
        // After the pull the dirt is a child of the tool, which is how several tests below check
        // that it was drawn out.
        Assert.Same(s["niezi"].transform, s["dirt"].transform.parent);
        Assert.Equal(1, s.Get<AudioSource>("SoundPlayer").oneShots);
        Assert.Equal("2", s.Get<AudioSource>("SoundPlayer").clip.name);
        Assert.True(s["dirt"].transform.position.z < 4f);
    }

    [Fact]
    public void DemoCtrl2_TurnsAroundCenterByKeysDragOrTiltYaw()
    {
        var s = new Session("DemoCtrl2").Type("hold A", "wait 0.2", "let A");
        // The third argument of xunit's float Assert.Equal is a count of decimal places: both
        // sides are rounded to it before they are compared.
        Assert.Equal(320f, s["niezi"].transform.localEulerAngles.z, 1);
        Assert.Equal(-0.32f, s["niezi"].transform.localPosition.x, 2);

        s.Type("drag -50 0", "wait 0.2", "drag 0 0");
        // The drag is expected to take the angle on to 280, a further 40 degrees the same way the
        // A key turned it.
        Assert.Equal(280f, s["niezi"].transform.localEulerAngles.z, 1);

        s.Type("set ForceTouchMove false", "tilt 30 30 0", "wait 3", "tilt 30 50 0", "wait 1");
        // The expected values follow the tilt: 30 is its first angle, and 20 is the change of its
        // second angle from 30 to 50.
        Assert.Equal(30f, Number(s.Text("t1")), 2);
        Assert.Equal(20f, Number(s.Text("t2")), 2);
        Assert.Equal(330f, s["niezi"].transform.localEulerAngles.z, 1);

        s.Type("click resetbtn", "wait 0.1");
        Assert.Equal(0f, Number(s.Text("t2")), 2);
    }

    [Fact]
    public void DemoCtrl3_PushButtonOnTheDirtRotateGestureAndHeadingReset()
    {
        var s = new Session("DemoCtrl3").Type("tilt 10 40 0", "wait 0.1");
        Assert.False(s["pushbtn"].activeSelf);

        s.Type("drag 0 50", "wait 0.3", "drag 0 0", "wait 0.02");
        Assert.True(s["pushbtn"].activeSelf);
        s.Type("drag 0 -50", "wait 0.3", "drag 0 0", "wait 0.02");
        Assert.False(s["pushbtn"].activeSelf);

        s.Type("turn 90");
        Assert.Equal(90f, s["niezicenterobj"].transform.localEulerAngles.z, 1);

        // t2 reads 40 right after the tilt to a yaw of 40 and is expected to fall back to 0 within
        // the next 3 s.
        Assert.Equal(40f, Number(s.Text("t2")), 2);
        s.Type("wait 3");
        Assert.Equal(0f, Number(s.Text("t2")), 2);
    }

    [Fact]
    public void DemoTest_TiltPullBendsThreeLayersAndPullsOutPast1_2()
    {
        var s = new Session("DemoTest").Type("tilt 50 25 0", "wait 2.2");
        Assert.Equal(25f, Number(s.Text("t2")), 2);
        s.Type("wait 0.8");
        Assert.Equal(0f, Number(s.Text("t2")), 2);

        // Kept to check that drawing the dirt out leaves the tool at the depth where it gripped,
        // before the tilt to 15 backs it to -8.
        float grip = s["niezi"].transform.localPosition.z;
        s.Type("press pushbtn", "wait 0.1", "tilt 45 25 0", "wait 0.1");
        Assert.DoesNotContain("EnterOut", s.Log);
        // 27 is three times the 9 points that the touch-driven DemoTest4 reports.
        Assert.Contains("lattice: 27 points moved", s.Log);

        s.Type("tilt 40 25 0", "wait 0.1");
        Assert.Contains("EnterOut", s.Log);
        Assert.Same(s["niezi"].transform, s["dirt"].transform.parent);
        Assert.Equal(grip, s["niezi"].transform.localPosition.z, 2);
        s.Type("tilt 15 25 0", "wait 1");
        Assert.Equal(-8f, s["niezi"].transform.localPosition.z, 2);
    }

    [Fact]
    public void DemoTest2_TiltMovesFrom3_75To8AndPullsOut()
    {
        var s = new Session("DemoTest2").Type("tilt 20 0 0", "wait 1");
        Assert.Equal(3.75f, s["niezi"].transform.localPosition.z, 2);
        s.Type("tilt 70 0 0", "wait 1");
        Assert.Equal(8f, s["niezi"].transform.localPosition.z, 2);

        s.Type("tilt 45 0 0", "wait 1", "press pushbtn", "wait 0.1", "tilt 40 0 0", "wait 0.1");
        Assert.Contains("EnterOut", s.Log);
        Assert.Same(s["niezi"].transform, s["dirt"].transform.parent);
    }

    [Fact]
    public void DemoTest4_TouchDragsReachGripAndDrawOut()
    {
        var s = new Session("DemoTest4").Type("drag 0 50", "wait 0.25", "drag 0 0", "press pushbtn", "drag 0 20", "wait 1.2");
        Assert.Contains("lattice: 9 points moved", s.Log);
        Assert.Contains("EnterOut", s.Log);
        Assert.Same(s["niezi"].transform, s["dirt"].transform.parent);

        s.Type("drag 0 0", "drag 0 -20", "wait 0.5");
        Assert.True(s["niezi"].transform.localPosition.z < 4f);
    }

    [Fact]
    public void DemoTest_gyro2_TiltRoamsPoursAndSpreads()
    {
        var s = new Session("DemoTest_gyro2").Type("tilt -30 90 0", "wait 0.5");
        Assert.Equal(-6f, s["niezi"].transform.localPosition.z, 2);
        s.Type("tilt 45 -100 0", "wait 1");
        Assert.Equal(90f, s["niezi"].transform.localEulerAngles.z, 1);

        s.Type("tilt 47 90 0", "wait 1");
        float grip = s["niezi"].transform.localPosition.z;
        s.Type("press pushbtn", "wait 0.1", "tilt 40 90 0", "wait 0.1");
        Assert.Contains("EnterOut", s.Log);
        Assert.Same(s["niezi"].transform, s["dirt"].transform.parent);
        Assert.Equal(grip, s["niezi"].transform.localPosition.z, 2);
        s.Type("tilt 15 90 0", "wait 1");
        Assert.Equal(-8f, s["niezi"].transform.localPosition.z, 2);
    }

    // One step: drag the tool onto its target, long-press, wait out the animation, draw it out.
    static readonly string[] Step = { "drag 0 50", "wait 1", "drag 0 0", "wait 0.1", "press pushbtn", "wait 0.5", "release pushbtn", "wait 1.6" };
    static readonly string[] DrawOut = { "drag 0 -50", "wait 0.4", "drag 0 0", "wait 1.1" };

    [Fact]
    public void Viedo_ThreeGuidedStepsFillProgressThenFinish()
    {
        // Because Type returns the session, the 2.5 s wait and a whole guided step chain onto one
        // expression.
        var s = new Session("viedo").Type("wait 2.5").Type(Step);
        Assert.Equal("dirt1", s.Get<Animator>("dirt1").state);
        Assert.Equal("gongju1", s.Get<Animator>("gongju1").state);

        s.Type(DrawOut);
        Assert.False(s["gongju1"].activeSelf);
        Assert.True(s["gongju2"].activeSelf);
        // Each finished step adds 0.3 to the fill, 0.3 after one and 0.6 after two; the third step
        // ends the run instead, showing finish_go and hiding ui.
        Assert.Equal(0.3f, s.Get<Image>("imgfill").fillAmount, 3);

        s.Type(Step).Type(DrawOut);
        Assert.Equal(0.6f, s.Get<Image>("imgfill").fillAmount, 3);

        s.Type(Step);
        Assert.Equal("gongju3", s.Get<Animator>("gongju3").state);
        Assert.True(s["finish_go"].activeSelf);
        Assert.False(s["ui"].activeSelf);
    }

    [Fact]
    public void Sensors_ShowGravityRotationRateAndSwitchToAccelerometer()
    {
        var s = new Session("sensors").Type("tilt 30 0 0", "wait 0.1");
        // The expected -0.866 and 0.5 are -cos 30° and sin 30°, the y and z that
        // Input.acceleration gives for an attitude of Quaternion.Euler(30, 0, 0).
        Assert.Equal(-0.866f, Number(s.Text("ty")), 3);
        Assert.Equal(0.5f, Number(s.Text("tz")), 3);

        s.Type("tilt 30 10 0", "wait 0.02");
        // A yaw change between frames gives Gyroscope.Step a nonzero angle, so the rate text
        // leaves 0; only that it is nonzero is checked.
        Assert.NotEqual(0f, Number(s.Text("tty")));

        s.Type("wait 1", "hold Tab", "wait 0.1", "let Tab", "tilt 30 90 0", "wait 1");
        Assert.Contains("Switching Orientation Input Method", s.Log);
        // The accelerometer can't see a yaw: Inverse(device) undoes the turn about y first, and
        // that turn leaves (0,-1,0) unchanged, so the heading keeps its earlier 10, rounded to
        // whole degrees, until Tab is held again.
        Assert.Equal(10f, Number(s.Text("heading")), 0);

        s.Type("hold Tab", "wait 1");
        Assert.Equal(90f, Number(s.Text("heading")), 0);
    }

    [Fact]
    public void Sdk_StandInCallsBackAndLogsEachEvent()
    {
        var s = new Session("sdk").Type("reg", "init", "ad", "log send 2000", "log send 1001");

        Assert.Contains("init called back", s.Log);
        Assert.Contains("ad called back: failed", s.Log);
        Assert.Contains("event ohayoo_game_send", s.Log);
        Assert.Contains("app_id = YOUR_APP_ID", s.Log);
        // Removing the carriage returns lets the expected newline-joined lines match a log written
        // with Windows line endings.
        Assert.Contains("ad_code = 2000\n    result = 成功", s.Log.Replace("\r", ""));
        Assert.Contains("ad_code = 1001\n    result = 失败", s.Log.Replace("\r", ""));
    }
}
