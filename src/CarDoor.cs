/*
 * While the camera is within 6 units, casts a ray from the screen center, up to 4 units, against
 * the mask. A left click on a Plot-tagged collider removes the needed item, if it is owned, from
 * the item panel and the database, then starts the scene loader.
 */
using UnityEngine;

public class CarDoor : MonoBehaviour {

    public Camera mainCam;
    public LayerMask mask;
    public int neededItemId;
    public GameObject plot;
    private bool rayLock;
    public SceneLoader sceneLoader;

    void Start() {
        // Clears the current main objective by setting it to -1.
        MainObjectivesManager.currentMainObjectiveId = -1;
    }

    void Update() {
        if (Vector3.Distance(transform.position, mainCam.transform.position) < 6) {
            Ray ray = mainCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 4, mask)) {
                if (hit.collider.tag == "Plot") {
                    if (Input.GetMouseButtonDown(0)) {
                        bool check = ItemsDB._instance.CheckOwnedItem(neededItemId);
                        if (check) {
                            ItemPanelContoller._instance.DestroyTakedItem(neededItemId);
                            ItemsDB._instance.RemoveItem(neededItemId);
                            // Retags this object, which is not necessarily the collider that was
                            // hit.
                            tag = "Untagged";
                            // rayLock keeps LoadScene from being called more than once.
                            if (!rayLock) {
                                rayLock = true;
                                if (sceneLoader != null)
                                    sceneLoader.LoadScene();
                            }
                        }
                    }
                }
            }
        }
    }
}
