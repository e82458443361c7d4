/*
 * Hides the connection-failure popup when the player clicks on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

class ConnectionFailPopup : BasePopup, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		PopupManager.Hide<ConnectionFailPopup>();
	}
}
