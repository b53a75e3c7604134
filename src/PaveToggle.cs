/*
 * Paving material tile. Assigning Pave shows its name, wrapped to the label, and a thumbnail that
 * loads asynchronously. The Border child is visible only while the tile is selected.
 */
using com.quavalia.vroom;
using UnityEngine;

public class PaveToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;

	private bool _value;

	private PavingTypeItemModel _pave;

	private UITexture _paveTexture;

	private UILabel _nameLabel;

	private UISprite _border;

	public bool Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = value;
			SwitchToggle(_value);
		}
	}

	public PavingTypeItemModel Pave
	{
		get
		{
			return _pave;
		}
		set
		{
			_pave = value;
			SetPave(_pave);
		}
	}

	private void Awake()
	{
		_paveTexture = GameUtility.FindChild(transform, "Pic").GetComponent<UITexture>();
		_nameLabel = GameUtility.FindChild(transform, "Name").GetComponent<UILabel>();
		_border = GameUtility.FindChild(transform, "Border").GetComponent<UISprite>();
	}

	private void SetPave(PavingTypeItemModel pave)
	{
		// The placeholder shows until the thumbnail callback arrives. A null texture becomes
		// black; any other texture is passed to AdjustImageSize with 100.
		_paveTexture.mainTexture = Global.Thumbnail;
		pave.GetThumbnail(delegate(Texture2D tex)
		{
			if (tex == null)
			{
				_paveTexture.mainTexture = Texture2D.blackTexture;
			}
			else
			{
				GameUtility.AdjustImageSize(100, tex, _paveTexture);
			}
		});
		_nameLabel.text = pave.name;
		GameUtility.LabelWarp(_nameLabel, _nameLabel.text, null);
	}

	/// <summary>
	/// Touch id -2 is ignored. Only an unselected tile that has a listener shows its border and
	/// raises OnMouseClick.
	/// </summary>
	private void OnClick()
	{
		if (UICamera.currentTouchID == -2)
		{
			return;
		}
		if (!_value && OnMouseClick != null)
		{
			SwitchToggle(true);
			_value = true;
			OnMouseClick(this);
		}
	}

	private void SwitchToggle(bool v)
	{
		_border.gameObject.SetActive(v);
	}

	public delegate void onMouseClick(PaveToggle eventObj);
}
