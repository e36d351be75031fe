/*
 * Plays a pass-through door cutscene from either side. If the door's optional item and game-state
 * requirements are met, the player is walked to the near side and turned toward the far side. Then
 * the door opens, an animation carries the player through, and the door closes. isOpen blocks a
 * second run while one is in progress, and the player's cutscene flag, Animator and
 * CharacterController are switched for the cutscene and restored at its end.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DoorController : MonoBehaviour
{
    public GameObject frontDoorPos;

    public GameObject backDoorPos;

    /// <summary>
    /// Inventory item needed to open the door; an empty string means no item is needed.
    /// </summary>
    public string unlockInventoryItem;

    /// <summary>
    /// Boolean game-state key that must be true to open the door; an empty string means no
    /// requirement.
    /// </summary>
    public string unlockGamestate;

    protected GameObject player;

    protected bool isOpen;

    public AudioClip doorCloseSound;

    public AudioClip doorOpenSound;

    private AudioSource audioSource;

    void Start()
    {
        // Takes the first object tagged Player; all the cutscene methods act on this one.
        player = GameObject.FindGameObjectsWithTag("Player")[0];
        audioSource = GetComponent<AudioSource>();
    }

    public IEnumerator openDoorFromFront()
    {
        bool hasRequiredItem = ((unlockInventoryItem.Length == 0) || getGSC().hasInventoryItem(unlockInventoryItem));
        bool hasRequiredState = ((unlockGamestate.Length == 0) || getGSC().getBoolState(unlockGamestate));
        if (!isOpen && hasRequiredItem && hasRequiredState)
        {
            player.GetComponent<FpsPlayerController>().isInCutscene = true;
            yield return StartCoroutine(movePlayerToPos(frontDoorPos.transform.position, backDoorPos.transform.position));
            player.GetComponent<Animator>().enabled = true;
            // Disabling the CharacterController and enabling the Animator hands the player's
            // movement to the PlayerMoveForward animation.
            player.GetComponent<CharacterController>().enabled = false;
            audioSource.PlayOneShot(doorOpenSound, 1f);
            GetComponent<Animator>().Play("OpenDoor", 0, 0f);
            this.isOpen = true;
            yield return new WaitForSeconds(0.5f);
            player.GetComponent<Animator>().Play("PlayerMoveForward", 0, 0f);
            yield return new WaitForSeconds(0.5f);
            GetComponent<Animator>().Play("CloseDoor", 0, 0f);
            // The door is open for 0.5 s before the player moves and closes 0.5 s later, with the
            // close sound 1 s after that, about 2 s in all.
            yield return new WaitForSeconds(1f);
            audioSource.PlayOneShot(doorCloseSound, 1f);
            this.isOpen = false;
            player.GetComponent<CharacterController>().enabled = true;
            player.GetComponent<Animator>().enabled = false;
            player.GetComponent<FpsPlayerController>().isInCutscene = false;
        }
    }

    public IEnumerator openDoorFromBack()
    {
        bool hasRequiredItem = ((unlockInventoryItem.Length == 0) || getGSC().hasInventoryItem(unlockInventoryItem));
        bool hasRequiredState = ((unlockGamestate.Length == 0) || getGSC().getBoolState(unlockGamestate));
        if (!isOpen && hasRequiredItem && hasRequiredState)
        {
            player.GetComponent<FpsPlayerController>().isInCutscene = true;
            yield return StartCoroutine(movePlayerToPos(backDoorPos.transform.position, frontDoorPos.transform.position));
            player.GetComponent<Animator>().enabled = true;
            player.GetComponent<CharacterController>().enabled = false;
            // Same cutscene as from the front, with the endpoints swapped and both sounds at 0.7
            // volume.
            audioSource.PlayOneShot(doorOpenSound, 0.7f);
            GetComponent<Animator>().Play("OpenDoor", 0, 0f);
            this.isOpen = true;
            yield return new WaitForSeconds(0.5f);
            player.GetComponent<Animator>().Play("PlayerMoveForward", 0, 0f);
            yield return new WaitForSeconds(0.5f);
            GetComponent<Animator>().Play("CloseDoor", 0, 0f);
            yield return new WaitForSeconds(1f);
            audioSource.PlayOneShot(doorCloseSound, 0.7f);
            this.isOpen = false;
            player.GetComponent<CharacterController>().enabled = true;
            player.GetComponent<Animator>().enabled = false;
            player.GetComponent<FpsPlayerController>().isInCutscene = false;
        }
    }

    public void closeDoor()
    {
    }

    public IEnumerator movePlayerToPos(Vector3 target, Vector3 lookAt)
    {
        Quaternion targetRotation = Quaternion.LookRotation(lookAt - player.transform.position);
        // Loops until the player is within 0.01 units of the target and the rotation's y component
        // matches within 0.01. The player moves at 5 units per second and turns at 50 degrees per
        // second.
        while ((Vector3.Distance(player.transform.localPosition, target) > 0.01f) || (Mathf.Abs(targetRotation.y - player.transform.rotation.y) > 0.01f) )
        {
            if (Vector3.Distance(player.transform.localPosition, target) > 0.01f)
            {
                float step = 5f * Time.deltaTime;
                player.transform.position = Vector3.MoveTowards(player.transform.position, target, step);
            }
            if (Mathf.Abs(targetRotation.y - player.transform.rotation.y) > 0.01f)
            {
                // do the rotation
                targetRotation = Quaternion.LookRotation(lookAt - player.transform.position);
                // Only the yaw is kept, so the player never pitches or rolls; normalised so that its
                // y can match the player's.
                targetRotation.x = 0;
                targetRotation.z = 0;
                targetRotation.Normalize();
                float speed = 50f;
                player.transform.rotation = Quaternion.RotateTowards(player.transform.rotation, targetRotation, speed * Time.deltaTime);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Turns off the player's capsule collider and sets the cutscene flag; enablePlayerControls
    /// reverses both.
    /// </summary>
    public void disablePlayerControls()
    {
        player.GetComponent<CapsuleCollider>().enabled = false;
        player.GetComponent<FpsPlayerController>().isInCutscene = true;
    }

    public void enablePlayerControls()
    {
        player.GetComponent<CapsuleCollider>().enabled = true;
        player.GetComponent<FpsPlayerController>().isInCutscene = false;
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
