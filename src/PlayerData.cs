/*
 * Saved game state: board values in row-major order, score and level.
 */
using UnityEngine;

public class PlayerData
{
	public int[] DataArr;
	public int Score;
	public int Leve;
}
