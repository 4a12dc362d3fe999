using UnityEngine;

/// <summary>
/// The texture of the Help dialogue. The flags tell which page the dialogue opens with.
/// </summary>
public class DialogueShader : MonoBehaviour {
	public bool IsMove=false;
	public bool Emperor=false;
	public bool ColdRoom=false;
}
