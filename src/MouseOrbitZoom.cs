using UnityEngine;

/// <summary>
/// Orbit control of a camera; PavingManager reads whether a drag is turning it.
/// </summary>
public class MouseOrbitZoom : MonoBehaviour
{
	/// <summary>
	/// True from the first move of a drag until the touch ends.
	/// </summary>
	public static bool IsRotating;
}
