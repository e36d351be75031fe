/*
 * Holds the run's lasting data: named boolean flags, the names of carried inventory items and
 * mouse sensitivity. It survives scene loads through DontDestroyOnLoad. When the Facility scene
 * reloads, a new instance's Awake copies inventory, flags and sensitivity from the previous
 * Instance, respawns the player and destroys the old object. If hardRestart was set, it starts
 * from defaults and shows the cursor for the start menu instead. initialSpawn plays the opening
 * door cutscene, and resetState and reloadFacility drive restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateController : MonoBehaviour
{
    /// <summary>
    /// Maps an item's lookup name to its display name and the model shown in the inventory view.
    /// </summary>
    [System.Serializable]
    public struct InventoryItem
    {
        public string name;
        public string prettyName;
        public GameObject inventoryItemGameObject;
    }

    public InventoryItem[] availableInventoryItems;

    /// <summary>
    /// Flags are only created by setStateDefaults or setBoolState; reads of any other name throw.
    /// </summary>
    private Dictionary<string, bool> state = new Dictionary<string, bool>();
    /// <summary>
    /// A name can appear more than once, one entry per carried copy.
    /// </summary>
    public List<string> currentInventory = new List<string>();
    public float mouseSensitivity = 2f;

    public GameObject player;
    public GameObject respawnPoint;
    public GameObject startPoint;
    public GameObject startDoor;
    public GameObject startMenu;
    public GameObject fpsUi;
    public GameObject firstRoom;
    public GameObject backgroundNoise;

    public GameObject mainMusicMusic;
    public GameObject music;

    /// <summary>
    /// Points at the controller from the previous scene load while a new one runs Awake, and at the
    /// current one afterwards.
    /// </summary>
    public static GameStateController Instance;
    /// <summary>
    /// Read by the next instance's Awake after a reload; a new instance always starts with it
    /// false.
    /// </summary>
    public bool hardRestart = false;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        player = GameObject.FindGameObjectsWithTag("Player")[0];
        // A carried-over controller hands on its data unless it asked for a hard restart. Each
        // item is revalidated against this instance's item list, and flags are added to a
        // dictionary that is still empty here.
        if (Instance != null && !Instance.hardRestart)
        {
            foreach (string inventoryItemName in Instance.currentInventory)
            {
                addInventoryItem(inventoryItemName);
            }

            foreach (KeyValuePair<string, bool> kvp in Instance.state)
            {
                state.Add(kvp.Key, kvp.Value);
            }

            mouseSensitivity = Instance.mouseSensitivity;

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            respawn();
            startMenu.SetActive(false);
            fpsUi.SetActive(true);
            // The old object is destroyed only after everything has been copied out of it.
            Destroy(Instance.gameObject);
            Instance = this;
        }
        else
        {
            // First start or hard restart: any old controller is discarded, flags start from
            // defaults and the cursor is freed for the start menu.
            if (Instance != null)
            {
                Destroy(Instance.gameObject);
            }
            Instance = this;
            setStateDefaults();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a key already present, so this must run on an empty dictionary,
    /// which is why resetState replaces it first.
    /// </summary>
    private void setStateDefaults()
    {
        // Initial state
        state.Add("fuse1PickedUp", false);
        state.Add("fuse2PickedUp", false);
        state.Add("jumperCablePickedUp", false);
        state.Add("securityKeyRingPickedUp", false);
        state.Add("dollarPickedUp", false);
    
        state.Add("powerEnabled", false);
    
        state.Add("executionPowerEnabled", false);
        state.Add("officePowerEnabled", false);
        state.Add("detainmentPowerEnabled", false);
        state.Add("breakPowerEnabled", false);
        state.Add("securityPowerEnabled", false);
        state.Add("testAPowerEnabled", false);
        state.Add("testBPowerEnabled", false);
        state.Add("terminalPowerEnabled", false);
        state.Add("serverPowerEnabled", false);
        state.Add("hallPowerEnabled", false);
    
        state.Add("executionGateOpen", false);
    
        state.Add("executionChairPowerEnabled", false);
        state.Add("executionChairFuseEnabled", false);
    
        state.Add("detainmentGateOpen", false);
    
        state.Add("dogPacified", false);

        state.Add("chairBroken", false);

        state.Add("picturePickedUp", false);

        state.Add("serverRoomUnlocked", false);

        // Unlike every other flag, the three logic units start enabled.
        state.Add("logicUnitEnabled1", true);
        state.Add("logicUnitEnabled2", true);
        state.Add("logicUnitEnabled3", true);
    }

    public bool getBoolState(string name)
    {
        if (state.TryGetValue(name, out bool value))
        {
            return value;
        }
        else
        {
            // Missing flags throw instead of reading as false, so a misspelled name fails at once.
            throw new System.NullReferenceException("Boolean value not found.");
        }
    }

    public void setBoolState(string name, bool value)
    {
        // The indexer adds the key if it is missing, so this never throws and performs no name
        // check.
        state[name] = value;
    }

    /// <summary>
    /// Linear scan by lookup name over the defined items.
    /// </summary>
    public bool inventoryItemExists(string name)
    {
        foreach (InventoryItem inventoryItem in availableInventoryItems)
        {
            if (inventoryItem.name == name)
            {
                return true;
            }
        }
        return false;
    }

    public InventoryItem getInventoryItem(string name)
    {
        foreach (InventoryItem inventoryItem in availableInventoryItems)
        {
            if (inventoryItem.name == name)
            {
                return inventoryItem;
            }
        }

        throw new System.NullReferenceException("Inventory name not found.");
    }

    public void addInventoryItem(string name)
    {
        if (inventoryItemExists(name))
        {
            // Duplicates are allowed, so picking up two fuses stores "fuse" twice.
            currentInventory.Add(name);
        }
        else
        {
            throw new System.NullReferenceException("Invetory item is undefined.");
        }
    }

    public bool removeInventoryItem(string name)
    {
        if (inventoryItemExists(name))
        {
            // Removes one occurrence and returns false if none was carried; undefined names throw
            // instead.
            return currentInventory.Remove(name);
        }
        else
        {
            throw new System.NullReferenceException("Invetory item is undefined.");
        }
    }

    public bool hasInventoryItem(string name)
    {
        if (inventoryItemExists(name))
        {
            // An undefined name throws even though the answer would be no, so callers must use
            // defined names.
            return currentInventory.Contains(name);
        }
        else
        {
            throw new System.NullReferenceException("Invetory item is undefined.");
        }
    }

    public void reloadFacility()
    {
        SceneManager.LoadScene("Facility");
    }

    public void callInitialSpawn()
    {
        StartCoroutine(initialSpawn());
    }

    /// <summary>
    /// Loads the first room and places the player at the start point. It then runs the door
    /// cutscene for two seconds in total (1 + 0.5 + 0.5) before returning control and showing the
    /// HUD.
    /// </summary>
    public IEnumerator initialSpawn()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        firstRoom.GetComponent<LoadController>().load();
        backgroundNoise.GetComponent<AudioSource>().Play();
        player.transform.position = startPoint.transform.position;
        player.transform.rotation = startPoint.transform.rotation;

        player.GetComponent<FpsPlayerController>().isInCutscene = true;
        player.GetComponent<Animator>().enabled = true;
        player.GetComponent<CharacterController>().enabled = false;
        // Resets the first child's rotation.
        player.transform.GetChild(0).transform.rotation = Quaternion.identity;
        startMenu.SetActive(false);
        startDoor.GetComponent<Animator>().Play("OpenDoor", 0, 0f);
        yield return new WaitForSeconds(1f);
        player.GetComponent<Animator>().Play("PlayerMoveForward", 0, 0f);
        yield return new WaitForSeconds(0.5f);
        startDoor.GetComponent<Animator>().Play("CloseDoor", 0, 0f);
        yield return new WaitForSeconds(0.5f);

        player.GetComponent<CharacterController>().enabled = true;
        player.GetComponent<Animator>().enabled = false;
        player.GetComponent<FpsPlayerController>().isInCutscene = false;

        fpsUi.SetActive(true);
    }

    /// <summary>
    /// hardRestart is set on this object so the next scene's Awake discards it instead of copying
    /// its data.
    /// </summary>
    public void resetState()
    {
        hardRestart = true;
        currentInventory = new List<string>();
        state = new Dictionary<string, bool>();
        setStateDefaults();
        reloadFacility();
    }

    /// <summary>
    /// Only the room and the player's placement change; flags and inventory are kept.
    /// </summary>
    public void respawn()
    {
        firstRoom.GetComponent<LoadController>().load();
        player.transform.position = respawnPoint.transform.position;
        player.transform.rotation = respawnPoint.transform.rotation;
    }

    public void quitGame()
    {
        Application.Quit();
    }
}
