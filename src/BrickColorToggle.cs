using com.quavalia.vroom;
using UnityEngine;

/// <summary>
/// One grout (brick-joint) colour button of the brick filter, on the same object as its ViewWidget. A colour with
/// alpha 0 stands for "no joint", as FilterSceneAreaItemToggle.GetSceneAreaBrickColor reports hidden joints.
/// </summary>
public class BrickColorToggle : MonoBehaviour
{
	[SerializeField]
	private Color _brickColor = Color.white;

	/// <summary>
	/// Shown while the button is selected.
	/// </summary>
	[SerializeField]
	private GameObject _selected;

	private bool _value;

	private SceneAreaItemModel _sceneAreaItemModel;

	public Color CurBrickColor
	{
		get { return _brickColor; }
	}

	public bool Value
	{
		get { return _value; }
		set
		{
			_value = value;
			if (_selected != null)
				_selected.SetActive(_value);
		}
	}

	/// <summary>
	/// Applies this colour to the area's joints: shown with the colour, or hidden for the "no joint" colour.
	/// SetBrickColor records the area's scheme.
	/// </summary>
	public SceneAreaItemModel SceneAreaItemModel
	{
		get { return _sceneAreaItemModel; }
		set
		{
			_sceneAreaItemModel = value;
			if (_sceneAreaItemModel == null || _sceneAreaItemModel.AreaTransform == null)
				return;

			ShaderUtility.SetShowBrick(_brickColor.a != 0f, _sceneAreaItemModel.AreaTransform);
			ShaderUtility.SetBrickColor(_sceneAreaItemModel.AreaTransform, _brickColor);
		}
	}
}
