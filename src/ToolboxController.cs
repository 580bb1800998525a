/*
 * Handles clicks on a toolbox and its padlock. Clicking the padlock zooms it in, makes
 * ExitPadlockMode the put-down action and panel button, and disables the padlock collider. Clicks
 * on PadlockKey colliders call Move, and CheckSolution compares the keys' numbers with
 * correctSolution. A match opens the padlock, restores the view, and 3.3 s later enables the two
 * lid colliders, each of which triggers its side's animation once.
 */
using UnityEngine.Events;
using UnityEngine;

public class ToolboxController : MonoBehaviour {

    public LayerMask mask;

    [Header("Toolbox")]
    Animator toolboxAnimator;
    public Collider leftCollider;
    public Collider rightCollider;

    [Header("Padlock")]
    public Animator padlockAnimator;
    public Collider padlockCollider;
    public PadlockKey[] padlockKeys = new PadlockKey[3];
    /// <summary>
    /// Compared with the key digits joined in order; for example, keys showing 4, 0 and 7 give
    /// "407".
    /// </summary>
    public string correctSolution = string.Empty;
    // Use this for initialization
    void Start () {
        toolboxAnimator = GetComponent<Animator>();
        leftCollider.enabled = false;
        rightCollider.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // cast a ray from camera through mouse cursor
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 3, mask))
        {

            if (hit.collider.tag == "ItemPart")
            {
                // The padlock and lid checks are exclusive, but a PadlockKey is checked separately
                // on every click.
                if (Input.GetMouseButtonDown(0) && ItemsController._instance.zoomIn == false)
                {
                    if (hit.collider == padlockCollider)
                    {
                        // Near clip drops to 0.01 so the close-up padlock is not clipped;
                        // ExitPadlockMode or the solve restores 0.3 after 0.5 s.
                        Camera.main.nearClipPlane = .01f;

                        ItemsController._instance.canRotate = false;
                        // canRotate is cleared so the item holds still while digits are clicked.
                        ItemsController._instance.MoveItemToCenter(.5f, new Vector3(0, -90, 60)); 
                        ItemsController._instance.putDownAction = ExitPadlockMode;
                        ItemPanelContoller._instance.SetUniversal(ExitPadlockMode, 54);

                        padlockCollider.enabled = false;

                    }
                    else if (hit.collider == leftCollider)
                    {
                        toolboxAnimator.SetTrigger("Left");
                        leftCollider.enabled = false;
                    }
                    else if (hit.collider == rightCollider)
                    {
                        toolboxAnimator.SetTrigger("Right");
                        rightCollider.enabled = false;
                    }

                    if (hit.collider.GetComponent<PadlockKey>())
                        hit.collider.gameObject.GetComponent<PadlockKey>().Move();
                }
            }
             
        }
    }

    public void CheckSolution()
    {
        string s = string.Empty;
        for (int i = 0; i < padlockKeys.Length; i++)
        {
            s += padlockKeys[i].currentNumber.ToString();
        }

        if (s == correctSolution)
        {
            // Key colliders are disabled so the solved combination can no longer change, and the
            // padlock animator is enabled.
            padlockCollider.enabled = false;
            padlockAnimator.enabled = true;

            for (int i = 0; i < padlockKeys.Length; i++)
            {
                padlockKeys[i].gameObject.GetComponent<Collider>().enabled = false;
            }

            // From ExitPadlockMode
            Invoke("ChangeCameraNear", .5f);
            ItemsController._instance.putDownAction = null;
            ItemPanelContoller._instance.ChangeButtons2();
            ItemsController._instance.elementsCurrentPanel = ItemsController.ElementsCurrentPanel.use;
            ItemPanelContoller._instance.ChangePanels();
            ItemPanelContoller._instance.SetShowing(true);
            ItemsController._instance.MoveItemToCenter(1.2f, new Vector3(0, -90, 90));
            ItemsController._instance.canRotate = true;

            Invoke("Unlockoolbox", 3.3f);
        }
    }

    void Unlockoolbox()
    {
        leftCollider.enabled = true;
        rightCollider.enabled = true;
    }

    void ExitPadlockMode()
    {
        Invoke("ChangeCameraNear", .5f);
        ItemPanelContoller._instance.ChangeButtons2();
        ItemPanelContoller._instance.SetShowing(true);
        ItemsController._instance.MoveItemToCenter();
        padlockCollider.enabled = true;
        ItemsController._instance.canRotate = true;
        ItemsController._instance.putDownAction = null;
    }

    void ChangeCameraNear()
    {
        Camera.main.nearClipPlane = .3f;
    }
}
