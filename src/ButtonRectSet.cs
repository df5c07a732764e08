/*
 * Fires the button's click only when the left mouse button is released less than rangeSize pixels
 * from where the press began, reusing the event data saved at the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonRectSet : Button {
	private bool isPressing;
	private Vector3 mousePos = new Vector3();
	private PointerEventData ed;
	private float rangeSize = 40;
	public UnityEvent onLongPress = new UnityEvent();

	void Update(){
		
		if(Input.GetMouseButtonUp(0)){
			float distance = Vector3.Distance(mousePos, Input.mousePosition);
			if(isPressing && distance < rangeSize){
				base.OnPointerClick(ed);
			}
			isPressing = false;
		}
	}

	public override void OnPointerDown(PointerEventData eventData){
		isPressing = true;
		mousePos = Input.mousePosition;
		ed = eventData;	
	}
	/// <summary>
	/// Left empty so the normal click never fires; Update raises the click on release instead.
	/// </summary>
	public override void OnPointerClick(PointerEventData eventData){
	}
}
