using UnityEngine;
using UnityEngine.UI;

public class UnsetViewPanel : MonoBehaviour {

	Transform instantiatedPanel;
	public void InstantiatePanel(Transform prefabParent)
	{
		GameObject panelPrefab = Resources.Load ("Instantinated/UnsetViewPanel") as GameObject;
		instantiatedPanel = Instantiate (panelPrefab).transform;
		instantiatedPanel.SetParent (prefabParent);
		RectTransform rectTrans = instantiatedPanel.GetComponent<RectTransform> ();
		rectTrans.localEulerAngles = new Vector3 (0f, 0f, 0f);
		rectTrans.localScale = new Vector3 (1f, 1f, 1f);
		// Zero offsets make the rect match its anchors in the new parent. SetParent keeps the
		// world transform by default, so all of these are reset afterwards.
		rectTrans.offsetMin = new Vector2 (0f, 0f);
		rectTrans.offsetMax = new Vector2 (0f, 0f);
		rectTrans.localPosition = new Vector3 (0f, 0f, 0f);
	}

	public void DestroyPanel()
	{
		Destroy (instantiatedPanel.gameObject);
	}
}
