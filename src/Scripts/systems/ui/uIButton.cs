/*
 * Pointer trigger kinds with fixed values, plus a handler interface that gathers Unity's five
 * pointer callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace uTools
{
	public enum Trigger
	{
		OnPointerEnter = 0,
		OnPointerDown = 1,
		OnPointerClick = 2,
		OnPointerUp = 3,
		OnPointerExit = 4,
	}

	public interface uIPointHandler :
		IPointerClickHandler,
		IPointerDownHandler,
		IPointerEnterHandler,
		IPointerExitHandler,
		IPointerUpHandler
	{
		/// <summary>
		/// new hides the inherited signatures; one public method with this signature implements
		/// both declarations.
		/// </summary>
		new void OnPointerEnter(PointerEventData eventData);
		new void OnPointerDown(PointerEventData eventData);
		new void OnPointerClick(PointerEventData eventData);
		new void OnPointerUp(PointerEventData eventData);
		new void OnPointerExit(PointerEventData eventData);
	}
}
