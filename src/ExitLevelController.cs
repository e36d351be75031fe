/*
 * Ends the game when the player uses it, provided no unlock item is set or the player carries that
 * item. Interact checks canOpenDoor and then runs endFacility. endFacility locks the cursor and
 * takes control away from the player. It walks and turns them to a standing point facing a stare
 * point through movePlayerToPos, plays the door and step animations on timed waits, swaps the
 * background noise for end music, and then waits for the credits to roll. The game state
 * controller is looked up by object name on every query.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExitLevelController : Interactable
{
    public GameObject exitLevelStarePoint;
    public GameObject exitLevelStandingPosition;
    public GameObject door;
    public GameObject credits;
    public GameObject creditsText;
    public GameObject backgroundNoise;

    public GameObject endMusic;

    public string unlockInventoryItem = "";

    private GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        // Takes the first object tagged Player; with none in the scene the index throws, so a
        // tagged player must exist when this starts.
        player = GameObject.FindGameObjectsWithTag("Player")[0];
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public IEnumerator endFacility()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // The player enters the same cutscene state other scripts use: input is ignored through
        // isInCutscene, the Animator drives the body, and the CharacterController is off, so only
        // direct transform moves and animation place it.
        player.GetComponent<FpsPlayerController>().isInCutscene = true;
        player.GetComponent<Animator>().enabled = true;
        player.GetComponent<CharacterController>().enabled = false;

        yield return movePlayerToPos(exitLevelStandingPosition.transform.position, exitLevelStarePoint.transform.position);

        // Timed waits pace the exit. The door opens, the player steps forward one second later,
        // the door closes half a second after that, and the credits appear half a second later,
        // two seconds in all.
        door.GetComponent<Animator>().Play("OpenDoor", 0, 0f);
        yield return new WaitForSeconds(1f);
        player.GetComponent<Animator>().Play("PlayerMoveForward", 0, 0f);
        yield return new WaitForSeconds(0.5f);
        door.GetComponent<Animator>().Play("CloseDoor", 0, 0f);
        yield return new WaitForSeconds(0.5f);

        credits.SetActive(true);
        backgroundNoise.GetComponent<AudioSource>().Stop();
        endMusic.GetComponent<AudioSource>().Play();

        // The coroutine, and so Interact, only ends when rollCredits does.
        yield return creditsText.GetComponent<CreditController>().rollCredits();
    }

    public override IEnumerator Interact()
    {
        if (canOpenDoor())
        {
            yield return endFacility();
        }

        yield return null;
    }

    public override string GetInteractionText()
    {
        if (canOpenDoor())
        {
            return interactText;
        }
        return "";
    }

    private bool canOpenDoor()
    {
        // An empty unlockInventoryItem needs no key; otherwise the name must be a defined
        // inventory item, since hasInventoryItem throws for unknown names.
        return unlockInventoryItem.Length == 0 || getGSC().hasInventoryItem(unlockInventoryItem);
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }

    public IEnumerator movePlayerToPos(Vector3 target, Vector3 lookAt)
    {
        Quaternion targetRotation = Quaternion.LookRotation(lookAt - player.transform.position);

        // Loops once per frame until the player is within 0.01 units of the target and the y
        // component of the rotation is within 0.01 of the target's.
        while (Vector3.Distance(player.transform.localPosition, target) > 0.01f || Mathf.Abs(targetRotation.y - player.transform.rotation.y) > 0.01f)
        {
            if (Vector3.Distance(player.transform.localPosition, target) > 0.01f)
            {
                // Moves at 5 units per second; at 60 frames per second that is about 0.083 units
                // per frame.
                float step = 5f * Time.deltaTime;
                player.transform.position = Vector3.MoveTowards(player.transform.position, target, step);
            }

            if (Mathf.Abs(targetRotation.y - player.transform.rotation.y) > 0.01f)
            {
                // The target is recomputed each frame because the player keeps moving; x and z are
                // zeroed so the player only turns around the vertical axis, as a rough yaw-only
                // rotation, normalised so that its y can match the player's.
                targetRotation = Quaternion.LookRotation(lookAt - player.transform.position);
                targetRotation.x = 0f;
                targetRotation.z = 0f;
                targetRotation.Normalize();
                player.transform.rotation = Quaternion.RotateTowards(player.transform.rotation, targetRotation, 50f * Time.deltaTime);
            }

            yield return null;
        }
    }
}
