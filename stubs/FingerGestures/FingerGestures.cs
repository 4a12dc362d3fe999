// Stand-in for the FingerGestures package: the swipe event that the game listens to, raised by the
// host when a swipe is passed in.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection { LEFT, RIGHT, UP, DOWN }

	public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

	public static event SwipeEventHandler OnFingerSwipe;

	// Host side: one finger swipes the screen in that direction.
	public static void Swipe(SwipeDirection direction)
	{
		if (OnFingerSwipe != null) OnFingerSwipe(0, new Vector2(0, 0), direction, 1000f);
	}
}
