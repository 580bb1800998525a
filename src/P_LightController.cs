/*
 * Reports to its P_LightMachine whether a Light-tagged collider is inside this trigger, adding
 * itself on enter and removing itself on exit. It also sets the parent Animator's open and close
 * bools to match. Update re-locks camera looking and the cursor whenever the left mouse button is
 * released while dragRigidbody is enabled, reversing the unlock P_LightMachine does when a lever
 * is clicked.
 */
using UnityEngine;

public class P_LightController : MonoBehaviour
{
    public P_LightMachine machine;
    public DragRigidbody dragRigidbody;

    private Animator myAnimator;

	void Start ()
    {
        // The Animator is read from the parent, so this component needs a parent that has one.
        myAnimator = transform.parent.GetComponent<Animator>();
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Light")
        {
            machine.AddCorrectMachine(this);
            myAnimator.SetBool("open", false);
            myAnimator.SetBool("close", true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Light")
        {
            machine.RemoveMachine(this);
            myAnimator.SetBool("open", true);
            myAnimator.SetBool("close", false);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (dragRigidbody.enabled)
            {
                LockCamera(true);
            }
        }
    }

    private void LockCamera(bool _enabled)
    {
        CameraControll._instance.EnabledCameraLooking(_enabled);

        if (!_enabled)
        {
            CursorController._instance.UnlockCursor(false);
        }
        else
        {
            CursorController._instance.LockCursor();
        }
    }
}
