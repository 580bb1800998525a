/*
 * Lets the player grab non-kinematic rigidbodies with the left mouse button. A press casts a
 * 4-unit ray from the view centre against mask. On a hit, a kinematic dragger holding a
 * SpringJoint moves to the hit point and connects to the body. DragObject then keeps the dragger
 * on the mouse ray while the button is held, with raised drag, and restores the saved drag on
 * release. DropObject releases the body from outside.
 */
using System.Collections;
using UnityEngine;

public class DragRigidbody : MonoBehaviour
{
    // All the static number might need to be changed to fit your particular physics setup. 

    public static DragRigidbody _instance;
    public LayerMask mask;

    const float k_Spring = 40.0f;
    const float k_Damper = 5.0f;
    const float k_Drag = 10.0f;
    const float k_AngularDrag = 5.0f;
    const float k_Distance = 0.2f;
    const bool k_AttachToCenterOfMass = false;

    SpringJoint m_SpringJoint;

    public Camera cam;

    GameObject go;

    private float oldDrag;
    private float oldAngularDrag;

    private void Start()
    {
        _instance = this;
    }

    void Update()
    {
        // Make sure the user pressed the mouse down
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        // We need to actually hit an object

        RaycastHit hit;

        Ray ray = cam.ViewportPointToRay(new Vector3(.5f, .5f, 0));

        if (!Physics.Raycast(ray, out hit, 4, mask))
        {
            return;
        }

        // We need to hit a rigidbody that is not kinematic
        if (!hit.rigidbody || hit.rigidbody.isKinematic)
        {
            return;
        }

        // The dragger object is created once and reused for every later grab.
        if (!m_SpringJoint)
        {
             go = new GameObject("Rigidbody dragger");
            Rigidbody body = go.AddComponent<Rigidbody>();
            m_SpringJoint = go.AddComponent<SpringJoint>();
            body.isKinematic = true;
        }
        

        m_SpringJoint.transform.position = hit.point;
        // An anchor of zero puts the joint at the dragger's origin, which sits on the hit point.
        m_SpringJoint.anchor = Vector3.zero;

        m_SpringJoint.spring = k_Spring;
        m_SpringJoint.damper = k_Damper;
        m_SpringJoint.maxDistance = k_Distance;
        m_SpringJoint.connectedBody = hit.rigidbody;

        // The hit distance fixes how far along the mouse ray the dragger is held.
        StartCoroutine("DragObject", hit.distance);
    }

    IEnumerator DragObject(float distance)
    {
        // The body's own drag values are saved so they can be put back on release.
        oldDrag = m_SpringJoint.connectedBody.drag;
        oldAngularDrag = m_SpringJoint.connectedBody.angularDrag;

        m_SpringJoint.connectedBody.drag = k_Drag;
        m_SpringJoint.connectedBody.angularDrag = k_AngularDrag;
        Camera mainCamera = cam;

        while (Input.GetMouseButton(0))
        {
            // The first grab ray came from the view centre, while these follow the mouse position.
            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            m_SpringJoint.transform.position = ray.GetPoint(distance);
            yield return null;
        }

        if (m_SpringJoint.connectedBody)
        {
            m_SpringJoint.connectedBody.drag = oldDrag;
            m_SpringJoint.connectedBody.angularDrag = oldAngularDrag;
            m_SpringJoint.connectedBody = null;
        }
    }

    public void DropObject() {
        if (m_SpringJoint!=null)
        {
            // The saved drag is restored here, as the coroutine's release step finds no body.
            if (m_SpringJoint.connectedBody)
            {
                m_SpringJoint.connectedBody.drag = oldDrag;
                m_SpringJoint.connectedBody.angularDrag = oldAngularDrag;
            }
            m_SpringJoint.connectedBody = null;
        }
        if (WatcherController._instance != null)
        {
            WatcherController._instance.DropDoorOrDrawer();
        }
    }
   }
