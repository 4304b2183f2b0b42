/*
 * Plays the example game through typed commands and checks the scene objects and components it
 * leaves behind. xUnit builds a new GameTests for each test, so the constructor reloads the scene
 * every time. Play runs its commands in the order given, which lets a test interleave inputs with
 * "wait" steps and read state at chosen moments. Objects are found by name, and components are
 * read from them. EnterKillMode and Shoot build the shared sequence of opening a suspect's panel,
 * pressing its kill button and clicking the suspect to fire.
 */
using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's scene and plays it with the example's typed commands.</summary>
public class GameTests
{
    const string GardenerLine1 = "I was in the greenhouse until ten.";
    const string GardenerLine2 = "Ask the cook, she saw me leave.";
    /// <summary>
    /// The camera position that the tests expect once a panel, kill mode or shot sequence has
    /// finished.
    /// </summary>
    static readonly Vector3 CameraStart = new Vector3(0, 1.6f, -6);

    public GameTests() => Scene.Load();

    static void Play(params string[] commands)
    {
        foreach (var command in commands) Commands.Run(command);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static string Text(string name) => Get<TMP_Text>(name).text;
    static Vector3 CameraPosition => Camera.main.transform.position;

    /// <summary>
    /// Compares whole vectors by Euclidean distance. Euler-angle checks pass 0.1 and rely on
    /// expected and actual angles landing on the same side of the 0/360 wrap.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"{actual} is not {expected}");

    /// <summary>
    /// Clicks the suspect to open its panel, then sends the panel its kill-button message. Each
    /// step is followed by 1.5 s so the camera move can finish.
    /// </summary>
    static void EnterKillMode(string id) =>
        Play($"click Suspect {id}", "wait 1.5", $"send Panel {id} KillButtonPressed", "wait 1.5");

    /// <summary>
    /// In kill mode, a second click on the same suspect fires at it.
    /// </summary>
    static void Shoot(string id)
    {
        EnterKillMode(id);
        Play($"click Suspect {id}");
    }

    [Fact]
    public void StartShowsLevelOneAloneAndFadesTheScreenInAndOut()
    {
        // At 0.7 s the fade image is still opaque to two decimal places. By 2.7 s it has cleared.
        Play("wait 0.7");
        Assert.NotNull(Find("Level 1"));
        Assert.Null(Find("Level 2"));
        Assert.Equal(1f, Get<Image>("Screen Fade").color.a, 2);
        Play("wait 2");
        Assert.Equal(0f, Get<Image>("Screen Fade").color.a, 2);
    }

    [Fact]
    public void TheMenuRevolverFliesToItsPointThenTheFirstNewspaperOpens()
    {
        // 1.1 s after the click the revolver sits at Revolver Point, with its look-at script on
        // and its collider off. The first newspaper is still hidden then and shown by 2.3 s.
        Play("click Revolver", "wait 1.1");
        Near(Find("Revolver Point").transform.localPosition, Find("Revolver").transform.localPosition);
        Assert.True(Get<RevolverLookAtCursor>("Revolver").enabled);
        Assert.False(Get<Collider>("Revolver").enabled);
        Assert.Equal(0f, Get<CanvasGroup>("Newspaper 1").alpha);
        Play("wait 1.2");
        Assert.Equal(1f, Get<CanvasGroup>("Newspaper 1").alpha);
    }

    [Fact]
    public void MTogglesTheNewspaperAndEscapeClosesIt()
    {
        Play("key M", "wait 1");
        Assert.Equal(1f, Get<CanvasGroup>("Newspaper 1").alpha);
        Assert.StartsWith("MURDER AT ASH MANOR", Text("Newspaper 1"));
        // An open newspaper sits at y 100. Escape returns it to y 400, the same as a closed one.
        Near(new Vector3(0, 100, 0), Find("Newspaper 1").transform.position);
        Play("key M", "wait 1");
        Assert.Equal(0f, Get<CanvasGroup>("Newspaper 1").alpha);
        Play("key M", "wait 1", "key Escape", "wait 1");
        Assert.Equal(0f, Get<CanvasGroup>("Newspaper 1").alpha);
        Near(new Vector3(0, 400, 0), Find("Newspaper 1").transform.position);
    }

    [Fact]
    public void TheLandedRevolverTurnsTowardThePointer()
    {
        // Screen point (1800, 1000) lies up and right of centre, so the forward vector needs
        // positive x and y above 0.2. Point (100, 100) needs both below -0.2.
        Play("click Revolver", "wait 1.1", "mouse 1800 1000", "wait 1");
        Vector3 aim = Find("Revolver").transform.forward;
        Assert.True(aim.x > 0.2f && aim.y > 0.2f, $"aims {aim} for the top right");
        Play("mouse 100 100", "wait 1");
        aim = Find("Revolver").transform.forward;
        Assert.True(aim.x < -0.2f && aim.y < -0.2f, $"aims {aim} for the bottom left");
    }

    [Fact]
    public void TheMouseTiltsTheCameraAtMostFourDegreesAndACameraMoveRebasesIt()
    {
        Play("mouse 1900 1000", "wait 1");
        // An x of 356 is a 4-degree tilt upward, and y is a 4-degree turn right: the cap on both
        // axes even with the pointer at the screen edge. After the move to 1A the camera rests at
        // (10, 0, 0), with no tilt left over from the earlier pointer.
        Near(new Vector3(356, 4, 0), Camera.main.transform.rotation.eulerAngles, 0.1f);
        Play("click Suspect 1A", "wait 2");
        Near(new Vector3(10, 0, 0), Camera.main.transform.rotation.eulerAngles, 0.1f);
    }

    [Fact]
    public void ASuspectOpensItsPanelTypesItsLinesAndClosesAfterTheLast()
    {
        Play("click Suspect 1B", "wait 2");
        Near(Find("Camera Point 1B").transform.position, CameraPosition);
        Assert.Equal("The Gardener", Text("Name 1B"));
        Assert.Equal(GardenerLine1, Text("Dialogue 1B"));
        // Each Space press, followed by a wait, finishes typing the next line. Space after the
        // last line closes the panel and ends the interaction.
        Play("key Space", "wait 2");
        Assert.Equal(GardenerLine2, Text("Dialogue 1B"));
        Play("key Space", "wait 1.5");
        Assert.Null(Find("Panel 1B"));
        Assert.False(InteractionManager.Instance.IsInteracting);
        Near(CameraStart, CameraPosition);

        // Escape also closes an open panel and sends the camera back.
        Play("click Suspect 1B", "wait 2", "key Escape", "wait 1.5");
        Assert.Null(Find("Panel 1B"));
        Near(CameraStart, CameraPosition);
    }

    [Fact]
    public void AKeyCompletesTheLineThenShowsTheNextButMAndTheRightButtonDoNeither()
    {
        Play("click Suspect 1B", "wait 0.6", "key M", "key Mouse1");
        string typed = Text("Dialogue 1B");
        // At 0.6 s the line must be a non-empty proper prefix, showing that neither M nor the
        // right button finished it.
        Assert.True(typed.Length > 0 && typed.Length < GardenerLine1.Length && GardenerLine1.StartsWith(typed), typed);
        Play("key Space");
        Assert.Equal(GardenerLine1, Text("Dialogue 1B"));
        // With the line complete, M, the right button and 0.5 s of waiting must not advance to the
        // next line.
        Play("key M", "key Mouse1", "wait 0.5");
        Assert.Equal(GardenerLine1, Text("Dialogue 1B"));
        Play("key Space");
        typed = Text("Dialogue 1B");
        // Only the prefix is checked here, so an empty string also passes.
        Assert.True(typed.Length < GardenerLine2.Length && GardenerLine2.StartsWith(typed), typed);
    }

    [Fact]
    public void TheKillButtonEntersKillModeAndEscapeCancelsItWithoutAShot()
    {
        // The cursor is locked and hidden first, so the assertions below show that kill mode
        // unlocks and shows it.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        EnterKillMode("1A");
        Assert.True(KillModeManager.Instance.IsKillMode);
        Assert.Null(Find("Panel 1A"));
        Near(Find("Kill Point 1A").transform.position, CameraPosition);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);

        Play("key Escape", "wait 1.5");
        Assert.False(KillModeManager.Instance.IsKillMode);
        // Escaping kill mode fires nothing: the body stays kinematic and the muzzle light stays at
        // 0.
        Assert.True(Get<Rigidbody>("Suspect 1A").isKinematic);
        Assert.Equal(0f, Get<Light>("Muzzle").intensity);
        Near(CameraStart, CameraPosition);
    }

