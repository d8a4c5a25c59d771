// Stand-in for Unity's UnityEngine.KeyCode: key identifiers with Unity's numeric values (the keys the game reads).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}
}
