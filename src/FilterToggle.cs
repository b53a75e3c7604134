/*
 * One option button in a filter row, bound to one of four data kinds. Setting RoomType or Style
 * renames the GameObject, binds the Border and Title children as a text-only toggle and shows the
 * name. Setting CacheType or SortType also binds Icon and fills the title, the icon and the border
 * visibility. Value recolours the bound widgets between the active colour and black, and a click
 * only raises OnMouseClick so the parent can handle selection.
 */
using System;
using com.quavalia.vroom;
using UnityEngine;

public class FilterToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;

	private bool mValue;

	private RoomTypeItemModel mRoomType;

	private StyleTypeItemModel mStyle;

	private CachedTypeItemModel mCacheType;

	private SortTypeItemModel mSortType;

	private ViewFrame.ViewWidget mButton;

	private UILabel mTitle;

	private UISprite mBorder;

	private UISprite mIcon;

	private UILabel mName;

	private int mIndex;

	private bool mIsTextToggle;

	private Color32 mActiveColor = new Color32(237, 61, 63, 255);

	private Color32 mNotActiveColor = new Color32(0, 0, 0, 255);

	private bool mIsToggle = true;

	/// <summary>
	/// A data property must be set first, because SwitchStatus colours widgets that only the
	/// Set...Button methods look up.
	/// </summary>
	public bool Value
	{
		get
		{
			return mValue;
		}
		set
		{
			mValue = value;
			SwitchStatus(mValue);
		}
	}

	public RoomTypeItemModel RoomType
	{
		get
		{
			return mRoomType;
		}
		set
		{
			mRoomType = value;
			SetRoomTypeButton();
		}
	}

	public StyleTypeItemModel Style
	{
		get
		{
			return mStyle;
		}
		set
		{
			mStyle = value;
			SetStyleButton();
		}
	}

	public CachedTypeItemModel CacheType
	{
		get
		{
			return mCacheType;
		}
		set
		{
			mCacheType = value;
			SetCacheButton();
		}
	}

	public SortTypeItemModel SortType
	{
		get
		{
			return mSortType;
		}
		set
		{
			mSortType = value;
			SetSortButton();
		}
	}

	public int Index
	{
		get
		{
			return mIndex;
		}
		set
		{
			mIndex = value;
		}
	}

	private void InitTextToggle()
	{
		mBorder = GameUtility.FindChild(transform, "Border").GetComponent<UISprite>();
		mTitle = GameUtility.FindChild(transform, "Title").GetComponent<UILabel>();
		mIsTextToggle = true;
	}

	private void InitIconTextToggle()
	{
		mBorder = GameUtility.FindChild(transform, "Border").GetComponent<UISprite>();
		mIcon = GameUtility.FindChild(transform, "Icon").GetComponent<UISprite>();
		mTitle = GameUtility.FindChild(transform, "Title").GetComponent<UILabel>();
	}

	private void InitCachedTypeSprite()
	{
		mTitle.text = mCacheType.name;
		// isBorder shows the border at full alpha, or hides it with alpha zero.
		mBorder.alpha = mCacheType.isBorder ? 1f : 0f;
		mIcon.spriteName = mCacheType.icon;
	}

	private void InitSortTypeSprite()
	{
		mTitle.text = mSortType.name;
		mBorder.alpha = mSortType.isBorder ? 1f : 0f;
		mIcon.spriteName = mSortType.icon;
	}

	private void SwitchStatus(bool active)
	{
		if (active)
		{
			if (mIsTextToggle)
			{
				mBorder.color = mActiveColor;
				mTitle.color = mActiveColor;
			}
			else
			{
				mBorder.color = mActiveColor;
				mIcon.color = mActiveColor;
				mTitle.color = mActiveColor;
			}
		}
		else if (mIsTextToggle)
		{
			mBorder.color = mNotActiveColor;
			mTitle.color = mNotActiveColor;
		}
		else
		{
			mBorder.color = mNotActiveColor;
			mIcon.color = mNotActiveColor;
			mTitle.color = mNotActiveColor;
		}
	}

	/// <summary>
	/// Touch id -2 is ignored. This toggle does not recolour itself on click; it only sets the
	/// flag. FilterParentToggle.OnFilterToggleClick then sets Value, which does the recolouring.
	/// </summary>
	private void OnClick()
	{
		if (UICamera.currentTouchID == -2)
		{
			return;
		}
		if (!mValue && OnMouseClick != null)
		{
			if (mIsToggle)
			{
				mValue = true;
			}
			OnMouseClick(this);
		}
	}

	private void SetRoomTypeButton()
	{
		// The GameObject takes the room code as its name. Style buttons use "Style " plus their
		// order, and cache and sort buttons use their enum name.
		name = mRoomType.code;
		InitTextToggle();
		mTitle.text = mRoomType.scene_space_name;
	}

	private void SetStyleButton()
	{
		name = "Style " + mStyle.order;
		InitTextToggle();
		mTitle.text = mStyle.scene_style_name;
	}

	private void SetCacheButton()
	{
		name = mCacheType.type.ToString();
		InitIconTextToggle();
		InitCachedTypeSprite();
	}

	private void SetSortButton()
	{
		name = mSortType.type.ToString();
		InitIconTextToggle();
		InitSortTypeSprite();
	}

	public delegate void onMouseClick(FilterToggle eventObj);
}
