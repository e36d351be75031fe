/*
 * Drives a powered gate whose open state is saved in the game state under gameStateSettingName.
 * Interact opens or closes it only when both powerEnabled and detainmentPowerEnabled are set.
 * Trying to open it while the dog is not pacified runs a game-over cutscene instead. Each attempt,
 * even one that does nothing, blocks further use for gateCoolDown seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DetainmentGateController : Interactable
{
    public string gameStateSettingName = "";
    public string closeInteractText = "";

    public bool gateIsOpen;
    public bool canOpenGate = true;

    public float gateCoolDown = 2;

    public GameObject gate;

    public GameObject regularDog;
    public GameObject attackDog;
    public GameObject playerGameOverPosition;
    public GameObject gameOverScreen;

    // Start is called before the first frame update
    void Start()
    {
        // Restores the saved open state, so the gate matches the game state when the scene starts.
        gateIsOpen = getGSC().getBoolState(gameStateSettingName);
    }

    public override IEnumerator Interact()
    {
        if (!canOpenGate)
        {
            yield break;
        }
        canOpenGate = false;

        bool powerEnabled = getGSC().getBoolState("powerEnabled");
        bool detainmentPowerEnabled = getGSC().getBoolState("detainmentPowerEnabled");
        bool dogPacified = getGSC().getBoolState("dogPacified");
        // This check must come before the open branch, which has the same conditions minus the
        // dog. In this case the gate stays marked closed and nothing is saved.
        if (!gateIsOpen && powerEnabled && detainmentPowerEnabled && !dogPacified)
        {
            StartCoroutine(doDogGameOver());
        }
        // door open
        else if (!gateIsOpen && powerEnabled && detainmentPowerEnabled)
        {
            gateIsOpen = !gateIsOpen;
            gate.GetComponent<AudioSource>().Play();
            getGSC().setBoolState(gameStateSettingName, gateIsOpen);
            gate.GetComponent<Animator>().Play("GateOpen", 0, 0f);
        }
        // door close
        else if (gateIsOpen && powerEnabled && detainmentPowerEnabled)
        {
            gateIsOpen = !gateIsOpen;
            getGSC().setBoolState(gameStateSettingName, gateIsOpen);
            gate.GetComponent<AudioSource>().Play();
            gate.GetComponent<Animator>().Play("GateClose", 0, 0f);
        }
        // Runs on every path past the first guard, so an attempt without power or with the dog
        // unpacified still costs a cooldown.
        Invoke(nameof(setCanOpenGate), gateCoolDown);
        yield break;
    }

    /// <summary>
    /// Walks the player into place, swaps the idle dog for the attack dog, opens the gate and plays
    /// the lunge. The game-over screen appears about 1.2 s after the swap (0.8 s plus 0.4 s).
    /// </summary>
    public IEnumerator doDogGameOver()
    {
        GameObject player = GameObject.FindGameObjectsWithTag("Player")[0];
        player.GetComponent<FpsPlayerController>().isInCutscene = true;
        player.GetComponent<Animator>().enabled = true;
        player.GetComponent<CharacterController>().enabled = false;
        StartCoroutine(player.GetComponent<FpsPlayerController>().movePlayerToPos(playerGameOverPosition.transform.position, transform.position));

        // wait until we are close enough to do animation
        yield return new WaitUntil(() => Vector3.Distance(player.transform.localPosition, playerGameOverPosition.transform.position) <= 0.1f);
        // swap out the doggos
        regularDog.SetActive(false);
        attackDog.SetActive(true);
        // open the gate immediatly after the dog swap so the dog attacks fast
        gate.GetComponent<Animator>().Play("GateOpen", 0, 0f);
        // do the lunge
        attackDog.GetComponent<Animator>().enabled = true;
        player.GetComponent<Animator>().Play("TurnAroundLookDown", 0, 0f);

        // wait til dog as at complete Lunge location
        yield return new WaitForSeconds(0.8f);
        attackDog.GetComponent<AudioSource>().Play();
        attackDog.GetComponent<Animator>().Play("Lunge", 0, 0f);

        // wait til dog has finished animation 
        yield return new WaitForSeconds(0.4f);

        // die
        attackDog.GetComponent<Animator>().enabled = false;
        // Hands the player back to the CharacterController and frees the cursor so the game-over
        // screen can be used.
        player.GetComponent<CharacterController>().enabled = true;
        player.GetComponent<Animator>().enabled = false;
        gameOverScreen.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public override string GetInteractionText()
    {
        // Returns nothing during cooldown or without both power flags, so the prompt is hidden
        // exactly when Interact would do nothing.
        bool hasPower = getGSC().getBoolState("powerEnabled") && getGSC().getBoolState("detainmentPowerEnabled");
        if (gateIsOpen && hasPower && canOpenGate)
        {
            return closeInteractText;
        }
        else if (!gateIsOpen && hasPower && canOpenGate)
        {
            return interactText;
        }
        else
        {
            return "";
        }
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }

    private void setCanOpenGate()
    {
        canOpenGate = true;
    }
}
