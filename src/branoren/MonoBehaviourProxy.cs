using UnityEngine;

namespace branoren
{
	/// <summary>
	/// Base of scripts that only receive Unity's messages (GiftBoxController): a plain
	/// MonoBehaviour, the subclasses declare the messages they handle.
	/// </summary>
	public class MonoBehaviourProxy : MonoBehaviour
	{
	}
}
