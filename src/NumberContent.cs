using UnityEngine;
/// <summary>
/// Number content.
/// </summary>
public class NumberContent{
	/// <summary>
	/// Plain holder. Value starts at 0 and NumberSprite stays null until assigned.
	/// </summary>
	public int Value=0;
	public GameObject NumberSprite;
}
