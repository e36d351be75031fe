/*
 * Plays whole scenes from end to end. Tests send text commands (face, press, hold, mouse, wait,
 * call) through Commands.run. Assertions read the text of the last command, which holds the
 * position, yaw, prompt, shown screens, inventory, cursor and keypad display, or they inspect
 * objects found by name. GameStateController.Instance gives direct access to flags and inventory.
 * A test that needs a second game calls Commands.start again and then newGame.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, on the stand-in Facility scene, driven as a player would through the start program's commands.</summary>
public class JobTests
{
    public JobTests() => Commands.start();

    /// <summary>
    /// Returns only the last command's text, or an empty string when there are no commands.
    /// </summary>
    static string run(params string[] commands)
    {
        string seen = "";
        foreach (string command in commands)
        {
            seen = Commands.run(command);
        }
        return seen;
    }
    static GameStateController state => GameStateController.Instance;
    /// <summary>
    /// Takes the last object with that name in Engine.allObjects. Enumerable.Last throws
    /// InvalidOperationException when there is none.
    /// </summary>
    static GameObject find(string name) => Engine.allObjects.Last(go => go.name == name);
    static T part<T>(string name) => find(name).GetComponent<T>();
    static FpsPlayerController player => part<FpsPlayerController>("Player");
    /// <summary>
    /// The 2.1 s wait outlasts the opening door cutscene, as the first test checks.
    /// </summary>
    static void newGame() => run("call GameStateController callInitialSpawn", "wait 2.1");
    static bool shown(string name) => find(name).activeInHierarchy;

    [Fact]
    public void newGameRunsTheDoorCutsceneThenGivesControl()
    {
        run("call GameStateController callInitialSpawn");
        Assert.True(player.isInCutscene);
        Assert.Equal("OpenDoor", part<Animator>("StartDoor").playedState);
        Assert.False(shown("StartMenu"));
        string seen = run("wait 2.1");
        Assert.False(player.isInCutscene);
        Assert.Equal("CloseDoor", part<Animator>("StartDoor").playedState);
        Assert.Contains("shown: FpsUi | inventory:  | cursor Locked", seen);
    }

    [Fact]
    public void walkRunAndLookWithTheSensitivityPitchClamped()
    {
        newGame();
        // Walking covers 3.75 units along z in 0.5 s, about 7.5 per second. Running with LeftShift
        // adds 5.75 more in the next 0.5 s, reaching 9.50.
        Assert.Contains("at (0.00, 0.00, 3.75)", run("hold W 0.5"));
        Assert.Contains("at (0.00, 0.00, 9.50)", run("hold LeftShift+W 0.5"));
        state.mouseSensitivity = 3;
        // Yaw is mouse x times sensitivity: 10 × 3 = 30 degrees.
        Assert.Contains("yaw 30", run("mouse 10 0"));
        // A mouse y of 100 would turn far past the pitch limit. The camera stops at -45 degrees,
        // compared on the x component to four decimal places.
        run("mouse 0 100");
        Assert.Equal(Quaternion.Euler(-45, 0, 0).x, part<Camera>("PlayerCamera").transform.localRotation.x, 4);
        run("hold W+I 0.5");
        Assert.False(part<AudioSource>("Player").isPlaying);
        run("wait 0.01");
        Assert.False(part<AudioSource>("Player").isPlaying);
    }

    [Fact]
    public void flashlightTogglesWithF()
    {
        newGame();
        run("press F");
        Assert.True(shown("Flashlight"));
        run("press F");
        Assert.False(shown("Flashlight"));
    }

    [Fact]
    public void inventoryOpensTurnsWithWrapAroundAndCloses()
    {
        newGame();
        Assert.Contains("Inventory[No Inventory Items]", run("press I"));
        run("press I", "call GameStateController addInventoryItem fuse", "call GameStateController addInventoryItem sausage");
        Assert.Contains("Inventory[Fuse]", run("press I"));
        Assert.True(player.isInCutscene);
        // D steps forward and A steps back, with 1 s allowed for each turn. With two items, D from
        // Sausage wraps round to Fuse, and A from Fuse wraps round to Sausage.
        Assert.Contains("Inventory[Sausage]", run("press D", "wait 1"));
        Assert.Contains("Inventory[Fuse]", run("press D", "wait 1"));
        Assert.Contains("Inventory[Sausage]", run("press A", "wait 1"));
        string seen = run("press I");
        Assert.Contains("shown: FpsUi |", seen);
        Assert.False(player.isInCutscene);
        // Counting the canvas itself and inactive objects, at most two transforms remain, so
        // whatever browsing added is gone.
        Assert.Empty(find("InventoryCanvas").GetComponentsInChildren<Transform>(true).Skip(2));
    }

    [Fact]
    public void escapePausesAndResumeCloses()
    {
        newGame();
        // Escape swaps FpsUi for InGameMenu and frees the cursor. While the game is paused,
        // holding W leaves the player at the origin.
        Assert.Contains("shown: InGameMenu | inventory:  | cursor None", run("press Escape"));
        Assert.Contains("at (0.00, 0.00, 0.00)", run("hold W 0.5"));
        Assert.Contains("shown: FpsUi | inventory:  | cursor Locked", run("call UiCanvas closeMenu"));
    }

    [Fact]
    public void doorOpensOnlyWithItsItemAndSwitchesRooms()
    {
        newGame();
        // Without securityKeyRing the door only reads Locked, and E leaves the player where it
        // stood.
        Assert.Contains("prompt \"Locked\"", run("face DoorFront"));
        Assert.Contains("at (0.00, 0.00, 0.00)", run("press E", "wait 1"));
        run("call GameStateController addInventoryItem securityKeyRing");
        find("BackDoorPos").transform.position += new Vector3(0, 3, 0);
        Assert.Contains("prompt \"Open Door\"", run("face DoorFront"));
        // With the key, E turns the player and starts the door cutscene. After 1.5 s more the door
        // closes and the player stands at FrontDoorPos.
        Assert.Contains("yaw 29", run("press E", "wait 1"));
        Assert.True(player.isInCutscene);
        Assert.Equal("OpenDoor", part<Animator>("Door").playedState);
        run("wait 1.5");
        Assert.Equal("CloseDoor", part<Animator>("Door").playedState);
        Assert.False(player.isInCutscene);
        Assert.Equal(find("FrontDoorPos").transform.position.x, player.transform.position.x);
        // Going through hides LightFixture, and coming back through DoorBack shows it again, with
        // the player at BackDoorPos.
        Assert.False(shown("LightFixture"));
        Assert.Contains("prompt \"Open Door\"", run("face DoorBack"));
        run("press E", "wait 1");
        Assert.True(shown("LightFixture"));
        Assert.Equal(find("BackDoorPos").transform.position.x, player.transform.position.x);
    }

    [Fact]
    public void zombieDoorIsPlainWithoutTestAPowerAndDeadlyWithIt()
    {
        newGame();
        run("face ZombieDoorFront", "press E", "wait 3");
        Assert.False(shown("GameOverScreen"));
        Assert.Null(part<Animator>("Zombie").trigger);
        Commands.start();
        newGame();
        // With the fuse placed in FuseSocketTestA, the zombie is triggered and moved to
        // ZombieKillPosition, and the game-over screen shows.
        run("call GameStateController addInventoryItem fuse", "face FuseSocketTestA", "press E", "face ZombieDoorFront", "press E", "wait 2");
        Assert.Equal("hit", part<Animator>("Zombie").trigger);
        Assert.Equal(find("ZombieKillPosition").transform.position.x, find("Zombie").transform.position.x);
        Assert.True(shown("GameOverScreen"));
    }

    [Fact]
    public void fuseSocketTakesAndGivesAFuseOnlyWhenLookedAt()
    {
        newGame();
        run("call GameStateController addInventoryItem fuse");
        // E while facing the Chair does nothing: the prompt is empty and the fuse stays in the
        // inventory.
        Assert.Contains("prompt \"\"", run("face Chair", "press E"));
        Assert.True(state.hasInventoryItem("fuse"));
        Assert.Contains("prompt \"Place Fuse\"", run("face FuseSocketBreak"));
        // Placing the fuse takes it from the inventory, sets breakPowerEnabled and shows its mesh.
        // A second E undoes both.
        Assert.Contains("prompt \"Remove Fuse\"", run("press E"));
        Assert.True(state.getBoolState("breakPowerEnabled"));
        Assert.False(state.hasInventoryItem("fuse"));
        Assert.True(find("FuseSocketBreak").GetComponentsInChildren<MeshRenderer>()[0].enabled);
        run("press E");
        Assert.False(state.getBoolState("breakPowerEnabled"));
        Assert.True(state.hasInventoryItem("fuse"));
    }

    [Fact]
    public void generatorTakesTheJumperCableAndPowersUp()
    {
        newGame();
        Assert.Contains("prompt \"\"", run("face Generator"));
        run("call GameStateController addInventoryItem jumperCable");
        Assert.Contains("prompt \"Hook Up Jumper Cable\"", run("face Generator"));
        // Hooking up uses the cable, so the inventory reads empty and the prompt clears.
        Assert.Contains("prompt \"\" | shown: FpsUi | inventory:  |", run("press E"));
        Assert.Contains("-> True", run("call GameStateController getBoolState powerEnabled"));
        Assert.True(part<Transform>("GeneratorLight").Find("Light").gameObject.activeSelf);
        Assert.True(part<AudioSource>("GeneratorEngine").isPlaying);
    }

    [Fact]
    public void roomIsLitOnlyWithBothFlagsAndHiddenAfterUnload()
    {
        newGame();
        BreakLoader room = part<BreakLoader>("FirstRoom");
        state.setBoolState("breakPowerEnabled", true);
        GameObject light = room.lightFixture1.transform.Find("Light").gameObject;
        // breakPowerEnabled alone leaves the light off. The light comes on only once powerEnabled
        // is set as well.
        room.load();
        Assert.False(light.activeInHierarchy);
        state.setBoolState("powerEnabled", true);
        room.load();
        Assert.True(light.activeInHierarchy);
        room.unload();
        // After unload the fixture is still shown at 1.4 s and hidden by 1.6 s.
        run("wait 1.4");
        Assert.True(shown("LightFixture"));
        run("wait 0.2");
        Assert.False(shown("LightFixture"));
        room.unload();
        run("wait 0.5");
        // Loading again 0.5 s after a second unload keeps the fixture shown 2 s later, past the
        // 1.6 s at which it was hidden before.
        room.load();
        run("wait 1.5");
        Assert.True(shown("LightFixture"));
    }

    [Fact]
    public void executionGateNeedsBothPowersAndCoolsDown()
    {
        newGame();
        // Without power the gate stays shut. powerEnabled alone gives no prompt, and
        // executionPowerEnabled is also needed for Open Gate.
        run("face ExecutionGate", "press E", "wait 2");
        Assert.False(state.getBoolState("executionGateOpen"));
        state.setBoolState("powerEnabled", true);
        Assert.Contains("prompt \"\"", run("wait 0.1"));
        state.setBoolState("executionPowerEnabled", true);
        Assert.Contains("prompt \"Open Gate\"", run("wait 0.1"));
        // Just after opening, the prompt is empty and a second E leaves the gate open. Close Gate
        // appears only after 2 s.
        Assert.Contains("prompt \"\"", run("press E"));
        Assert.Equal("GateOpen", part<Animator>("ExecutionGateBars").playedState);
        run("press E");
        Assert.True(state.getBoolState("executionGateOpen"));
        Assert.Contains("prompt \"Close Gate\"", run("wait 2"));
        run("press E");
        Assert.False(state.getBoolState("executionGateOpen"));
        Assert.Equal("GateClose", part<Animator>("ExecutionGateBars").playedState);
    }

    [Fact]
    public void detainmentGateKillsWithAnUnpacifiedDogAndOpensWithAPacifiedOne()
    {
        newGame();
        state.setBoolState("powerEnabled", true);
        state.setBoolState("detainmentPowerEnabled", true);
        // With power but no dogPacified, opening the gate makes the dog lunge and shows the
        // game-over screen. With dogPacified the gate simply opens.
        run("face DetainmentGate", "press E", "wait 1.5");
        Assert.True(shown("GameOverScreen"));
        Assert.True(shown("AttackDog"));
        Assert.Equal("Lunge", part<Animator>("AttackDog").playedState);
        Commands.start();
        newGame();
        state.setBoolState("powerEnabled", true);
        state.setBoolState("detainmentPowerEnabled", true);
        state.setBoolState("dogPacified", true);
        run("face DetainmentGate", "press E");
        Assert.True(state.getBoolState("detainmentGateOpen"));
        Assert.False(shown("GameOverScreen"));
    }

    [Fact]
    public void dogBarksThenTakesTheSausageAndWalksToItsCorner()
    {
        newGame();
        Animator dogModel = part<Animator>("DogModel");
        Assert.Equal("bark", dogModel.trigger);
        for (int i = 0; i < 10; i++)
        {
            // Ten quick deactivate and activate cycles must not make the dog bark more often.
            find("Dog").SetActive(false);
            find("Dog").SetActive(true);
        }
        float lastBark = 0, shortestGap = 3;
        // Runs 256 frames, clearing the trigger after each bark and keeping the shortest gap. The
        // gap starts at 3 s, and the first one is timed from time 0.
        for (int frame = 0; frame < 64 * 4; frame++, Engine.runFrame())
        {
            if (dogModel.trigger != null)
            {
                shortestGap = Math.Min(shortestGap, Time.time - lastBark);
                (lastBark, dogModel.trigger) = (Time.time, null);
            }
        }
        Assert.True(shortestGap >= 0.25f, "barks " + shortestGap + " s apart");
        find("DogPacifiedPosition").transform.position += new Vector3(0, 0.5f, 0);
        Assert.Contains("prompt \"\"", run("face DogInteractor"));
        run("call GameStateController addInventoryItem sausage");
        Assert.Contains("prompt \"Give Sausage\"", run("face DogInteractor"));
        // After the sausage is given, the dog is pacified and the sausage shows in the scene.
        // Within 3 s the dog stands within 0.1 of DogPacifiedPosition.
        run("press E", "wait 3");
        Assert.True(state.getBoolState("dogPacified"));
        Assert.False(state.hasInventoryItem("sausage"));
        Assert.True(shown("Sausage"));
        Assert.True(Vector3.Distance(find("Dog").transform.position, find("DogPacifiedPosition").transform.position) <= 0.1f);
        Assert.True(dogModel.bools["pacified"]);
    }

    [Fact]
    public void breakableSetsItsFlagAndLeavesASoundWhereItStood()
    {
        newGame();
        // Destruct removes the Chair and sets chairBroken. A SoundMaker clone plays break at z = 2
        // and is gone within 0.5 s.
        run("call Chair Destruct");
        Assert.True(state.getBoolState("chairBroken"));
        Assert.Null(GameObject.Find("Chair"));
        GameObject soundMaker = GameObject.Find("SoundMaker(Clone)");
        Assert.Equal("break", soundMaker.GetComponent<AudioSource>().lastOneShot.name);
        Assert.Equal(2f, soundMaker.transform.position.z);
        run("wait 0.5");
        Assert.Null(GameObject.Find("SoundMaker(Clone)"));
    }

    [Fact]
    public void exitWalksThroughTheDoorAndRollsTheCredits()
    {
        newGame();
        find("ExitStarePoint").transform.position += new Vector3(0, 1.6f, 0);
        Assert.Contains("prompt \"Leave\"", run("face Exit"));
        // After 1 s the player stands at ExitStandingPosition with the exit door opening. Two
        // seconds later Credits shows and the music switches.
        run("press E", "wait 1");
        Assert.Equal(find("ExitStandingPosition").transform.position.x, player.transform.position.x);
        Assert.Equal("OpenDoor", part<Animator>("ExitDoor").playedState);
        string seen = run("wait 2");
        Assert.Contains("Credits | inventory:  | cursor Locked", seen);
        Assert.True(part<AudioSource>("EndMusic").isPlaying);
        Assert.False(part<AudioSource>("BackgroundNoise").isPlaying);
        // After 6 s more the ContinueButton appears, the cursor is freed and CreditsPanel3 reaches
        // an offsetMin.y of 0.
        Assert.Contains("Credits ContinueButton | inventory:  | cursor None", run("wait 6"));
        Assert.Equal(0f, part<RectTransform>("CreditsPanel3").offsetMin.y, 1);
    }

    [Fact]
    public void creditsFromTheMenuRollAndStop()
    {
        // Credits are started from the menu, without newGame. After 2.5 s CreditsPanel2 sits
        // between -1000 and -100.
        run("call Credits SetActive True", "call CreditsText callRollCredits", "wait 2.5");
        RectTransform panel = part<RectTransform>("CreditsPanel2");
        Assert.InRange(panel.offsetMin.y, -1000f, -100f);
        // Once stopped, the panel stays still for 6 s and the ContinueButton never appears.
        run("call CreditsText stopRollCreditsCoroutine");
        float stoppedAt = panel.offsetMin.y;
        run("wait 6");
        Assert.Equal(stoppedAt, panel.offsetMin.y);
        Assert.False(shown("ContinueButton"));
    }

    [Fact]
    public void gameOverButtonReloadsWithStateAndInventoryAtTheRespawnPoint()
    {
        newGame();
        state.setBoolState("powerEnabled", true);
        state.setBoolState("detainmentPowerEnabled", true);
        // After a game over with a fuse held, reloadScene respawns the player at (0, 0, -0.5). The
        // fuse and the flags are kept, control returns, and there is one Player.
        run("call GameStateController addInventoryItem fuse", "face DetainmentGate", "press E", "wait 1.5");
        string seen = run("call GameOverScreen reloadScene");
        Assert.Contains("at (0.00, 0.00, -0.50) yaw 0 | prompt \"\" | shown: FpsUi | inventory: fuse | cursor Locked", seen);
        Assert.True(state.getBoolState("detainmentPowerEnabled"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.False(player.isInCutscene);
    }

    [Fact]
    public void resetStateRestartsFromDefaults()
    {
        newGame();
        state.setBoolState("powerEnabled", true);
        string seen = run("call GameStateController addInventoryItem fuse", "call GameStateController resetState");
        Assert.Contains("shown: StartMenu | inventory:  | cursor None", seen);
        Assert.False(state.getBoolState("powerEnabled"));
    }

    [Fact]
    public void quitAsksTheGameToQuit()
    {
        Assert.Contains("the game asked to quit", run("call GameStateController quitGame"));
    }

    [Fact]
    public void keypadSetsItsOwnFlagWithTheRightPin()
    {
        newGame();
        // The keypad writes the flag named here, and serverRoomUnlocked stays false.
        part<KeypadController>("Keypad").flagName = "officePowerEnabled";
        // The keys 4, 7, 1, 1, 9 show 4711, so the fifth digit is not taken.
        string seen = run("face Key4", "press E", "face Key7", "press E", "face Key1", "press E", "press E", "face Key9", "press E");
        Assert.Contains("keypad 4711 |", seen);
        // Enter with 4711 shows UNL and sets the flag. Later keys are ignored until the display
        // clears, which has happened by 2.5 s.
        Assert.Contains("keypad UNL |", run("face KeyEnter", "press E"));
        Assert.Contains("keypad UNL |", run("face Key1", "press E"));
        Assert.True(state.getBoolState("officePowerEnabled"));
        Assert.False(state.getBoolState("serverRoomUnlocked"));
        Assert.DoesNotContain("keypad", run("wait 2.5"));
        Assert.Contains("keypad 1 |", run("press E"));
        Assert.DoesNotContain("keypad", run("face KeyClear", "press E"));
        state.setBoolState("officePowerEnabled", false);
        // A wrong pin, 1, shows ERR and leaves the flag false.
        Assert.Contains("keypad ERR |", run("face Key1", "press E", "face KeyEnter", "press E"));
        Assert.False(state.getBoolState("officePowerEnabled"));
    }
}
