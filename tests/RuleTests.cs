/*
 * Each test builds a Session on a named scene, types commands such as hold, wait, tilt, press and
 * drag into it, then checks transforms, component fields or the captured console log. LocalLattice
 * is the shared read of the "dirt" lattice; tests snapshot it before acting and compare it point
 * by point afterwards. Tests run one at a time because they share one static world.
 */
using System.Linq;
using MegaFiers;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Reads the 27 points of the MegaFFD3x3x3 on "dirt" through Runner.Lattice; every lattice
    /// check indexes 0 to 26.
    /// </summary>
    static Vector3[] LocalLattice(Session s)
    {
        return Player.Runner.Lattice(s.Get<MegaFFD3x3x3>("dirt"));
    }

    [Fact]
    public void Dirt_MoveFFDMovesAColumnOrALayerAndResetToOrgPutsAllBack()
    {
        // One 0.02 s wait is one frame, so the scene updates once before the baseline lattice is
        // taken.
        var s = new Session("DemoCtrl1").Type("wait 0.02");
        var dirt = s.Get<Dirt>("dirt");
        var start = LocalLattice(s);
        var step = new Vector3(0, -0.1f, 0);

        // Index -1 shifts three points, all starting at x 0 and y -0.5, which is one column; index
        // 2 shifts nine points, all at y 0.5, which is one layer.
        dirt.MoveFFD(-1, step);
        var moved = Enumerable.Range(0, 27).Where(i => LocalLattice(s)[i].y != start[i].y).ToList();
        Assert.Equal(3, moved.Count);
        Assert.All(moved, i => Assert.True(start[i].x == 0 && start[i].y == -0.5f));

        // The reset comes before the second move so that its count of nine is measured against the
        // start, not on top of the column shift.
        dirt.ResetToOrg();
        dirt.MoveFFD(2, step);
        moved = Enumerable.Range(0, 27).Where(i => LocalLattice(s)[i].y != start[i].y).ToList();
        Assert.Equal(9, moved.Count);
        Assert.All(moved, i => Assert.Equal(0.5f, start[i].y));

        dirt.ResetToOrg();
        // The distance is compared to 5 decimal places, so float noise from the reset does not
        // fail the check.
        Assert.All(Enumerable.Range(0, 27), i => Assert.Equal(0f, Vector3.Distance(start[i], LocalLattice(s)[i]), 5));
    }

    [Fact]
    public void OnPressBtn_LongPressPulsesEvery0_2sAndShowHideOrLeaveClearIt()
    {
        // The button is pressed once and held down; the loop records each frame in which isOnLong
        // is set.
        var s = new Session("DemoCtrl1").Type("wait 0.02", "press pushbtn");
        var btn = s.Get<OnPressBtn>("pushbtn");
        var pulses = new System.Collections.Generic.List<int>();
        for (int frame = 1; frame <= 50; frame++)
        {
            s.Type("wait 0.02");
            if (btn.isOnLong)
            {
                pulses.Add(frame);
            }
        }
        // One frame every 0.2 s (10 frames, or 11 where float time falls just short).
        Assert.InRange(pulses.Count, 4, 5);
        // Every gap between pulses is 10 or 11 frames, so the 50 frames yield four or five pulses.
        Assert.All(pulses.Zip(pulses.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 10, 11));

        s.Type("leave pushbtn");
        Assert.False(btn.IsDown);

        s.Type("press pushbtn");
        btn.HideBtn();
        Assert.False(btn.IsDown);
        Assert.False(btn.gameObject.activeSelf);
        // Setting IsDown by hand shows that ShowBtn clears it on its own, not only through
        // HideBtn.
        btn.IsDown = true;
        btn.ShowBtn();
        Assert.False(btn.IsDown);
        Assert.True(btn.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("DemoCtrl1")]
    [InlineData("DemoCtrl3")]
    public void LettingGoBeforeThePullOutPutsDirtAndTweezersBack(string scene)
    {
        // Moving with W for 0.3 s and recording that grip and lattice gives the baseline the
        // release must restore.
        var s = new Session(scene).Type("hold W", "wait 0.3", "let W", "wait 0.02");
        var grip = s["niezi"].transform.localPosition;
        var lattice = LocalLattice(s);

        // Holding S while the button is down must move niezi, or the later restore would prove
        // nothing.
        s.Type("press pushbtn", "hold S", "wait 0.4", "let S");
        Assert.NotEqual(grip.y, s["niezi"].transform.localPosition.y);
        s.Type("release pushbtn", "wait 0.02");

        Assert.Contains("ExitDrog", s.Log);
        Assert.Equal("niezikai", s.Get<Animator>("niezi").state);
        Assert.Equal(0f, Vector3.Distance(grip, s["niezi"].transform.localPosition), 5);
        Assert.All(Enumerable.Range(0, 27), i => Assert.Equal(0f, Vector3.Distance(lattice[i], LocalLattice(s)[i]), 5));
        Assert.Null(s["dirt"].transform.parent);
    }

    [Fact]
    public void DemoCtrl1_SlidingOffTheButtonEndsTheGrip()
    {
        // Leaving the button while S is held, rather than releasing it, is enough to log ExitDrog.
        var s = new Session("DemoCtrl1").Type("hold W", "wait 0.3", "let W", "press pushbtn", "hold S", "wait 0.2", "leave pushbtn", "wait 0.02");
        Assert.Contains("ExitDrog", s.Log);
    }

    [Fact]
    public void DemoCtrl1_TiltLiftsOnlyOnANewLowestPitchThenDrawsOut()
    {
        // With ForceTouchMove off, tilt drives the motion; going from 55 to 45 degrees is the new
        // lowest pitch that lifts.
        var s = new Session("DemoCtrl1").Type("set ForceTouchMove false", "tilt 55 0 0", "wait 1", "press pushbtn", "wait 0.1", "tilt 45 0 0", "wait 0.1");
        float lifted = s["niezi"].transform.localPosition.y;
        Assert.True(lifted > -0.5f);

        // A pitch of 50 is not below the earlier 45, so the height must stay exactly the same.
        s.Type("tilt 50 0 0", "wait 0.1");
        Assert.Equal(lifted, s["niezi"].transform.localPosition.y);

        s.Type("tilt 40 0 0", "wait 0.1", "tilt 20 0 0", "wait 1");
        Assert.Contains("EnterOut", s.Log);
        // After the draw-out, z settles at 3.75 to two decimals.
        Assert.Equal(3.75f, s["niezi"].transform.localPosition.z, 2);
    }

    [Fact]
    public void Viedo_ControlsAreBlockedFor1sBetweenSteps()
    {
        var s = new Session("viedo").Type("wait 2.5", "drag 0 50", "wait 1", "drag 0 0", "wait 0.1", "press pushbtn", "wait 0.5", "release pushbtn", "wait 1.6");
        s.Type("drag 0 -50", "wait 0.5");
        // A drag made within the blocked window leaves XTouch inactive and TMoveY at zero.
        Assert.True(s["gongju2"].activeSelf);
        Assert.False(s["XTouch"].activeSelf);
        Assert.Equal(0f, s.Get<XTouchMove>("XTouch").TMoveY);
        Assert.Equal(4f, s["gongju2"].transform.localPosition.z, 3);

        // After 1.2 s the controls are still blocked; after 1.4 s XTouch is active again.
        s.Type("wait 0.7");
        Assert.False(s["XTouch"].activeSelf);
        s.Type("wait 0.2");
        Assert.True(s["XTouch"].activeSelf);
    }

    [Fact]
    public void XTouchMove_IsTheOffsetFromWhereTheFingerWentDownAndZeroOnceLifted()
    {
        var s = new Session("DemoCtrl3").Type("drag 30 -40");
        var area = s.Get<XTouchMove>("XTouch");
        Assert.Equal((30f, -40f), (area.TMoveX, area.TMoveY));
        // The second drag reads 10, 10, the new offset, not the sum 40, -30.
        s.Type("drag 10 10");
        Assert.Equal((10f, 10f), (area.TMoveX, area.TMoveY));
        s.Type("drag 0 0");
        Assert.Equal((0f, 0f), (area.TMoveX, area.TMoveY));
    }

    [Fact]
    public void XSdk_WithoutAPlatformCallsBackAfter1sAndDropsEvents()
    {
        // With no platform, init has not called back at 0.9 s but has by 1.1 s, and the request
        // logs no event.
        var s = new Session("sdk").Type("init", "log request", "wait 0.9");
        Assert.DoesNotContain("init called back", s.Log);
        s.Type("wait 0.2");
        Assert.Contains("init called back", s.Log);
        Assert.DoesNotContain("event", s.Log);
    }
}
