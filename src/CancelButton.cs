/*
 * Swaps a child sprite to its "_s" pressed variant while held, then on click restores it and calls
 * Reback on a TablePanel found above.
 */
using UnityEngine;

public class CancelButton : MonoBehaviour {

	private string PressName;
	private string NormalName;
	
	void Start () {
		NormalName = transform.Find("Background").GetComponent<UISprite>().spriteName;
		PressName = NormalName + "_s";
	}
	
	void Update () {
	
	}

	void OnPress(bool isPressed) {
		if (PressName != null) {
			GetComponentInChildren<UISprite>().spriteName = isPressed ? PressName : NormalName;
		}
	}
	
	void OnClick() {		
		if (NormalName != null) {
			GetComponentInChildren<UISprite>().spriteName = NormalName;
		}
		// The great-grandparent must contain Content/TablePanel; otherwise Find returns null and
		// this line throws.
		transform.parent.parent.parent.Find("Content/TablePanel").GetComponent<TablePanel>().Reback();
	}
}
