// Each job of the game, then the rules the jobs rest on, played through the example's scenes.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Each lookup runs afresh, so after a scene load these give the new scene's objects.
    /// </summary>
    static Player P(int number) => GameObject.Find("Player" + number).GetComponent<Player>();
    static GameController Controller => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    static GameManager Manager => GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    static int Scene => SceneManager.GetActiveScene().buildIndex;
    static string At(int number) => P(number).transform.position.ToString();

    /// <summary>
    /// Example.Start rebuilds the scene list and drops every object from the run before, so each
    /// test begins from a fresh scene with no frame run yet.
    /// </summary>
    static void Play(int scene, params string[] commands)
    {
        Example.Start(scene);
        Then(commands);
    }

    static void Then(params string[] commands)
    {
        Array.ForEach(commands, Example.Run);
    }

    /// <summary>
    /// Checks both players: the chosen one alone can move, shows its pointer and has its toggle on,
    /// and the virtual camera follows it.
    /// </summary>
    static void AssertChosen(int number)
    {
        for (int i = 1; i <= 2; i++)
        {
            Assert.Equal(i == number, P(i).canMove);
            Assert.Equal(i == number, P(i).pointer.activeSelf);
            Assert.Equal(i == number, Controller.playerToggles[i - 1].isOn);
        }
        Assert.Same(P(number).transform, Controller.virtualCamera.Follow);
    }

    [Fact]
    public void Move_TheChosenPlayerWalksAtSpeedTimesFixedStepAndSnapsInACorner()
    {
        // At speed 4 and a step of 0.02 s a player goes 0.08 a frame, so 2.96 is 37 such steps,
        // short of the corner cell at x 3.
        Play(1, "hold RightArrow 38");
        Assert.Equal("(2.96, 0.00, 0.00)", At(1));
        // With no key held it ends on the corner's centre, and player 2, never chosen, stays at
        // its start.
        Then("wait 5");
        Assert.Equal("(3.00, 0.00, 0.00)", At(1));
        Assert.Equal("(0.00, 0.00, 2.00)", At(2));
    }

    [Fact]
    public void Select_ByKeyClickAndToggle()
    {
        Play(1, "hold Alpha2 1");
        AssertChosen(2);
        // The click runs no frame, so one frame follows before the check.
        Then("click Player1", "wait 1");
        AssertChosen(1);
        Then("ui Player2 ToggleCanMove", "wait 1");
        AssertChosen(2);
    }

    [Fact]
    public void GoalAndWin_EveryPlayerOnItsGoalWinsAndTheNextLevelFollows()
    {
        Play(1, "hold RightArrow 38", "wait 5");
        Assert.True(P(1).reachedGoal);
        Assert.Equal(Color.white, P(1).GetComponent<Renderer>().material.color);
        Then("hold Alpha2 1");
        // Player 2 walks right one frame at a time, at most 60, and stops as soon as the win flag
        // is up.
        for (int frames = 0; frames < 60 && !Player.playerWon; frames++)
        {
            Then("hold RightArrow 1");
        }
        Assert.True(Player.playerWon);
        // Nothing shows for 17 frames after the win; the text comes on the 18th.
        Then("wait 17");
        Assert.Null(Manager.nextLevelText.text);
        for (int i = 1; i <= 2; i++)
        {
            Assert.Equal("Shrink", P(i).GetComponent<Animator>().lastTrigger);
            Assert.False(P(i).canMove);
        }
        Then("wait 1");
        // Level is the last of the two scenes, and this is the text shown there.
        Assert.Equal("and you're done!!", Manager.nextLevelText.text);
    }

    [Fact]
    public void NextLevel_ShowsItsNameAndLoadsOneSecondLater()
    {
        Play(0, "wait 1");
        Manager.GoToNextLevel();
        Assert.Equal("level 01", Manager.nextLevelText.text);
        Assert.Equal("GoToNextLevel", Manager.levelTransitionAnimator.lastTrigger);
        // 50 frames of 0.02 s make the one second: after 49 the menu is still active, and the end
        // of the 50th frame loads the level.
        Then("wait 49");
        Assert.Equal(0, Scene);
        Then("wait 1");
        Assert.Equal(1, Scene);
        Assert.NotNull(GameObject.Find("Player1"));
    }

    [Fact]
    public void MainMenu_ShowsThePanelAndGoesOnThreeQuartersOfASecondLater()
    {
        Play(0, "wait 1", "ui Menu LoadNextLevel");
        Assert.True(GameObject.Find("Panel").activeSelf);
        // Three quarters of a second is 37.5 steps, and Host rounds a wait up to whole frames, so
        // the text shows on the 38th frame.
        Then("wait 37");
        Assert.Null(Manager.nextLevelText.text);
        Then("wait 1");
        Assert.Equal("level 01", Manager.nextLevelText.text);
    }

    [Fact]
    public void LoaderButton_FindsTheGameManagerByItsTag()
    {
        Play(1, "wait 1", "ui Loader LoadNextLevel");
        Assert.Equal("and you're done!!", Manager.nextLevelText.text);
        // With no object tagged, the manager set in the inspector stays.
        Play(1);
        GameManager manager = Manager;
        // With the tag gone, a lookup by tag finds no manager; the field is set before any frame
        // runs, so before the scripts get Start.
        manager.gameObject.tag = "Untagged";
        GameObject.Find("Loader").GetComponent<TemporaryLoader>().gameManager = manager;
        Then("wait 1", "ui Loader LoadNextLevel");
        Assert.Equal("GoToNextLevel", manager.levelTransitionAnimator.lastTrigger);
    }

    [Fact]
    public void Music_LivesOnIntoTheLevel()
    {
        Play(0, "wait 1");
        GameObject music = GameObject.Find("Music");
        // 100 frames are two seconds, more than the 38 and 50 frames of the two delays tested
        // above.
        Then("ui Menu LoadNextLevel", "wait 100");
        Assert.Equal(1, Scene);
        Assert.Null(GameObject.Find("Menu"));
        Assert.Same(music, GameObject.Find("Music"));
    }

    [Fact]
    public void Billboard_TakesTheCameraRotation()
    {
        Play(1, "wait 1");
        Quaternion sprite = GameObject.Find("Sprite").transform.rotation, camera = Camera.main.transform.rotation;
        // Rotated axes are compared as text to two decimals, so a quaternion and its negation,
        // which turn alike, count as equal, and tiny float differences vanish.
        Assert.Equal((camera * Vector3.forward).ToString(), (sprite * Vector3.forward).ToString());
        Assert.Equal((camera * Vector3.up).ToString(), (sprite * Vector3.up).ToString());
    }

    [Fact]
    public void Gizmo_AGreenUnitCubeHalfAUnitAboveEachGoal()
    {
        // No frame runs; the console is captured so the printed gizmo lines can be compared.
        Play(1);
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        Then("gizmos");
        Assert.Equal(new[]
        {
            "gizmo: RGBA(0.00, 1.00, 0.00, 1.00) wire cube at (3.00, 0.50, 0.00), size (1.00, 1.00, 1.00)",
            "gizmo: RGBA(0.00, 1.00, 0.00, 1.00) wire cube at (3.00, 0.50, 2.00), size (1.00, 1.00, 1.00)",
        }, screen.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void AWallOnTheLayerMaskStopsThePlayer()
    {
        Play(1, "hold RightArrow 60");
        // The wall's near face is at x 4.5; unhindered, 60 frames would take the player past it.
        Assert.Equal("(4.08, 0.00, 0.00)", At(1));
    }

    [Fact]
    public void HorizontalInputWinsOverVertical()
    {
        // 0.72 is 9 steps of 0.08 along x, with z unchanged.
        Play(1, "hold RightArrow UpArrow 10");
        Assert.Equal("(0.72, 0.00, 0.00)", At(1));
    }

    [Fact]
    public void NoSnapOutsideACornerOrBeyondSnapDistance()
    {
        Play(1, "hold RightArrow 10", "wait 5");
        // 0.80 lies between cells, and the player stays there.
        Assert.Equal("(0.80, 0.00, 0.00)", At(1));
        P(1).snapDistance = 0.01f;
        Then("hold RightArrow 28", "wait 5");
        // 3.04 is 0.04 past the corner's centre, beyond a snap distance of 0.01, so it stays.
        Assert.Equal("(3.04, 0.00, 0.00)", At(1));
    }

    [Fact]
    public void ANumberKeyBeyondThePlayerCountChangesNothing()
    {
        Play(1, "hold Alpha3 1");
        // There are two players, so key 3 leaves player 1 chosen.
        AssertChosen(1);
    }

    [Fact]
    public void AnotherPlayerOnAGoalCountsForNothingAndLeavingAGoalUnmarksIt()
    {
        // Player 1 reaches its corner at x 3, then walks up 25 frames onto player 2's goal at (3,
        // 0, 2).
        Play(1, "hold RightArrow 38", "wait 5", "hold UpArrow 25", "wait 5");
        Assert.Equal("(3.00, 0.00, 2.00)", At(1));
        Assert.False(P(1).reachedGoal);
        Assert.Equal(new Color(1, 0, 0), P(1).GetComponent<Renderer>().material.color);
        Assert.False(P(2).reachedGoal);
    }

    [Fact]
    public void AfterTheLastSceneNothingLoads()
    {
        Play(1, "hold RightArrow 10");
        Manager.GoToNextLevel();
        Then("wait 60");
        // A reload would put player 1 back at x 0, so 0.80 shows the level was not loaded again.
        Assert.Equal(1, Scene);
        Assert.Equal("(0.80, 0.00, 0.00)", At(1));
    }
}
