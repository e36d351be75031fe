using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the player: each frame outside a cutscene, shows the prompt of the Interactable that the
/// camera looks at within reach, and starts its interaction when E is released.
/// </summary>
public class InteractionController : MonoBehaviour
{
    public float reach = 3f;
    public Text interactionText;

    private FpsPlayerController fpsPlayerController;

    void Start()
    {
        fpsPlayerController = GetComponent<FpsPlayerController>();
    }

    void Update()
    {
        interactionText.text = "";
        if (fpsPlayerController.isInCutscene)
        {
            return;
        }

        Transform cameraTransform = fpsPlayerController.playerCamera.transform;
        RaycastHit hit;
        if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, reach))
        {
            Interactable interactable = hit.collider.GetComponent<Interactable>();
            if (interactable != null)
            {
                interactionText.text = interactable.GetInteractionText();
                if (Input.GetKeyUp(KeyCode.E))
                {
                    interactable.OnInteraction();
                }
            }
        }
    }
}
