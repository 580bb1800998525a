/*
 * Lets the player click card parts under the mouse within 1 unit. Clicking a CardItem switches to
 * the part with its id: the part is shown, the animator gets trigger "Open_" plus the id, the card
 * is reparented under the part and the previous part is hidden. The part is then handed to
 * ItemsController with its text and resting rotation.
 */
using UnityEngine;

public class CardItemController : MonoBehaviour {

    [Header("Ray")]
    public LayerMask itemMask;
    public Camera mainCam;

    [Header("Card")]
    public Animator cardAnimator;
    public Transform card;

    private float maxRayDistance = 1;
    private int currentId;
    public int partsCount = 2;
    public GameObject[] cardParts = new GameObject[3];
    public Vector3[] putDownRotations = new Vector3[3];

    void Start() {
        // One second after start, part 1 is hidden.
        Invoke("PartOne", 1);
    }

    void Update() {
        Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, maxRayDistance, itemMask)) {
            if (hit.collider.tag == "ItemPart") {
                if (Input.GetMouseButtonDown(0)) {
                    if (hit.transform.GetComponent<CardItem>()) {
                        CardItem item = hit.transform.GetComponent<CardItem>();
                        ChangeItem(item.id);
                    }
                }
            }
        }
    }

    private void PartOne() {
        cardParts[1].SetActive(false);
    }

    private void ChangeItem(int id) {
        // id must be at least 1, because part id-1 is hidden; id 1 hides part 0.
        cardParts[id].SetActive(true);
        cardAnimator.SetTrigger("Open_" + id);
        // The part is detached from its parent before the card becomes its child.
        cardParts[id].transform.SetParent(null);
        card.SetParent(cardParts[id].transform);
        cardParts[id - 1].SetActive(false);
        ItemsController._instance.zoomIn = false;
        ItemsController._instance.SetItem(cardParts[id]);
        ItemsController._instance.currentItemScript.item_text = ItemsDB._instance.texts[id];
        ItemsController._instance.currentItemScript.haveText = true;
        ItemsController._instance.cardController = this;
        Quaternion rot = Quaternion.identity;
        rot.eulerAngles = putDownRotations[id];
        ItemsController._instance.SavedRotation = rot;
        currentId = id;
        // Only part 1 plays its sound.
        if (id == 1)
            cardParts[id].GetComponent<AudioSource>().Play();
    }

    public void ActiveCollider() {
        // Enables the first child's BoxCollider only while currentId is below partsCount: with 2,
        // id 1 qualifies and id 2 does not.
        if (currentId < partsCount)
            cardParts[currentId].transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
    }
}
