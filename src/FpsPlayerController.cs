/*
 * Reads keyboard and mouse each frame to walk, run, fall and look through a CharacterController,
 * and routes keys to the flashlight, the inventory view and the in-game menu. isInCutscene is the
 * shared gate. While it is set, movement, looking, footsteps, the flashlight and opening the
 * inventory or menu are suppressed. Other scripts write it directly, and showInventory sets it so
 * the inventory freezes the player. Mouse sensitivity is reread from the game state controller on
 * every frame the player can move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class FpsPlayerController : MonoBehaviour
{
    public Camera playerCamera;

    public float walkingSpeed = 7.5f;
    public float runningSpeed = 11.5f;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;
    public float lookSpeed = 2.0f;
    public float lookXLimit = 45.0f;

    /// <summary>
    /// Velocity in units per second; its y part persists between frames so falling speed can build
    /// up.
    /// </summary>
    Vector3 moveDirection = Vector3.zero;
    [HideInInspector]
    public bool canMove = true;

    public bool isInCutscene = false;
    public bool inventoryOpen = false;

    public GameObject uiCanvas;
    public GameObject inventoryCanvas;

    public AudioClip walkingSound;
    private AudioSource audioSource;
    CharacterController characterController;

    /// <summary>
    /// Accumulated camera pitch in degrees, kept separately so it can be clamped.
    /// </summary>
    float rotationX = 0;

    public GameObject flashlight;

    void Start()
    {
        characterController = GetComponent<CharacterController>();
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Vector3 right = transform.TransformDirection(Vector3.right);
        bool isRunning = Input.GetKey(KeyCode.LeftShift);
        // Forward speed is speed times the vertical axis, so running with the axis at 1 gives 11.5
        // units per second at the defaults; if canMove is off both speeds are 0.
        float curSpeedX = canMove ? (isRunning ? runningSpeed : walkingSpeed) * Input.GetAxis("Vertical") : 0;
        float curSpeedY = canMove ? (isRunning ? runningSpeed : walkingSpeed) * Input.GetAxis("Horizontal") : 0;
        // The horizontal part is rebuilt from input each frame, but the vertical part is carried
        // over so gravity keeps accumulating.
        float movementDirectionY = moveDirection.y;
        moveDirection = (forward * curSpeedX) + (right * curSpeedY);
        moveDirection.y = movementDirectionY;

        // Footsteps only start outside a cutscene, once the body is grounded and moving faster than
        // 1 unit per second; the pitch is varied by 0.85 to 1.15 so that repeated steps sound
        // different.
        if (characterController.isGrounded && characterController.velocity.magnitude > 1f && !GetComponent<AudioSource>().isPlaying && !isInCutscene)
        {
            audioSource.pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            audioSource.Play();
        }
        else if (!characterController.isGrounded || (characterController.velocity.magnitude <= 1f || isInCutscene))
        {
            audioSource.Stop();
        }

        if (!characterController.isGrounded)
        {
            // Gravity applies only while airborne; at 20 and 60 frames per second the downward
            // speed grows by about 0.33 each frame.
            moveDirection.y -= gravity * Time.deltaTime;
        }

        if (Input.GetKeyUp(KeyCode.F) && !inventoryOpen && !isInCutscene)
        {
            flashlight.SetActive(!flashlight.activeSelf);
        }

        if (Input.GetKeyUp(KeyCode.I) && !inventoryOpen && !isInCutscene)
        {
            showInventory();
        }
        else if (Input.GetKeyUp(KeyCode.I) && inventoryOpen)
        {
            hideInventory();
        }

        // D and A turn the inventory carousel only while it is open.
        if (inventoryOpen && Input.GetKeyUp(KeyCode.D))
        {
            inventoryCanvas.GetComponent<InventoryUiController>().rotateRight();
        }

        if (inventoryOpen && Input.GetKeyUp(KeyCode.A))
        {
            inventoryCanvas.GetComponent<InventoryUiController>().rotateLeft();
        }

        // Escape toggles the menu only outside a cutscene; opening the menu sets isInCutscene, so
        // this branch does not run while it is open.
        if (!isInCutscene && Input.GetKeyUp(KeyCode.Escape))
        {
            if (uiCanvas.GetComponent<InGameMenuController>().inGameMenu.activeSelf)
            {
                uiCanvas.GetComponent<InGameMenuController>().closeMenu();
            }
            else
            {
                uiCanvas.GetComponent<InGameMenuController>().openMenu();
            }
        }

        if (canMove && !isInCutscene)
        {
            // Scaling by deltaTime makes the speeds per second regardless of frame rate.
            characterController.Move(moveDirection * Time.deltaTime);

            lookSpeed = getGSC().mouseSensitivity;

            rotationX += -Input.GetAxis("Mouse Y") * lookSpeed;
            // Pitch is clamped to plus or minus lookXLimit, 45 degrees by default, and tilts only
            // the camera, while yaw turns the whole body.
            rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);
            playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);
            transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed, 0);
        }
    }

    /// <summary>
    /// Moves at twice running speed, 23 units per second at the defaults, turning up to 50 degrees
    /// per second toward lookAt, until within 0.1 units of the target.
    /// </summary>
    public IEnumerator movePlayerToPos(Vector3 target, Vector3 lookAt)
    {
        while (Vector3.Distance(transform.localPosition, target) > 0.1f)
        {
            float step = runningSpeed * 2 * Time.deltaTime;
            Quaternion targetRotation = Quaternion.LookRotation(lookAt - transform.position);
            targetRotation.x = 0f;
            targetRotation.z = 0f;
            transform.position = Vector3.MoveTowards(transform.position, target, step);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, 50 * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Setting isInCutscene here stops movement and looking while the inventory is shown;
    /// hideInventory undoes each step.
    /// </summary>
    public void showInventory()
    {
        inventoryOpen = true;
        isInCutscene = true;
        inventoryCanvas.GetComponent<InventoryUiController>().openInventory();
        uiCanvas.SetActive(false);
    }

    public void hideInventory()
    {
        inventoryCanvas.GetComponent<InventoryUiController>().closeInventory();
        inventoryOpen = false;
        isInCutscene = false;
        uiCanvas.SetActive(true);
    }

    /// <summary>
    /// Only the flag and cursor change here; the Animator and CharacterController are left as they
    /// are.
    /// </summary>
    public void enableCutscene()
    {
        isInCutscene = true;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void disableCutscene()
    {
        isInCutscene = false;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
