/*
 * Controls the detainment dog. While the dogPacified flag is off it barks on a timer that
 * schedules itself again; once pacified, it walks to the corner and sits in the pacified
 * animation. The animator lives on the first child, not on this object. goToCorner runs the turn,
 * walk and turn-back steps in order, and each step is a coroutine that finishes only when its
 * target is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DogController : MonoBehaviour
{
    public GameObject barkingPosition;
    public GameObject pacifiedPosition;

    Animator animator;
    public float speed = 5f;
    public float rotateSpeed = 5f;

    void OnEnable()
    {
        // OnEnable runs before Start, so the animator is also fetched here for the bark setup to
        // use.
        animator = this.gameObject.transform.GetChild(0).GetComponent<Animator>();
        if (!getGSC().getBoolState("dogPacified"))
        {
            animator.SetBool("pacified", false);
            // Starts the bark loop, in place of one left from an earlier enable; bark schedules
            // itself again until the dog is pacified.
            CancelInvoke(nameof(bark));
            Invoke(nameof(bark), 1);
        }
        else
        {
            animator.SetBool("pacified", true);
        }
    }

    public void Start()
    {
        animator = this.gameObject.transform.GetChild(0).GetComponent<Animator>();
    }

    public IEnumerator goToCorner()
    {
        yield return StartCoroutine(walkToCorner());
    }

    public IEnumerator walkToCorner()
    {
        // Speed drives the walk animation until the turn-back is done; then speed zero and
        // pacified leave the dog sitting.
        animator.SetFloat("speed", speed);
        yield return lookAt(pacifiedPosition.transform.position, 1);
        yield return moveToPos(pacifiedPosition.transform.position, 1);
        yield return lookAt(barkingPosition.transform.position, 1);
        animator.SetFloat("speed", 0f);
        animator.SetBool("pacified", true);
        yield return null;
    }

    protected IEnumerator lookAt(Vector3 target, float time)
    {
        Vector3 relative = (target - transform.position).normalized;
        Quaternion targetRotation = Quaternion.LookRotation(relative);
        // Zeroing x and z keeps only the yaw, so the dog turns without tilting; normalising makes
        // it a rotation again.
        targetRotation.x = 0;
        targetRotation.z = 0;
        targetRotation.Normalize();
        // Stops once the dog faces that way, whatever the sign of the quaternion.
        while (Quaternion.Angle(targetRotation, transform.rotation) > 0.01f)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotateSpeed * Time.deltaTime);
            yield return null;
        }
    }

    protected IEnumerator moveToPos(Vector3 target, float time)
    {
        // Stops within 0.1 units. MoveTowards never passes the target, so the loop ends.
        while (Vector3.Distance(transform.position, target) > 0.1f)
        {
            float step = speed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, target, step);
            yield return null;
        }

    }

    /// <summary>
    /// Each bark plays with a pitch of 0.85 to 1.15 and schedules the next one 0.25 to 3 s later.
    /// Once dogPacified is set, the next tick does nothing and the loop ends.
    /// </summary>
    private void bark()
    {
        if (!getGSC().getBoolState("dogPacified"))
        {
            animator.SetTrigger("bark");
            GetComponent<AudioSource>().pitch = Random.Range(0.85f, 1.15f);
            GetComponent<AudioSource>().Play();
            Invoke(nameof(bark), Random.Range(0.25f, 3f));
        }
    }

    public GameStateController getGSC()
    {
        return GameObject.Find("GameStateController").GetComponent<GameStateController>();
    }
}
