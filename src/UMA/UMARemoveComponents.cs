/*
 * On a character update, it destroys each component named in removeComponentNames and disables
 * each Behaviour named in disableComponentNames, finding them by type name on the GameObject of
 * the UMAData's animator.
 */
using UnityEngine;

namespace UMA
{
	public class UMARemoveComponents : MonoBehaviour {
		public string[] removeComponentNames;
		public string[] disableComponentNames;

		public void OnCharacterUpdate(UMAData data)
		{
			foreach(string theComponentName in removeComponentNames)
			{
				Component theComponent = data.animator.GetComponent(theComponentName);
				Destroy(theComponent);
			}
			foreach(string theComponentName in disableComponentNames)
			{
				// Names that match nothing, or match a component that is not a Behaviour, are
				// skipped.
				Behaviour theComponent = data.animator.GetComponent(theComponentName) as Behaviour;
				if (theComponent != null)
				{
					theComponent.enabled = false;
				}
			}
		}
	}
}
