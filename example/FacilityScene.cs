using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stand-in for engine data: the "Facility" scene built in code, with one of each part that the
/// scripts hold, wired as the scene wires their public fields, and the SoundMaker prefab. All stands
/// on one floor; the interactables stand in a ring around the start, each facing its centre.
/// Placeholders are blank.
/// </summary>
public static class FacilityScene
{
    public static void register()
    {
        // This must run before LoadScene("Facility"), because the engine looks the name up in this
        // dictionary when the load happens.
        SceneManager.registerScene("Facility", build);
        // Resources.register takes the template out of the engine's object list, so it gets no
        // frames and a scene load does not destroy it.
        Resources.register("SoundMaker", new GameObject("SoundMaker", typeof(AudioSource), typeof(SoundMakerController)));
    }

    static GameObject make(string name, GameObject parent, Vector3 localPosition, params Type[] components)
    {
        GameObject made = new GameObject(name, components);
        // Parenting comes before localPosition so that the position is taken relative to the
        // parent; a null parent makes a root.
        made.transform.SetParent(parent == null ? null : parent.transform);
        made.transform.localPosition = localPosition;
        return made;
    }

    static GameObject hidden(GameObject made)
    {
        made.SetActive(false);
        return made;
    }

    /// <summary>A root object at degrees clockwise from ahead and radius from the start, facing the start.</summary>
    static GameObject ringObject(string name, float degrees, float radius, params Type[] components)
    {
        // Rotating (0, 0, radius) about y places the object clockwise from +z as seen from above:
        // 90 degrees at radius 3 gives (3, 0, 0), and 180 gives (0, 0, -3).
        GameObject made = make(name, null, Quaternion.Euler(0, degrees, 0) * new Vector3(0, 0, radius), components);
        // Turning it by degrees + 180 points its local +z back at the origin, so a child at local
        // +z stands on the start's side.
        made.transform.rotation = Quaternion.Euler(0, degrees + 180, 0);
        return made;
    }

    /// <summary>Something the player's ray can hit, from the floor to above eye height.</summary>
    static T interactable<T>(GameObject made, float width, string interactText) where T : Interactable
    {
        BoxCollider box = made.AddComponent<BoxCollider>();
        // A box 3 high centred 1.5 up spans from the floor to 3, which covers the player's camera
        // height of 1.6.
        box.center = new Vector3(0, 1.5f, 0);
        box.size = new Vector3(width, 3, width);
        // T must already be on the object; each caller adds it through make or ringObject first.
        T interactable = made.GetComponent<T>();
        interactable.interactText = interactText;
        return interactable;
    }

    static AudioClip clip(string name) => new AudioClip(name, 0.5f);

