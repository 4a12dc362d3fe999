using UnityEngine;

/// <summary>
/// The delete button of the title. TablePanel calls CancelDelete once the chosen tile is gone.
/// </summary>
public class DeletButton : MonoBehaviour {

	private string NormalName;

	void Start () {
		NormalName = transform.Find("Background").GetComponent<UISprite>().spriteName;
	}

	// Leaves the pressed look and shows the normal sprite again.
	public void CancelDelete() {
		GetComponentInChildren<UISprite>().spriteName = NormalName;
	}
}
