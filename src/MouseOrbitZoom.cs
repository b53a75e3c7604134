using com.quavalia.vroom;
using UnityEngine;

/// <summary>
/// Orbit control of a camera: a drag turns it around a pivot (the target, or the point _distance ahead of it at
/// start), the wheel or a pinch moves it nearer or farther, and it circles by itself while
/// AppConfig.IsAutoRotateCamera is on.
/// </summary>
public class MouseOrbitZoom : MonoBehaviour
{
	/// <summary>
	/// True from the first move of a drag until the touch ends.
	/// </summary>
	public static bool IsRotating;

	[SerializeField]
	private Transform _target;
	[SerializeField]
	private float _distance = 5f;
	[SerializeField]
	private float _minDistance = 1f;
	[SerializeField]
	private float _maxDistance = 20f;
	[SerializeField]
	private float _rotateSpeed = 1f;		// degrees per unit of TouchManager.SoloDragDelta
	[SerializeField]
	private float _autoRotateSpeed = 6f;	// degrees per second
	[SerializeField]
	private float _zoomSpeed = 5f;			// distance per unit of TouchManager.PinchScale
	[SerializeField]
	private float _maxPitch = 80f;

	private Vector3 _pivot;
	private float _yaw;
	private float _pitch;
	private bool _isPressed;

	private void Start()
	{
		Vector3 angles = transform.eulerAngles;
		_yaw = angles.y;
		_pitch = angles.x > 180f ? angles.x - 360f : angles.x;
		if (_target != null)
		{
			_pivot = _target.position;
			_distance = Vector3.Distance(transform.position, _pivot);
		}
		else
		{
			_pivot = transform.position + Forward() * _distance;
		}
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
			_yaw += _autoRotateSpeed * Time.deltaTime;
			Apply();
			return;
		}

		// A drag orbits only when it starts in the room, not on the UI, while no product is being dragged and the
		// touches do not move or scale a tile pattern.
		if (TouchManager.IsSingleTouchBegan)
		{
			_isPressed = !TouchManager.IsOverUI && !IsAdjustingTiles();
		}
		if (_isPressed && TouchManager.IsSingleTouchMoved && !PavingManager.IsDraging)
		{
			Vector2 delta = TouchManager.SoloDragDelta;
			IsRotating = true;
			_yaw += delta.x * _rotateSpeed;
			_pitch = Mathf.Clamp(_pitch - delta.y * _rotateSpeed, -_maxPitch, _maxPitch);
			Apply();
		}
		if (TouchManager.IsSingleTouchEnded)
		{
			_isPressed = false;
			IsRotating = false;
		}

		if (TouchManager.HasScale && !TouchManager.IsOverUI && !IsAdjustingTiles())
		{
			_distance = Mathf.Clamp(_distance - TouchManager.PinchScale * _zoomSpeed, _minDistance, _maxDistance);
			Apply();
		}
	}

	private static bool IsAdjustingTiles()
	{
		return PavingManager.IsDraging || AppConfig.IsEnableTileOffset || AppConfig.IsEnableTileScale;
	}

	/// <summary>
	/// Places the camera _distance from the pivot, looking at it.
	/// </summary>
	private void Apply()
	{
		transform.eulerAngles = new Vector3(_pitch, _yaw, 0f);
		transform.position = _pivot + Forward() * -_distance;
	}

	// Viewing direction for _pitch / _yaw (Unity: +x pitch looks down, +y yaw turns right).
	private Vector3 Forward()
	{
		float pitch = _pitch * Mathf.Deg2Rad;
		float yaw = _yaw * Mathf.Deg2Rad;
		return new Vector3(Mathf.Sin(yaw) * Mathf.Cos(pitch), -Mathf.Sin(pitch), Mathf.Cos(yaw) * Mathf.Cos(pitch));
	}
}