    static void build()
    {
        GameStateController state = make("GameStateController", null, Vector3.zero, typeof(GameStateController)).GetComponent<GameStateController>();

        GameObject player = make("Player", null, Vector3.zero, typeof(CharacterController), typeof(CapsuleCollider), typeof(Animator),
            typeof(AudioSource), typeof(FpsPlayerController), typeof(InteractionController));
        player.tag = "Player";
        player.GetComponent<Animator>().enabled = false;
        GameObject playerCamera = make("PlayerCamera", player, new Vector3(0, 1.6f, 0), typeof(Camera));
        playerCamera.tag = "MainCamera";

        GameObject startMenu = make("StartMenu", null, Vector3.zero);
        InGameMenuController menu = make("UiCanvas", null, Vector3.zero, typeof(InGameMenuController)).GetComponent<InGameMenuController>();
        menu.inGameMenu = hidden(make("InGameMenu", menu.gameObject, Vector3.zero));
        menu.fpsUi = hidden(make("FpsUi", menu.gameObject, Vector3.zero));
        InventoryUiController inventory = make("InventoryCanvas", null, Vector3.zero, typeof(InventoryUiController)).GetComponent<InventoryUiController>();
        // The label stays hidden until a script activates it; only then does describe show its
        // text as Inventory[...].
        inventory.itemText = hidden(make("ItemLabel", inventory.gameObject, Vector3.zero, typeof(Text))).GetComponent<Text>();
        GameObject gameOverScreen = hidden(make("GameOverScreen", null, Vector3.zero, typeof(DeadScreenController)));

        FpsPlayerController fpsPlayerController = player.GetComponent<FpsPlayerController>();
        fpsPlayerController.playerCamera = playerCamera.GetComponent<Camera>();
        fpsPlayerController.uiCanvas = menu.gameObject;
        fpsPlayerController.inventoryCanvas = inventory.gameObject;
        fpsPlayerController.walkingSound = clip("footsteps");
        fpsPlayerController.flashlight = hidden(make("Flashlight", playerCamera, Vector3.zero));
        // From the start, a reach of 4 covers the front of every interactable on the radius-3
        // ring.
        player.GetComponent<InteractionController>().reach = 4;
        // The prompt lives under FpsUi, so while FpsUi is hidden the prompt is inactive and
        // describe prints it empty.
        player.GetComponent<InteractionController>().interactionText = make("Prompt", menu.fpsUi, Vector3.zero, typeof(Text)).GetComponent<Text>();

        GameObject prefabs = hidden(make("Prefabs", null, Vector3.zero));
        // The array holds pairs: index 2i is the item name and 2i + 1 its pretty name, so i = 1
        // gives jumperCable and Jumper Cable.
        string[] items = { "fuse", "Fuse", "jumperCable", "Jumper Cable", "sausage", "Sausage", "securityKeyRing", "Security Key Ring" };
        // Each item's object is made under the hidden Prefabs root, so none of them is active in
        // the hierarchy.
        state.availableInventoryItems = Enumerable.Range(0, items.Length / 2).Select(i => new GameStateController.InventoryItem
        {
            name = items[2 * i], prettyName = items[2 * i + 1], inventoryItemGameObject = make(items[2 * i], prefabs, Vector3.zero)
        }).ToArray();

        BreakLoader firstRoom = make("FirstRoom", null, Vector3.zero, typeof(BreakLoader)).GetComponent<BreakLoader>();
        firstRoom.lightFixture1 = make("LightFixture", firstRoom.gameObject, new Vector3(0, 3, 0));
        hidden(make("Light", firstRoom.lightFixture1, Vector3.zero));
        // SecondRoom is on the same bearing as the Door at 30 degrees but twice as far out, so the
        // door stands between the start and this room.
        GameObject secondRoom = ringObject("SecondRoom", 30, 6, typeof(LoadController));

        state.player = player;
        state.startPoint = make("StartPoint", null, Vector3.zero);
        state.respawnPoint = make("RespawnPoint", null, new Vector3(0, 0, -0.5f));
        state.startDoor = make("StartDoor", null, new Vector3(0, 0, -1.5f), typeof(Animator));
        state.startMenu = startMenu;
        state.fpsUi = menu.fpsUi;
        state.firstRoom = firstRoom.gameObject;
        state.backgroundNoise = make("BackgroundNoise", null, Vector3.zero, typeof(AudioSource));

        DoorController door = ringObject("Door", 30, 3, typeof(DoorController), typeof(Animator), typeof(AudioSource)).GetComponent<DoorController>();
        // The door faces the start, so FrontDoorPos lies one unit toward it, at radius 2, and
        // BackDoorPos one unit beyond, at radius 4.
        door.frontDoorPos = make("FrontDoorPos", door.gameObject, new Vector3(0, 0, 1));
        door.backDoorPos = make("BackDoorPos", door.gameObject, new Vector3(0, 0, -1));
        door.unlockInventoryItem = "securityKeyRing";
        door.unlockGamestate = "";
        door.doorOpenSound = clip("doorOpen");
        door.doorCloseSound = clip("doorClose");
        // The two sides sit 0.3 to either side and 0.2 toward or away from the start. With width
        // 0.3, their boxes span 0.15 to 0.45 and -0.45 to -0.15 across, so they do not overlap.
        InteractDoorFront doorFront = interactable<InteractDoorFront>(make("DoorFront", door.gameObject, new Vector3(0.3f, 0, 0.2f), typeof(InteractDoorFront)), 0.3f, "Open Door");
        doorFront.to = secondRoom;
        doorFront.from = firstRoom.gameObject;
        InteractDoorBack doorBack = interactable<InteractDoorBack>(make("DoorBack", door.gameObject, new Vector3(-0.3f, 0, -0.2f), typeof(InteractDoorBack)), 0.3f, "Open Door");
        doorBack.to = firstRoom.gameObject;
        doorBack.from = secondRoom;

        ZombieDoorController zombieDoor = ringObject("ZombieDoor", 60, 3, typeof(ZombieDoorController), typeof(Animator)).GetComponent<ZombieDoorController>();
        zombieDoor.frontDoorPos = make("ZombieFrontDoorPos", zombieDoor.gameObject, new Vector3(0, 0, 1));
        zombieDoor.backDoorPos = make("ZombieBackDoorPos", zombieDoor.gameObject, new Vector3(0, 0, -1));
        zombieDoor.unlockInventoryItem = "";
        zombieDoor.unlockGamestate = "";
        // The zombie stands on the same bearing as its door, twice as far out, so the door is
        // between it and the start.
        zombieDoor.zombie = ringObject("Zombie", 60, 6, typeof(CharacterController), typeof(Animator));
        // Local -z points away from the start, so the kill position is half a unit behind the
        // door.
        zombieDoor.zombieKillPosition = make("ZombieKillPosition", zombieDoor.gameObject, new Vector3(0, 0, -0.5f));
        zombieDoor.gameOverScreen = gameOverScreen;
        interactable<ZombieInteractDoorFront>(make("ZombieDoorFront", zombieDoor.gameObject, new Vector3(0, 0, 0.2f), typeof(ZombieInteractDoorFront)), 0.3f, "Open Door");

        string[] sockets = { "Break", "Execution", "Detainment", "TestA" };
        for (int i = 0; i < sockets.Length; i++)
        {
            FuseSocketInteractor socket = interactable<FuseSocketInteractor>(ringObject("FuseSocket" + sockets[i], 90 + 20 * i, 3, typeof(FuseSocketInteractor), typeof(AudioSource)), 0.4f, "Place Fuse");
            // The name gets its first letter lower-cased and PowerEnabled appended: Break gives
            // breakPowerEnabled and TestA gives testAPowerEnabled. The sockets stand at 90, 110,
            // 130 and 150 degrees.
            socket.gameStateSettingName = char.ToLower(sockets[i][0]) + sockets[i].Substring(1) + "PowerEnabled";
            socket.removeInteractText = "Remove Fuse";
            socket.placeFuseSound = clip("placeFuse");
            socket.removeFuseSound = clip("removeFuse");
            make("FuseMesh", socket.gameObject, Vector3.zero, typeof(MeshRenderer));
        }

        GeneratorInteractor generator = interactable<GeneratorInteractor>(ringObject("Generator", 180, 3, typeof(GeneratorInteractor), typeof(AudioSource)), 0.4f, "");
        generator.generatorLight = make("GeneratorLight", generator.gameObject, new Vector3(0, 2, 0));
        hidden(make("Light", generator.generatorLight, Vector3.zero));
        generator.jumperCable = hidden(make("JumperCable", generator.gameObject, Vector3.zero));
        // The engine object sits half a unit behind the generator, on the side away from the
        // start.
        generator.generator = make("GeneratorEngine", generator.gameObject, new Vector3(0, 0, -0.5f), typeof(AudioSource));

        ExecutionGateController executionGate = interactable<ExecutionGateController>(ringObject("ExecutionGate", 210, 3, typeof(ExecutionGateController)), 0.8f, "Open Gate");
        executionGate.closeInteractText = "Close Gate";
        executionGate.gameStateSettingName = "executionGateOpen";
        executionGate.gate = make("ExecutionGateBars", executionGate.gameObject, Vector3.zero, typeof(Animator), typeof(AudioSource));

        DogController dog = ringObject("Dog", 260, 3, typeof(DogController), typeof(AudioSource)).GetComponent<DogController>();
        make("DogModel", dog.gameObject, Vector3.zero, typeof(Animator));
        DogInteractor dogInteractor = interactable<DogInteractor>(make("DogInteractor", dog.gameObject, Vector3.zero, typeof(DogInteractor)), 0.5f, "Give Sausage");
        dogInteractor.itemName = "sausage";
        dogInteractor.sausage = hidden(make("Sausage", dogInteractor.gameObject, new Vector3(0, 0, 0.3f)));
        // This is made as a root at the dog's position, read after ringObject placed the dog, so
        // it does not follow the dog if the dog moves.
        dog.barkingPosition = make("DogBarkingPosition", null, dog.transform.position);
        dog.pacifiedPosition = ringObject("DogPacifiedPosition", 270, 4.5f);
        dog.rotateSpeed = 180;

        DetainmentGateController detainmentGate = interactable<DetainmentGateController>(ringObject("DetainmentGate", 235, 3, typeof(DetainmentGateController)), 0.8f, "Open Gate");
        detainmentGate.closeInteractText = "Close Gate";
        detainmentGate.gameStateSettingName = "detainmentGateOpen";
        detainmentGate.gate = make("DetainmentGateBars", detainmentGate.gameObject, Vector3.zero, typeof(Animator), typeof(AudioSource));
        detainmentGate.regularDog = dog.gameObject;
        // A second, hidden dog stands half a unit behind the gate, with its Animator off.
        detainmentGate.attackDog = hidden(ringObject("AttackDog", 235, 3.5f, typeof(Animator), typeof(AudioSource)));
        detainmentGate.attackDog.GetComponent<Animator>().enabled = false;
        detainmentGate.playerGameOverPosition = make("DogGameOverPosition", detainmentGate.gameObject, new Vector3(0, 0, 1));
        detainmentGate.gameOverScreen = gameOverScreen;

        KeypadController keypad = ringObject("Keypad", 330, 3, typeof(KeypadController)).GetComponent<KeypadController>();
        keypad.player = player;
        keypad.correctPin = "4711";
        keypad.flagName = "serverRoomUnlocked";
        keypad.textField = make("KeypadDisplay", keypad.gameObject, new Vector3(0, 2.5f, 0), typeof(TextMeshProUGUI));
        GameObject keys = make("KeypadKeys", keypad.gameObject, Vector3.zero);
        // Ten digits come first, then e and c, which become the Enter and Clear keys: twelve
        // buttons in all.
        string values = "1234567890ec";
        GameObject[] buttons = new GameObject[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            string keyName = values[i] == 'e' ? "Enter" : values[i] == 'c' ? "Clear" : values[i].ToString();
            // Keys are spaced 0.2 apart and centred on the keypad: i = 0 sits at -1.1 and i = 11
            // at 1.1, so the 0.15-wide boxes leave gaps between keys.
            buttons[i] = make("Key" + keyName, keys, new Vector3((i - 5.5f) * 0.2f, 0, 0), typeof(KeypadButtonController));
            KeypadButtonController button = interactable<KeypadButtonController>(buttons[i], 0.15f, "Press " + keyName);
            button.keypadButtonName = keyName;
            button.keypadButtonValue = values[i];
        }
        (keypad.button1, keypad.button2, keypad.button3, keypad.button4, keypad.button5) = (buttons[0], buttons[1], buttons[2], buttons[3], buttons[4]);
        (keypad.button6, keypad.button7, keypad.button8, keypad.button9, keypad.button0) = (buttons[5], buttons[6], buttons[7], buttons[8], buttons[9]);
        // Index 10 is Enter; the Clear button at index 11 gets no field on the keypad.
        keypad.buttonEnter = buttons[10];

        DestructController chair = make("Chair", null, new Vector3(0, 0, 2), typeof(DestructController)).GetComponent<DestructController>();
        chair.settingName = "chairBroken";
        chair.breakSound = clip("break");

        ExitLevelController exit = interactable<ExitLevelController>(ringObject("Exit", 290, 3, typeof(ExitLevelController)), 0.5f, "Leave");
        exit.door = make("ExitDoor", exit.gameObject, Vector3.zero, typeof(Animator));
        // The standing position is one unit toward the start, and the stare point one unit beyond
        // the exit.
        exit.exitLevelStandingPosition = make("ExitStandingPosition", exit.gameObject, new Vector3(0, 0, 1));
        exit.exitLevelStarePoint = make("ExitStarePoint", exit.gameObject, new Vector3(0, 0, -1));
        exit.backgroundNoise = state.backgroundNoise;
        exit.endMusic = make("EndMusic", null, Vector3.zero, typeof(AudioSource));
        exit.credits = hidden(make("Credits", null, Vector3.zero, typeof(RectTransform)));
        exit.credits.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        exit.creditsText = make("CreditsText", exit.credits, Vector3.zero, typeof(RectTransform), typeof(CreditController));
        for (int i = 1; i <= 3; i++)
        {
            make("CreditsPanel" + i, exit.creditsText, Vector3.zero, typeof(RectTransform));
        }
        CreditController creditController = exit.creditsText.GetComponent<CreditController>();
        creditController.canvas = exit.credits;
        creditController.continueButton = hidden(make("ContinueButton", exit.credits, Vector3.zero));
        creditController.scrollTime = 1;
        creditController.scrollWait = 1;
    }
}
