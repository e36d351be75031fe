/*
 * Pauses and resumes player control around the in-game menu. openMenu frees the cursor and puts
 * the player into the same cutscene state other scripts use, with the Animator on and the
 * CharacterController off, while swapping the HUD for the menu. closeMenu reverses each step. The
 * player is found by tag in Start, so both calls need Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InGameMenuController : MonoBehaviour
{
    public GameObject inGameMenu;
    public GameObject fpsUi;

    GameObject player;

    void Start()
    {
        player = GameObject.FindGameObjectsWithTag("Player")[0];
    }

    public void openMenu()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        player.GetComponent<FpsPlayerController>().isInCutscene = true;
        player.GetComponent<Animator>().enabled = true;
        player.GetComponent<CharacterController>().enabled = false;
        inGameMenu.SetActive(true);
        fpsUi.SetActive(false);
    }
    public void closeMenu()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        player.GetComponent<FpsPlayerController>().isInCutscene = false;
        player.GetComponent<Animator>().enabled = false;
        player.GetComponent<CharacterController>().enabled = true;
        inGameMenu.SetActive(false);
        fpsUi.SetActive(true);
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
