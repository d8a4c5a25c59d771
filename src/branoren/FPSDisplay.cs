using System;
using UnityEngine;

/// <summary>
/// The frame-rate overlay; the game switches it with DEBUG (global namespace, next to Console
/// and Stats). Nothing is drawn by the engine stand-in.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
	public static bool DEBUG = true;
}
