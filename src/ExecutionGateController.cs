/*
 * Opens and closes a gate whose state is saved in the game state under gameStateSettingName, but
 * only while both powerEnabled and executionPowerEnabled are set. Each use, even one without
 * power, blocks the next for gateCoolDown seconds. The prompt text is empty during that time or
 * without power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExecutionGateController : Interactable
{
    public string gameStateSettingName = "";
    public string closeInteractText = "";

    public bool gateIsOpen;
    public bool canOpenGate = true;

    public float gateCoolDown = 2;

    public GameObject gate;

    // Start is called before the first frame update
    void Start()
    {
        // Takes the saved state so the gate starts out matching the game state.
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
        bool executionPowerEnabled = getGSC().getBoolState("executionPowerEnabled");
        // door open
        if (!gateIsOpen && powerEnabled && executionPowerEnabled)
        {
            gateIsOpen = !gateIsOpen;
            canOpenGate = false;
            getGSC().setBoolState(gameStateSettingName, gateIsOpen);
            gate.GetComponent<AudioSource>().Play();
            gate.GetComponent<Animator>().Play("GateOpen", 0, 0f);
        }
        // door close
        else if (gateIsOpen && powerEnabled && executionPowerEnabled)
        {
            gateIsOpen = !gateIsOpen;
            canOpenGate = false;
            getGSC().setBoolState(gameStateSettingName, gateIsOpen);
            gate.GetComponent<AudioSource>().Play();
            gate.GetComponent<Animator>().Play("GateClose", 0, 0f);
        }
        // Reached whether or not the gate moved, so canOpenGate returns to true after the cooldown
        // in every case.
        Invoke(nameof(setCanOpenGate), gateCoolDown);
        yield break;
    }

    public override string GetInteractionText()
    {
        bool hasPower = getGSC().getBoolState("powerEnabled") && getGSC().getBoolState("executionPowerEnabled");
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

    private void setCanOpenGate()
    {
        canOpenGate = true;
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
