/*
 * Runs a credits roll on a UI hierarchy. The first descendant page is shown in place, every later
 * one is parked one canvas height below, and then pages scroll upward in pairs, the shown page
 * leaving as the next arrives, with a pause after each. The continue button is hidden during the
 * roll and shown at the end, when the cursor is also freed. callRollCredits starts the roll and
 * keeps its handle so that stopRollCreditsCoroutine can halt it.
 */
using System.Collections;
using UnityEngine;

public class CreditController : MonoBehaviour
{
    public float scrollTime = 5;

    public float scrollWait = 5;

    public GameObject canvas;
    public GameObject continueButton;
    /// <summary>
    /// Handle of the latest roll. It stays null until the first call to callRollCredits, and each
    /// call replaces it, so stopping reaches only the most recent run.
    /// </summary>
    IEnumerator creditsCoroutine;

    void Start()
    {

    }

    void Update()
    {

    }

    public void callRollCredits()
    {
        creditsCoroutine = rollCredits();
        StartCoroutine(creditsCoroutine);
    }

    public void stopRollCreditsCoroutine()
    {
        if (creditsCoroutine != null)
        {
            StopCoroutine(creditsCoroutine);
        }
    }

    public IEnumerator rollCredits()
    {
        if (continueButton)
        {
            continueButton.SetActive(false);
        }
        // Index 0 is this object's own transform, so pages start at index 1; inactive descendants
        // are included so hidden pages get placed too.
        Transform[] allChildren = GetComponentsInChildren<Transform>(true);
        float height = canvas.GetComponent<RectTransform>().rect.height;
        float width = canvas.GetComponent<RectTransform>().rect.width;

        allChildren[1].gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        allChildren[1].gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        for (int i = 2; i < allChildren.Length; i++)
        {
            allChildren[i].gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, -height);
            allChildren[i].gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, -height);
        }
        yield return new WaitForSeconds(2);

        // scroll until the last one is on the top;
        for (int i = 2; i < allChildren.Length; i++)
        {
            float pos = 0;
            // we need to move this many total units
            while (pos < height)
            {
                // The step is scaled by frame time, so a page takes about scrollTime seconds to
                // cross; for example, height 1080 and scrollTime 5 give 216 units per second.
                float dy = height / scrollTime * Time.deltaTime;
                Vector2 prev_position = allChildren[i - 1].gameObject.GetComponent<RectTransform>().offsetMin;
                prev_position.y += dy;
                allChildren[i - 1].gameObject.GetComponent<RectTransform>().offsetMin = prev_position;

                Vector2 prev_position_max = allChildren[i - 1].gameObject.GetComponent<RectTransform>().offsetMax;
                prev_position_max.y += dy;
                allChildren[i - 1].gameObject.GetComponent<RectTransform>().offsetMax = prev_position_max;

                Vector2 curr_position = allChildren[i].gameObject.GetComponent<RectTransform>().offsetMin;
                curr_position.y += dy;
                allChildren[i].gameObject.GetComponent<RectTransform>().offsetMin = curr_position;

                Vector2 curr_position_max = allChildren[i].gameObject.GetComponent<RectTransform>().offsetMax;
                curr_position_max.y += dy;
                allChildren[i].gameObject.GetComponent<RectTransform>().offsetMax = curr_position_max;
                pos += dy;
                yield return new WaitForSeconds(scrollTime / height);
            }
            yield return new WaitForSeconds(scrollWait);
        }

        if (continueButton)
        {
            continueButton.SetActive(true);
        }

        // show cursor when done
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        yield return null;
    }
}
