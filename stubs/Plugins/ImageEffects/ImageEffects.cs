// Stand-in for Unity Standard Assets' camera image effects (UnityStandardAssets.ImageEffects): plain components
// with no rendering; the game only switches them on and off through Behaviour.enabled.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class SepiaTone : MonoBehaviour
	{
	}

	public class NoiseAndScratches : MonoBehaviour
	{
	}
}
