// Stand-in for Unity's Android bridge and the game's activity around it: each call is printed,
// OnExit and OnExitByHome close the app, and the store never answers by itself (unpaid).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args)
		{
			Debug.Log("Android: " + methodName + "(" + string.Join(", ", args) + ")");
			if (methodName == "OnExit" || methodName == "OnExitByHome") Host.Closed = true;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}

		// The activity, the one static field that the game reads.
		public T GetStatic<T>(string fieldName)
		{
			return (T)(object)new AndroidJavaObject();
		}
	}
}