    [Fact]
    public void AShotThrowsShrinksAndHidesOnlyTheTargetWithFlashAndRecoil()
    {
        EnterKillMode("1B");
        Vector3 aimedFrom = CameraPosition;
        // In kill mode for 1B, clicking another suspect does not fire.
        Play("click Suspect 1A");
        Assert.True(Get<Rigidbody>("Suspect 1A").isKinematic);
        Assert.Equal(0f, Get<Light>("Muzzle").intensity);

        // 0.05 s after the shot, physics is on for the target and the muzzle, light, flash and
        // camera recoil are all active.
        Play("click Suspect 1B", "wait 0.05");
        Assert.False(Get<Rigidbody>("Suspect 1B").isKinematic);
        Assert.True(Get<ParticleSystem>("Muzzle").isPlaying);
        Assert.True(Get<Light>("Muzzle").intensity > 5);
        Assert.True(Get<Image>("Screen Flash").color.a > 0.1f);
        Assert.True(Vector3.Distance(aimedFrom, CameraPosition) > 0.002f, "the camera recoils");
        Play("wait 0.6");
        Transform body = Find("Suspect 1B").transform;
        // 0.65 s after the shot the body has shrunk to between 0.01 and 0.9 of its scale and moved
        // past z 4.1.
        Assert.InRange(body.localScale.x, 0.01f, 0.9f);
        Assert.True(body.position.z > 4.1f, "thrown away from the camera");

        // 1.55 s after the shot the target is destroyed, the effects are off and kill mode has
        // ended. The camera is back 1.2 s later.
        Play("wait 0.9");
        Assert.Null(Find("Suspect 1B"));
        Assert.Equal(0f, Get<Light>("Muzzle").intensity);
        Assert.Equal(0f, Get<Image>("Screen Flash").color.a);
        Assert.False(KillModeManager.Instance.IsKillMode);
        Play("wait 1.2");
        Near(CameraStart, CameraPosition);
    }

