using com.quavalia.vroom;
using UnityEngine;

/// <summary>
/// Look-around control of a room camera: a drag turns it in place, the wheel or a pinch zooms through the field of
/// view, and it turns slowly by itself while AppConfig.IsAutoRotateCamera is on. ScreenshotUtility disables it
/// while it renders the cube faces of a panorama.
/// </summary>
public class PanoramaCameraController : MonoBehaviour
{
	/// <summary>
	/// True from the first move of a drag until the touch ends.
	/// </summary>
	public static bool IsRotating;

	[SerializeField]
	private float _rotateSpeed = 1f;		// degrees per unit of TouchManager.SoloDragDelta
	[SerializeField]
	private float _autoRotateSpeed = 6f;	// degrees per second
	[SerializeField]
	private float _zoomSpeed = 30f;		// field of view per unit of TouchManager.PinchScale
	[SerializeField]
	private float _minFieldOfView = 30f;
	[SerializeField]
	private float _maxFieldOfView = 90f;
	[SerializeField]
	private float _maxPitch = 80f;

	private Camera _camera;
	private bool _isPressed;

	private void Awake()
	{
		_camera = GetComponent<Camera>();
	}

	private void OnDisable()
	{
		_isPressed = false;
		IsRotating = false;
	}

	private void Update()
	{
		if (AppConfig.IsAutoRotateCamera)
		{
			Turn(_autoRotateSpeed * Time.deltaTime, 0f);
			return;
		}

		// A drag turns the camera only when it starts in the room, not on the UI, while no product is being dragged
		// and the touches do not move or scale a tile pattern.
		if (TouchManager.IsSingleTouchBegan)
		{
			_isPressed = !TouchManager.IsOverUI && !IsAdjustingTiles();
		}
		if (_isPressed && TouchManager.IsSingleTouchMoved && !PavingManager.IsDraging)
		{
			Vector2 delta = TouchManager.SoloDragDelta;
			IsRotating = true;
			// The room follows the finger: dragging right turns the view left, dragging up looks down.
			Turn(-delta.x * _rotateSpeed, delta.y * _rotateSpeed);
		}
		if (TouchManager.IsSingleTouchEnded)
		{
			_isPressed = false;
			IsRotating = false;
		}

		if (_camera != null && TouchManager.HasScale && !TouchManager.IsOverUI && !IsAdjustingTiles())
		{
			_camera.fieldOfView = Mathf.Clamp(_camera.fieldOfView - TouchManager.PinchScale * _zoomSpeed, _minFieldOfView, _maxFieldOfView);
		}
	}

	private static bool IsAdjustingTiles()
	{
		return PavingManager.IsDraging || AppConfig.IsEnableTileOffset || AppConfig.IsEnableTileScale;
	}

	/// <summary>
	/// Adds yaw and pitch to the current angles, so a pose set from outside (reset view) is kept; pitch stays
	/// within +-_maxPitch.
	/// </summary>
	private void Turn(float yaw, float pitch)
	{
		Vector3 angles = transform.localEulerAngles;
		float x = angles.x > 180f ? angles.x - 360f : angles.x;
		x = Mathf.Clamp(x + pitch, -_maxPitch, _maxPitch);
		transform.localEulerAngles = new Vector3(x, angles.y + yaw, 0f);
	}
}
