/*
 * One board cell: its fixed local position and its tile, if any.
 */
using UnityEngine;

public class NumberItem
{
	public Vector3 LocalPos;

	public NumberContent Content;
}