    [Fact]
    public void TheRealKillerWinsTheLevelAndTheNextLoadsButTheLastWinTextStays()
    {
        // 1A is the killer in level 1. The win text appears by 1.5 s. By 5 s, Level 2, its
        // newspaper and no leftover result text or level 1 objects remain.
        Shoot("1A");
        Play("wait 1.5");
        Assert.Equal("The butler did it. On to the next case.", Text("Result Text"));
        Play("wait 3.5");
        Assert.Null(Find("Level 1"));
        Assert.NotNull(Find("Level 2"));
        Assert.Null(Find("Result Text"));
        Assert.Equal(1f, Get<CanvasGroup>("Newspaper 2").alpha);
        Assert.StartsWith("POISON ON THE NIGHT EXPRESS", Text("Newspaper 2"));
        Assert.Null(Find("Newspaper 1"));

        // 2B is the killer in the last level. After 6 s its result text is still fully visible and
        // Level 2 stays loaded.
        Shoot("2B");
        Play("wait 6");
        Assert.Equal("The conductor confessed. Every case is closed.", Text("Result Text"));
        Assert.Equal(1f, Get<TMP_Text>("Result Text").alpha);
        Assert.NotNull(Find("Level 2"));
    }

    [Fact]
    public void AFirstLevelWithNoNewspaperStillHandsOnToTheNextLevelsPaper()
    {
        // Reads LevelManager's private "levels" array by reflection. Changing an element alters
        // the running manager's data, because the array itself is returned, not a copy.
        var levels = (LevelData[])typeof(LevelManager).GetField("levels", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(LevelManager.Instance);
        levels[0].newspaper = null;
        var stdout = Console.Out;
        var log = new StringWriter();
        // Captures console output so that logged errors can be searched after the run. Standard
        // output is restored before the assertions.
        Console.SetOut(log);
        Play("click Revolver", "wait 2");
        Shoot("1A");
        Play("wait 5");
        Console.SetOut(stdout);
        Assert.Equal(1f, Get<CanvasGroup>("Newspaper 2").alpha);
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public void AnInnocentFailsAndTheSameLevelStartsAgain()
    {
        // 1B is innocent. Escape after the shot must not stop the failure.
        Shoot("1B");
        Play("key Escape", "wait 1.5");
        Assert.Equal("YOU FAILED", Text("Result Text"));
        // Kill mode has ended, but the flow keeps input blocked until the level reloads.
        Play("click Suspect 1A", "wait 0.5");
        Assert.Null(Find("Panel 1A"));
        // The failure text is gone 1.25 s after the click, and level 1 is reloaded 2.25 s after
        // that, without advancing to level 2.
        Play("wait 0.75");
        Assert.Null(Find("Result Text"));
        Play("wait 2.25");
        Assert.NotNull(Find("Level 1"));
        Assert.Null(Find("Level 2"));

        // After the reload, shooting the real killer wins, so the earlier failure left nothing
        // behind.
        Shoot("1A");
        Play("wait 1.5");
        Assert.Equal("The butler did it. On to the next case.", Text("Result Text"));
    }

    [Fact]
    public void OnlyTheFirstDeathInALevelCounts()
    {
        Shoot("1B");
        // Calling Kill directly on the real killer after the innocent's death must not turn the
        // result into a win or load level 2.
        Get<Suspect>("Suspect 1A").Kill();
        Play("wait 1.5");
        Assert.Equal("YOU FAILED", Text("Result Text"));
        Play("wait 3.5");
        Assert.Null(Find("Level 2"));
    }

    [Fact]
    public void SuspectsHeadsFollowTheCameraWithinTheirLimitsAndFeedTheIK()
    {
        Play("wait 2");
        Transform head = Find("Head 1A").transform;
        // The head must face the camera exactly as LookRotation toward it would, and the Animator
        // gets the camera as its look-at target at full weight.
        Near(Quaternion.LookRotation(CameraPosition - head.position) * Vector3.forward, head.forward);
        Assert.Equal(CameraPosition, Get<Animator>("Suspect 1A").lookAtPosition);
        Assert.Equal(1f, Get<Animator>("Suspect 1A").lookAtWeight);

        // With the camera high above, the head pitch stops at 315 degrees (45 degrees up).
        // Precision 1 means the values are compared rounded to one decimal place.
        Camera.main.transform.position = new Vector3(-1.5f, 30, 4.5f);
        Play("wait 2");
        Assert.Equal(315f, head.rotation.eulerAngles.x, 1);
    }

    [Fact]
    public void GunRotationSpinsAboutLocalY()
    {
        Play("wait 1");
        // After 1 s the cylinder has turned 25 degrees about its local Y only, with x and z at 0.
        Near(new Vector3(0, 25, 0), Find("Cylinder").transform.localRotation.eulerAngles, 0.1f);
    }

    [Fact]
    public void SnapToIdlePutsTheRevolverAtItsIdlePose()
    {
        // No wait follows, so the snap takes effect at once on both local position and rotation.
        Play("send Revolver SnapToIdle");
        Transform revolver = Find("Revolver").transform, idle = Find("Revolver Point").transform;
        Near(idle.localPosition, revolver.localPosition);
        Near(idle.localRotation.eulerAngles, revolver.localRotation.eulerAngles);
    }

    [Fact]
    public void TheDropdownSampleListsBothValuesOrAsksForASelection()
    {
        // Before any select command, the sample reports a missing selection. After selecting 1 and
        // 2, it lists both values joined by " - ".
        Play("send Dropdown Sample OnButtonClick");
        Assert.Equal("Error: Please make a selection", Text("Dropdown Result"));
        Play("select Dropdown 1", "select Dropdown With Placeholder 2", "send Dropdown Sample OnButtonClick");
        Assert.Equal("Selected values:\n1 - 2", Text("Dropdown Result"));
    }
}
