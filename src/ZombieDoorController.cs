/*
 * Door variant for the zombie room. When the door's requirements are met, testAPowerEnabled picks
 * between two cutscenes: one where the zombie, moved into position, strikes and the game-over
 * screen appears, and a silent version of the normal pass-through. openDoorFromFront hides the
 * base method with new, so it runs only when called through a ZombieDoorController reference; a
 * DoorController reference gets the base cutscene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

public class ZombieDoorController : DoorController
{
    public GameObject zombie;
    public GameObject zombieKillPosition;
    public GameObject gameOverScreen;

    public new IEnumerator openDoorFromFront()
    {
        bool hasRequiredItem = ((unlockInventoryItem.Length == 0) || getGSC().hasInventoryItem(unlockInventoryItem));
        bool hasRequiredState = ((unlockGamestate.Length == 0) || getGSC().getBoolState(unlockGamestate));
        bool testAPowerEnabled = getGSC().getBoolState("testAPowerEnabled");
        // The power check comes first; the second branch repeats the same conditions without it.
        if (!isOpen && hasRequiredItem && hasRequiredState && testAPowerEnabled)
        {
            yield return doDoorOpeningZombieDeath();
        }
        else if (!isOpen && hasRequiredItem && hasRequiredState)
        {
            yield return doDoorOpening();
        }

    }

    /// <summary>
    /// Same timing as the base door cutscene, about 2 s after the walk, but with no door sounds.
    /// </summary>
    private IEnumerator doDoorOpening()
    {
        yield return StartCoroutine(movePlayerToPos(frontDoorPos.transform.position, backDoorPos.transform.position));
        player.GetComponent<FpsPlayerController>().isInCutscene = true;
        player.GetComponent<Animator>().enabled = true;
        player.GetComponent<CharacterController>().enabled = false;
        GetComponent<Animator>().Play("OpenDoor", 0, 0f);
        this.isOpen = true;
        yield return new WaitForSeconds(0.5f);
        player.GetComponent<Animator>().Play("PlayerMoveForward", 0, 0f);
        yield return new WaitForSeconds(0.5f);
        GetComponent<Animator>().Play("CloseDoor", 0, 0f);
        yield return new WaitForSeconds(1f);
        this.isOpen = false;
        player.GetComponent<CharacterController>().enabled = true;
        player.GetComponent<Animator>().enabled = false;
        player.GetComponent<FpsPlayerController>().isInCutscene = false;
    }

    private IEnumerator doDoorOpeningZombieDeath()
    {
        // The CharacterController is turned off before the zombie is moved, since an enabled one
        // can override a direct position change.
        zombie.GetComponent<CharacterController>().enabled = false;
        zombie.transform.position = zombieKillPosition.transform.position;
        zombie.transform.rotation = zombieKillPosition.transform.rotation;
        yield return StartCoroutine(movePlayerToPos(frontDoorPos.transform.position, backDoorPos.transform.position));
        player.GetComponent<FpsPlayerController>().isInCutscene = true;
        player.GetComponent<Animator>().enabled = true;
        player.GetComponent<CharacterController>().enabled = false;
        GetComponent<Animator>().Play("OpenDoor", 0, 0f);
        this.isOpen = true;
        yield return new WaitForSeconds(0.5f);
        player.GetComponent<Animator>().Play("PlayerMoveForward", 0, 0f);
        yield return new WaitForSeconds(0.5f);
        zombie.GetComponent<Animator>().SetTrigger("hit");
        // The game-over screen appears 1.3 s after the door starts opening: 0.5 s, then 0.5 s,
        // then 0.3 s after the hit trigger.
        yield return new WaitForSeconds(0.3f);
        gameOverScreen.SetActive(true);
        this.isOpen = false;
        player.GetComponent<CharacterController>().enabled = true;
        player.GetComponent<Animator>().enabled = false;
        player.GetComponent<FpsPlayerController>().isInCutscene = false;
    }
}
