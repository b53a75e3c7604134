/*
 * Drives the main room-editing screen: on awake it finds its child widgets and wires their clicks,
 * then it loads the product list and the scene areas. A picked product goes to the pave filter and
 * the paving channels. Through CurProduct, a product either opens the pave filter or, when it
 * shares goods_common_use with the previous pick, goes into the current channel and moves on to
 * the next one. SetCurPave later sizes and fills those channels for the chosen paving type. Move,
 * rotate and gap adjustments are tracked as one active mode in _curAdjust and _isAdjust and are
 * mirrored into AppConfig flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ViewFrame;
using com.quavalia.vroom;

public class ViewMain : BaseView
{
	/// <summary>
	/// Set in InitWindowOnAwake so other code can reach the live view.
	/// </summary>
	public static ViewMain Instance;

	private RoomSceneItemModel _currentRoomScene;
	public RoomSceneItemModel CurrentRoomScene
	{
		get { return _currentRoomScene; }
		set { _currentRoomScene = value; }
	}

	#region 商品

	public ProductItem CurProductToggle { get; set; }
	private GoodsCommonItemModel _curProduct;
	private bool _isCommonUse = true;

	[SerializeField]
	private SingleWrapContent _productsContent;

	/// <summary>
	/// A null value only clears the selection. With no previous product, or one whose
	/// goods_common_use differs, the product goes to the pave filter through InitCurPave. A
	/// differing product also sets _isCommonUse to false, which makes SetChannelPage overwrite
	/// every visible channel. A matching product sets _isCommonUse to true and is written into the
	/// channel at _curChannelIndex, or into channel 0 when there is at most one channel.
	/// </summary>
	public GoodsCommonItemModel CurProduct
	{
		get { return _curProduct; }
		set
		{
			if( value == null )
			{
				_curProduct = value;
				return;
			}

			if( _curProduct != null )
			{
				if( _curProduct.goods_common_use.Equals( value.goods_common_use ) )
				{
					_curProduct = value;
					_isCommonUse = true;
					if( _curChannelNum > 1 )
					{
						_channels[_curChannelIndex].Product = _curProduct;

						// Advances to the next channel and wraps. With 3 channels and index 2, the
						// product goes to channel 2 and the index becomes 3. That exceeds 2, so
						// the index resets to 0 and channel 0's toggle is switched on.
						_curChannelIndex++;
						if( _curChannelIndex > _curChannelNum - 1 )
						{
							_curChannelIndex = 0;
						}

						_channels[_curChannelIndex].Toggle.value = true;
					}
					else
					{
						_channels[0].Product = _curProduct;
					}
				}
				else
				{
					_isCommonUse = false;
					_curProduct = value;
					InitCurPave( _curProduct );
				}
			}
			else
			{
				_curProduct = value;
				InitCurPave( _curProduct );
			}
		}
	}

	/// <summary>
	/// Holds the list last passed to InitProductList; InitializeItem reads items from it by the
	/// negated scroll index.
	/// </summary>
	private List<GoodsCommonItemModel> _curGoodList;
	public List<GoodsCommonItemModel> CurGoodList { get { return _curGoodList; } }


	/// <summary>
	/// Set from the paving type's display_channel_number in SetCurPave; a value above 1 turns on
	/// the multi-channel path in CurProduct and SetChannelPage.
	/// </summary>
	private int _curChannelNum;        //频道数量
	/// <summary>
	/// Advanced by CurProduct, and reset to 0 by SetCurPave and SetChannelPage when the channel
	/// count no longer covers it.
	/// </summary>
	public int _curChannelIndex;       //当前要选择的频道角标，修改此数值会同时选择对应频道
	#endregion

	#region 铺贴

	private Material _curMaterial;
	public Material CurMaterial
	{
		get { return _curMaterial; }
		set { _curMaterial = value; }
	}

	public bool IsFirst{
		set{ _isFirst = value; }
		get{ return _isFirst; }
	}
	#endregion

	#region 方法
	protected override void SetWindowID()
	{
		ID = ViewID.ViewID_Main;
	}

	/// <summary>
	/// Instance and the logout handler are set before the containers are built. The lookups in
	/// InitContainer dereference FindChild results directly, so the named child objects must exist.
	/// </summary>
	protected override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		Instance = this;
		ModelManager.onLogoutEvent += OnCloseWindow;
		InitContainer();
	}

	/// <summary>
	/// Runs after Awake, so the containers exist when the product and area callbacks fill them. The
	/// first product query uses the current search string and class, which are empty and null
	/// unless CatalogButtonAction ran first.
	/// </summary>
	void Start()
	{
		//注册铺贴撤销回调
		UndoCommandManager.Instance.onUndoStateChanged += OnSetUndoButtonStatue;
		ModelManager.GetFilterProducts( _curSearchStr, _curGoodsClass, allproducts =>
		{
			InitProductList( allproducts );
		} );
		InitAreaList();

		AppConfig.IsAutoRotateCamera = false;
	}

	/// <summary>
	/// Reactivates the shared room root each time this view is enabled, so the room shows beneath
	/// it.
	/// </summary>
	void OnEnable()
	{
		if( AppConfig.RoomRoot.gameObject.activeSelf == false )
			AppConfig.RoomRoot.gameObject.SetActive( true );
	}
	#endregion

	#region 初始化容器

	/// <summary>
	/// Each step finds one screen region by child name and caches its tweens and widgets. The undo,
	/// adjust and home buttons are cached here too, so the click handlers rely on all five steps
	/// having run.
	/// </summary>
	private void InitContainer()
	{
		InitLeftContainer();
		InitRightContainer();
		InitLeftBottomContainer();
		InitOtherContainer();
		InitAreaContainer();
	}

	#region 左侧容器（商品）

	private Transform _leftTrans;

	private TweenPosition _leftPosTween;
	private TweenAlpha _leftAlphaTween;

	private ViewWidget _catalog_Title_Button;
	private UILabel _catalog_list_title;

	/// <summary>
	/// Caches the product panel's tweens, which SwitchChangeUI plays, and hooks the catalog title,
	/// whose label CatalogButtonAction rewrites.
	/// </summary>
	private void InitLeftContainer()
	{
		_leftTrans = GameUtility.FindChild( transform, "Left_Container" ).transform;
		_leftPosTween = _leftTrans.GetComponent<TweenPosition>();
		_leftAlphaTween = _leftTrans.GetComponent<TweenAlpha>();

		// Title
		_catalog_Title_Button = GetWidget( "Catalog_Title_Button" );
		if( _catalog_Title_Button != null )
		{
			_catalog_Title_Button.OnMouseClick = OnProTitleButtonClick;
			_catalog_list_title = _catalog_Title_Button.GetComponentInChildren<UILabel>();
		}
	}
	#endregion

	#region 右侧容器（铺贴）

	private Transform _curPaveTrans;

	private TweenPosition _curPavePosTween;
	private TweenAlpha _curPaveAlphTween;

	private ViewWidget Pave_Title_Widget;
	private UILabel _curPaveNameLabel;
	private GameObject _curPaveArrow;
	private UITexture _curPaveTexture;

	private TweenScale _channelTween;
	private UISprite _channelBorder;
	private UIGrid _channelGrid;
	private ChannelItem[] _channels;
	private bool _isChannelShow;


	/// <summary>
	/// Caches the paving panel: its tweens, the title with the arrow and name label used by
	/// SetCurPave, the preview texture and the channel widget. _channels is taken in hierarchy
	/// order from the grid, and the channel code indexes slots 0 to 3 in it.
	/// </summary>
	private void InitRightContainer()
	{
		_curPaveTrans = GameUtility.FindChild( transform, "Right_Container" ).transform;
		_curPavePosTween = _curPaveTrans.GetComponent<TweenPosition>();
		_curPaveAlphTween = _curPaveTrans.GetComponent<TweenAlpha>();

		//Title
		Pave_Title_Widget = GetWidget( "Pave_Title_Widget" );
		if( Pave_Title_Widget != null )
		{
			Pave_Title_Widget.OnMouseClick = OnPaveTitleButtonClick;
			// GetComponentInChildren also searches the widget's own object, so the first sprite
			// found there or below is treated as the arrow.
			_curPaveArrow = Pave_Title_Widget.GetComponentInChildren<UISprite>().gameObject;
			_curPaveNameLabel = Pave_Title_Widget.GetComponentInChildren<UILabel>();
		}

		_curPaveTexture = GameUtility.FindChild( _curPaveTrans, "Cur_Pave_Texture" ).GetComponent<UITexture>();
		_channelTween = GameUtility.FindChild( _curPaveTrans, "Bottom_Pave_Channel_Widget" ).GetComponent<TweenScale>();
		_channelBorder = GameUtility.FindChild( _channelTween.transform, "Bottom_Pave_Channel_Bg" ).GetComponent<UISprite>();

		_channelGrid = GameUtility.FindChild( _channelTween.transform, "Pave_Channel_Grid" ).GetComponent<UIGrid>();
		_channels = _channelGrid.GetComponentsInChildren<ChannelItem>();
	}

	#endregion


	#region 顶部三个按钮
	private Transform _bottomTrans;

	private TweenPosition _bottomPosTween;
	private TweenAlpha _bottomAlphTween;

	private UISprite _bottomBorder;
	private UISprite _bottomBg;
	private ViewWidget _shareButton;
	private ViewWidget _settingButton;
	private ViewWidget _moreButton;

	/// <summary>
	/// Besides the share, settings and more buttons, this also hooks the undo, move, rotate and gap
	/// buttons.
	/// </summary>
	private void InitOtherContainer()
	{
		_bottomTrans = GameUtility.FindChild( transform, "Other_Widget" ).transform;
		_bottomPosTween = _bottomTrans.GetComponent<TweenPosition>();
		_bottomAlphTween = _bottomTrans.GetComponent<TweenAlpha>();

		_shareButton = GetWidget( "Share_Btn" );
		if( _shareButton != null )
		{
			_shareButton.OnMouseClick = OnShareButtonClick;
		}

		_settingButton = GetWidget( "Setting_Btn" );
		if( _settingButton != null )
		{
			_settingButton.OnMouseClick = OnSettingButtonClick;
		}

		_moreButton = GetWidget( "More_Btn" );
		if( _moreButton != null )
		{
			_moreButton.OnMouseClick = OnMoreButtonClick;
		}



		// 撤销按钮
		_undoButton = GetWidget( "Undo_Btn" );
		if( _undoButton != null )
		{
			_undoIcon = _undoButton.GetComponent<UISprite>();

			_undoButton.OnMouseClick = OnUndoButtonClick;
			_undoUIButton = _undoButton.GetComponent<UIButton>();
			// The undo button starts disabled and is switched on only by OnSetUndoButtonStatue
			// when the undo manager reports a change.
			_undoUIButton.isEnabled = false;
		}

		// 移动铺贴砖块
		_moveButton = GetWidget( "Move_Btn" );
		if( _moveButton != null )
		{
			_moveButton.OnMouseClick = OnMoveToggleClick;
		}

		// 旋转铺贴砖块
		_rotateButton = GetWidget( "Rotate_Btn" );
		if( _rotateButton != null )
		{
			_rotateButton.OnMouseClick = OnRotateToggleClick;
		}

		// 铺贴缝
		_brickButton = GetWidget( "Brick_Btn" );
		if( _brickButton != null )
		{
			_brickButton.OnMouseClick = OnBrickToggleClick;
		}
	}
	#endregion



	#region 左下角（退出&全屏&效果图预览）

	private Transform _leftRightTrans;
	private Transform _leftBottom_HomeWidget_Trans = null;
	private Transform _leftBottom_OtherWidget_Trans = null;
	private Transform _leftBottom_SettingWidget_Trans = null;
	private ViewWidget _exitButton;
	private ViewWidget _blackButton;
	private ViewWidget _fullScreenButton;

	/// <summary>
	/// The cancel-adjust and filter-closing steps below act only if an adjust mode is already set
	/// or a filter view was already created; they match the first steps of OnHomeButtonClick.
	/// </summary>
	private void InitLeftBottomContainer()
	{
		// Home
		_leftBottom_HomeWidget_Trans = GameUtility.FindChild( transform, "Home_Widget" ).transform;
		_homeButton = GetWidget( "Home_Btn" );
		if( _homeButton != null )
		{
			_homeButton.OnMouseClick = OnHomeButtonClick;
		}

		// 全屏
		_fullScreenButton = GetWidget( "FullScreen_Btn" );
		if( _fullScreenButton != null )
		{
			_fullScreenButton.OnMouseClick = OnFullScreenButtonClick;
		}



		if( _curAdjust != AdjustType.Empty )
		{
			CancelAdjust();
		}

		if( !isFirstShowProductCategories )
		{
			ViewManager.Instance.CloseView( ViewID.ViewID_ProductCatalogFilter );
		}

		if( !isFirstShowPaveCategories )
		{
			ViewManager.Instance.CloseView( ViewID.ViewID_PaveFilter );
		}
	}
	#endregion

	#region 右下角（区域）
	private Transform _rightBottomTrans;

	private TweenPosition _rightBottomTransPosTween;
	private TweenAlpha _rightBottomTransAlphTween;

	private UIGrid _areaGridTran;
	private FilterSceneAreaItemToggle[] _areaList;
	private ViewWidget _homeButton;

	/// <summary>
	/// Caches the area panel's tweens and grid; _areaList holds the toggles present at this point,
	/// before InitAreaPrefabList adds more.
	/// </summary>
	private void InitAreaContainer()
	{
		_rightBottomTrans = GameUtility.FindChild( transform, "Area_Widget" ).transform;
		_rightBottomTransPosTween = _rightBottomTrans.GetComponent<TweenPosition>();
		_rightBottomTransAlphTween = _rightBottomTrans.GetComponent<TweenAlpha>();

		_areaGridTran = GameUtility.FindChild( _rightBottomTrans, "Area_Grid" ).GetComponent<UIGrid>();
		_areaList = _areaGridTran.GetComponentsInChildren<FilterSceneAreaItemToggle>();
	}

	#endregion

	#endregion

	#region 调整场景（移动、旋转、缝隙）
	/// <summary>
	/// Tint for the move and rotate buttons while their mode is on; _notActiveColor is the white
	/// used when the mode is off.
	/// </summary>
	private Color32 _activeColor = new Color32( 237, 61, 63, 255 );
	private Color32 _notActiveColor = new Color32( 255, 255, 255, 255 );
	private Color32 _disableColor = new Color32( 119, 119, 119, 255 );

	private ViewWidget _moveButton;
	private ViewWidget _rotateButton;
	private ViewWidget _brickButton;


	#region 撤销按钮

	private ViewWidget _undoButton;
	private UIButton _undoUIButton;
	private UISprite _undoIcon;

	/// <summary>
	/// Called by the undo manager with whether an undo is available; the null check covers a view
	/// without an Undo_Btn widget.
	/// </summary>
	private void OnSetUndoButtonStatue( bool isActive )
	{
		if( _undoUIButton != null )
		{
			_undoUIButton.isEnabled = isActive;
		}
	}


	#endregion

	#region Event

	#region 切换效果界面的切换

	/// <summary>
	/// Plays all four region tweens forward for true and backward for false, so the left, right,
	/// top and area panels always move together.
	/// </summary>
	private void SwitchChangeUI( bool isShow )
	{
		if( isShow )
		{
			_leftPosTween.PlayForward();
			_leftAlphaTween.PlayForward();

			_curPavePosTween.PlayForward();
			_curPaveAlphTween.PlayForward();

			_bottomPosTween.PlayForward();
			_bottomAlphTween.PlayForward();

			_rightBottomTransPosTween.PlayForward();
			_rightBottomTransAlphTween.PlayForward();
		}
		else
		{
			_leftPosTween.PlayReverse();
			_leftAlphaTween.PlayReverse();

			_curPavePosTween.PlayReverse();
			_curPaveAlphTween.PlayReverse();

			_bottomPosTween.PlayReverse();
			_bottomAlphTween.PlayReverse();

			_rightBottomTransPosTween.PlayReverse();
			_rightBottomTransAlphTween.PlayReverse();
		}


	}
	#endregion

	#region 首页

	/// <summary>
	/// Clears any active adjust mode and closes whichever filter views were created, then closes
	/// the room scene. Only when the close callback runs is the home view created and refreshed and
	/// this view closed.
	/// </summary>
	private void OnHomeButtonClick( ViewWidget eventObj )
	{
		if( _curAdjust != AdjustType.Empty )
		{
			CancelAdjust();
		}

		if( !isFirstShowProductCategories )
		{
			ViewManager.Instance.CloseView( ViewID.ViewID_ProductCatalogFilter );
		}

		if( !isFirstShowPaveCategories )
		{
			ViewManager.Instance.CloseView( ViewID.ViewID_PaveFilter );
		}

		AppConfig.CurrentRoomSceneInstance.Close( () =>
		{
			ViewManager.Instance.CreateView( ViewID.ViewID_Home );
			ViewHome.Instance.Refresh();

			ViewManager.Instance.CloseView( ViewID.ViewID_Main );
		} );
	}

	#endregion

	#region 分享界面

	/// <summary>
	/// When the scene supports panorama sharing, the panels are tweened forward before the save
	/// view opens, and CancelSave reverses them. Otherwise the scheme preview opens and the panels
	/// stay where they are.
	/// </summary>
	private void OnShareButtonClick( ViewWidget eventObj )
	{
		if( AppConfig.CurrentRoomSceneInstance.IsSupportPanoShare() )
		{
			SwitchChangeUI( true );

			ViewManager.Instance.CreateView( ViewID.ViewID_Save );
		}
		else
		{
			ViewManager.Instance.CreateView( ViewID.ViewID_SchemePreview );
		}
	}

	public void CancelSave()
	{
		SwitchChangeUI( false );
	}

	/// <summary>
	/// Plays the panels forward, the same direction used when the save and settings views open.
	/// </summary>
	public void ShowUI()
	{
		SwitchChangeUI( true );
	}

	#endregion


	#region 设置界面

	private void OnSettingButtonClick( ViewWidget eventObj )
	{
		SwitchChangeUI( true );

		ViewManager.Instance.CreateView( ViewID.ViewID_Settings );
	}
	#endregion

	#region MoreButton

	private void OnMoreButtonClick( ViewWidget eventObj )
	{
		SwitchChangeUI( true );
	}
	#endregion

	/// <summary>
	/// Pairs with OnSettingButtonClick: it reverses the panel tweens and closes the settings view.
	/// </summary>
	public void CloseSettingsWindow()
	{
		SwitchChangeUI( false );

		ViewManager.Instance.CloseView( ViewID.ViewID_Settings );
	}



	#endregion

	#region 淡入淡出

	/// <summary>
	/// True means the next click plays the panels forward and starts camera auto-rotation. The flag
	/// flips after each click, so clicks alternate between forward with rotation and reverse
	/// without it.
	/// </summary>
	private bool _isFullScreenFlag = true;

	private void OnFullScreenButtonClick( ViewWidget eventObj )
	{
		if( _isFullScreenFlag )
		{
			setAdjustAutoRotateCamera( true );
			SwitchChangeUI( true );
		}
		else
		{
			setAdjustAutoRotateCamera( false );
			SwitchChangeUI( false );
		}

		_isFullScreenFlag = !_isFullScreenFlag;
	}


	#endregion

	#region 缝隙按钮

	#region Event

	/// <summary>
	/// Toggles gap mode and opens the brick filter view on every click, including the click that
	/// turns gap mode off.
	/// </summary>
	private void OnBrickToggleClick( ViewWidget eventObj )
	{
		// 调整缝隙__开
		AdjustScene( AdjustType.Brick );
		ViewManager.Instance.CreateView( ViewID.ViewID_BrickFilter );
	}
	#endregion

	#endregion

	#region 旋转按钮

	#region Event

	private void OnRotateToggleClick( ViewWidget eventObj )
	{
		// 调整旋转__开
		AdjustScene( AdjustType.Rotate );
	}

	#endregion

	#endregion

	#region 偏移按钮

	#region Event

	private void OnMoveToggleClick( ViewWidget eventObj )
	{
		// 调整偏移__开
		AdjustScene( AdjustType.Move );
	}

	#endregion

	#endregion

	#region 撤销按钮

	#region Event
	/// <summary>
	/// Any active adjust mode is reset first, so its AppConfig flag and icon are off before the
	/// undo is applied.
	/// </summary>
	private void OnUndoButtonClick( ViewWidget eventObj )
	{
		if( _curAdjust != AdjustType.Empty )
		{
			CancelAdjust();
		}

		UndoCommandManager.Instance.Undo();
	}
	#endregion

	#endregion

	/// <summary>
	/// _curAdjust names the one active mode and _isAdjust says whether any mode is active;
	/// AdjustScene, SetAdjust and CancelAdjust keep the two in step.
	/// </summary>
	private AdjustType _curAdjust;
	private bool _isAdjust = false;
	/// <summary>
	/// Clicking the active mode turns it off. Clicking another mode resets the active one and turns
	/// the new one on, leaving _isAdjust true. For example, with Move on, a Rotate click clears the
	/// tile offset flag and the move tint, then sets the rotation flag and tints rotate.
	/// </summary>
	private void AdjustScene( AdjustType type )
	{
		if( _isAdjust )
		{
			if( _curAdjust == type )   // type 传入与 当前 为同一个
			{
				SetAdjust( type, false );
				_isAdjust = false;
			}
			else    // type 传入与 当前 不是同一个   
			{
				ResetAdjust( _curAdjust );   // 关闭当前使用的type
				SetAdjust( type, true );      //开启新type
			}
		}
		else
		{
			SetAdjust( type, true );
			_isAdjust = true;
		}
	}

	/// <summary>
	/// Applies one mode's on or off state, then records it: on makes it the current mode and off
	/// sets Empty. An unlisted type changes no flag but still updates _curAdjust.
	/// </summary>
	private void SetAdjust( AdjustType type, bool isAdjust )
	{
		switch( type )
		{
			case AdjustType.Brick:
				AdjustBrick( isAdjust );
				break;
			case AdjustType.Rotate:
				AdjustRotate( isAdjust );
				break;
			case AdjustType.Move:
				AdjustMove( isAdjust );
				break;
			default:
				break;
		}

		if( isAdjust )
		{
			_curAdjust = type;
		}
		else
		{
			_curAdjust = AdjustType.Empty;
		}
	}

	/// <summary>
	/// Turns off the given mode's flag and icon without touching _curAdjust or _isAdjust; callers
	/// update those themselves.
	/// </summary>
	private void ResetAdjust( AdjustType type )
	{
		switch( type )
		{
			case AdjustType.Move:
				ResetMove();
				break;
			case AdjustType.Rotate:
				ResetRotate();
				break;
			case AdjustType.Brick:
				ResetBrick();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Sets the default color of every UIButton on the move widget to red when on and white when
	/// off.
	/// </summary>
	private void ChangeMoveIconStatus( bool isChange )
	{
		UIButton[] btn = _moveButton.GetComponents<UIButton>();
		foreach( UIButton item in btn )
		{
			if( isChange )
			{
				item.defaultColor = _activeColor;
			}
			else
			{
				item.defaultColor = _notActiveColor;
			}
		}
	}

	private void ChangeRotateIconStatus( bool isChange )
	{
		UIButton[] btn = _rotateButton.GetComponents<UIButton>();
		foreach( UIButton item in btn )
		{
			if( isChange )
			{
				item.defaultColor = _activeColor;
			}
			else
			{
				item.defaultColor = _notActiveColor;
			}
		}
	}

	#region 视角自动旋转

	private void setAdjustAutoRotateCamera( bool isAdjust )
	{
		AppConfig.IsAutoRotateCamera = isAdjust;
	}

	#endregion


	#region 偏移处理

	private void AdjustMove( bool isAdjust )
	{
		AppConfig.IsEnableTileOffset = isAdjust;
		ChangeMoveIconStatus( isAdjust );
	}

	#endregion


	#region 旋转处理

	private void AdjustRotate( bool isAdjust )
	{
		AppConfig.IsEnableTileRotation = isAdjust;
		ChangeRotateIconStatus( isAdjust );
	}

	#endregion


	#region 间隙处理

	/// <summary>
	/// Gap mode has no icon tint, unlike move and rotate; only the AppConfig flag changes.
	/// </summary>
	public void AdjustBrick( bool isAdjust )
	{
		AppConfig.IsEnableTileGap = isAdjust;
	}


	#endregion

	private void ResetMove()
	{
		AppConfig.IsEnableTileOffset = false;
		ChangeMoveIconStatus( AppConfig.IsEnableTileOffset );
	}

	private void ResetRotate()
	{
		AppConfig.IsEnableTileRotation = false;
		ChangeRotateIconStatus( AppConfig.IsEnableTileRotation );
	}

	private void ResetBrick()
	{
		AppConfig.IsEnableTileGap = false;
	}

	private void OnTransparentButtonClick( ViewWidget eventObj )
	{
		CloseWindowBrick();
	}

	/// <summary>
	/// Ends the paving adjustment, then hides the full-screen button 0.1 seconds later through
	/// Invoke. Invoke finds TurnOffTransparentButton by its string name, so renaming that method
	/// breaks this call.
	/// </summary>
	public void CloseWindowBrick()
	{
		Singleton<PavingManager>.Instance.OnAdjustEnded();

		Invoke( "TurnOffTransparentButton", 0.1f );
	}

	/// <summary>
	/// Resets whatever mode is active and clears both state fields, so the next AdjustScene call
	/// starts from off.
	/// </summary>
	public void CancelAdjust()
	{
		ResetAdjust( _curAdjust );
		_curAdjust = AdjustType.Empty;
		_isAdjust = false;
	}

	private void TurnOffTransparentButton()
	{
		_fullScreenButton.gameObject.SetActive( false );
	}

	public void TurnOnTransparentButton()
	{
		_fullScreenButton.gameObject.SetActive( true );
	}
	#endregion

	#region 商品分类

	/// <summary>
	/// Each flag stays true until its filter view is first created. After that, clicks reuse the
	/// existing view's tweens and the home button closes it.
	/// </summary>
	private bool isFirstShowProductCategories = true;
	private bool isFirstShowPaveCategories = true;

	#region Event


	/// <summary>
	/// The first click creates the catalog filter view; later clicks call SwitchTweeners(true) on
	/// its existing instance instead.
	/// </summary>
	private void OnProTitleButtonClick( ViewWidget eventObj )
	{
		if( isFirstShowProductCategories )
		{
			ViewManager.Instance.CreateView( ViewID.ViewID_ProductCatalogFilter );
			isFirstShowProductCategories = false;
		}
		else
		{
			ViewProductCatalogFilter.Instance.SwitchTweeners( true );
		}
	}
	#endregion

	private string _productCategory;
	private string _nullProductPrompt;
	/// <summary>
	/// A null class leaves the title label null and queries products with no class. The chosen
	/// class is stored so later queries keep it, and the list is rebuilt when the product callback
	/// returns.
	/// </summary>
	public void CatalogButtonAction( GoodsClassItemModel goodClass )
	{
		string titleName = null;

		if( goodClass == null )
		{

		}
		else
		{
			titleName = goodClass.stc_name;
		}

		_catalog_list_title.text = titleName;
		GameUtility.LabelWarp( _catalog_list_title, titleName );

		_curGoodsClass = goodClass;
		//只根据分类过滤商品
		ModelManager.GetFilterProducts( _curSearchStr, goodClass, products =>
		{
			InitProductList( products );
		} );
	}

	/// <summary>
	/// Forward shows the black button at once and unhooks the hide callback. Reverse unhooks the
	/// show callback and hooks the hide callback, so the button disappears only when tweenerA
	/// finishes playing back. Only tweenerA's finish event is used; tweenerB just plays alongside
	/// it.
	/// </summary>
	private void TweenPlay( bool isForward, UITweener tweenerA, UITweener tweenerB = null )
	{
		if( isForward )
		{
			EventDelegate.Remove( tweenerA.onFinished, TurnOffWindowButton );
			TurnOnWindowButton();

			tweenerA.PlayForward();
			if( tweenerB != null )
			{
				tweenerB.PlayForward();
			}
		}
		else
		{
			EventDelegate.Remove( tweenerA.onFinished, TurnOnWindowButton );
			EventDelegate.Add( tweenerA.onFinished, TurnOffWindowButton );

			tweenerA.PlayReverse();
			if( tweenerB != null )
			{
				tweenerB.PlayReverse();
			}
		}
	}

	private bool _isFirst = true;
	void TurnOnWindowButton()
	{
		_blackButton.gameObject.SetActive( true );
	}

	public void TurnOffWindowButton()
	{

		_blackButton.gameObject.SetActive( false );
	}

	#endregion

	#region 铺贴选择

	#region Event

	private void OnPaveTitleButtonClick( ViewWidget eventObj )
	{
		// The pave filter is created with the first product picked (InitCurPave).
		if( !isFirstShowPaveCategories )
		{
			ViewPaveFilter.Instance.SwitchTweeners( true );
		}
	}
	#endregion

	/// <summary>
	/// Handler for the logout event registered in InitWindowOnAwake; it closes this view by its own
	/// ID.
	/// </summary>
	private void OnCloseWindow()
	{
		ViewManager.Instance.CloseView( ID );
	}

	#endregion



	#region 获取商品列表
	private string _curSearchStr = string.Empty;
	private GoodsClassItemModel _curGoodsClass;

	/// <summary>
	/// The scroller counts indices downward from 0: five goods give minIndex -4 and maxIndex 0, and
	/// an empty list gives minIndex 1. The list is stored before initialization so InitializeItem
	/// can read from it.
	/// </summary>
	public void InitProductList( List<GoodsCommonItemModel> goodList, Action callback = null )
	{
		_curGoodList = goodList;
		_productsContent.minIndex = -goodList.Count + 1;
		_productsContent.maxIndex = 0;
		_productsContent.InitializeProduct( goodList, callback );
		_productsContent.onInitializeItem = InitializeItem;
	}

	private void InitializeItem( Transform go, int realIndex )
	{
		// realIndex runs from 0 down to minIndex, so product -realIndex is shown.
		go.GetComponent<ProductItem>().SetProtuct( _curGoodList[-realIndex], -realIndex );
	}

	#endregion

	#region 获取区域列表

	public void InitAreaList()
	{
		// Area toggles are built only when the callback returns at least one area; a null or empty
		// list leaves the grid unchanged.
		PavingAreaUtility.GetAreaList( sceneAreaList =>
		{
			if( sceneAreaList != null && sceneAreaList.Count > 0 )
			{
				InitAreaPrefabList( sceneAreaList );
			}
		} );
	}

	/// <summary>
	/// Loads the toggle prefab from Resources and spawns one per area under the grid. The first
	/// toggle is selected and remembered as current and the rest start off. Each toggle gets its
	/// area model and click handler, and then the grid is told to reposition.
	/// </summary>
	private void InitAreaPrefabList( List<SceneAreaItemModel> sceneAreaList )
	{
		string path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.ItemID_AreaToggle];
		GameObject go = Resources.Load<GameObject>( path );

		int spawnCount = sceneAreaList.Count;
		GameUtility.InstantiatePrefabList( spawnCount, _areaGridTran.transform, go,
			( obj, index ) =>
			{
				FilterSceneAreaItemToggle areaItem = obj.GetComponent<FilterSceneAreaItemToggle>();
				if( index == 0 )
				{
					_curSceneAreaItemToggle = areaItem;
					areaItem.Value = true;
				}
				else
				{
					areaItem.Value = false;
				}
				areaItem.SceneAreaItemModel = sceneAreaList[index];
				areaItem.OnMouseClick = OnSceneAreaItemToggleClick;
			} );

		_areaGridTran.GetComponent<UIGrid>().repositionNow = true;
	}

	#endregion

	#region 切换区域

	private FilterSceneAreaItemToggle _curSceneAreaItemToggle;
	/// <summary>
	/// Keeps one toggle selected: the previous one is switched off unless it is the one clicked.
	/// The clicked area's transform becomes the current area in AppConfig.
	/// </summary>
	private void OnSceneAreaItemToggleClick( FilterSceneAreaItemToggle eventObj )
	{
		AppConfig.IsEnableMoveAreaShow = true;// 是否开启移动动画(切换区域的效果),防止展开筛选条件框后操作失败
		if( _curSceneAreaItemToggle != null && _curSceneAreaItemToggle != eventObj )
		{
			_curSceneAreaItemToggle.Value = false;
		}
		_curSceneAreaItemToggle = eventObj;
		AppConfig.CurrentAreaTransform = eventObj.SceneAreaItemModel.AreaTransform;
	}

	#endregion

	#region 铺贴控制

	/// <summary>
	/// On the first call the pave filter view is created and given _curProduct, which the
	/// CurProduct setter has just set to this product. Later calls hand the product to the existing
	/// instance.
	/// </summary>
	private void InitCurPave( GoodsCommonItemModel product )
	{
		if( isFirstShowPaveCategories )
		{
			ViewManager.Instance.CreateView( ViewID.ViewID_PaveFilter );
			ViewPaveFilter.Instance.Product = _curProduct;
			isFirstShowPaveCategories = false;
		}
		else
		{
			ViewPaveFilter.Instance.Product = product;
		}
	}

	/// <summary>
	/// canClick decides whether the title opens the pave filter and shows its arrow. The texture is
	/// fitted to size 70 and the paving type is stored in PavingManager before the channels are
	/// laid out.
	/// </summary>
	public void SetCurPave( Texture2D tex, PavingTypeItemModel currentPavingType, bool canClick )
	{
		if( !canClick )
		{
			Pave_Title_Widget.OnMouseClick = null;
			_curPaveArrow.SetActive( false );
		}
		else
		{
			Pave_Title_Widget.OnMouseClick = OnPaveTitleButtonClick;
			_curPaveArrow.SetActive( true );
		}

		GameUtility.AdjustImageSize( 70, tex, _curPaveTexture );

		_curPaveNameLabel.text = currentPavingType.name;
		GameUtility.LabelWarp( _curPaveNameLabel, currentPavingType.name );

		PavingManager.PavingTypeItem = currentPavingType;

		// int.Parse throws on text that is not a whole number, so display_channel_number must hold
		// one.
		_curChannelNum = int.Parse( currentPavingType.display_channel_number );    //频道数量
		if( _curChannelNum > 1 )
		{
			// If the saved index no longer fits, SetChannelPage resets it. Going from four
			// channels at index 3 to two channels gives 3 > 1, so the index returns to 0 and
			// channel 0 is toggled on.
			if( _curChannelIndex > _curChannelNum - 1 )
			{
				SetChannelPage( true );
			}
			else
			{
				SetChannelPage( false );
			}

			///展开频道按钮
			if( !_isChannelShow )
			{
				_channelTween.PlayForward();
				_isChannelShow = true;
			}
		}
		else
		{
			///关闭频道按钮
			if( _isChannelShow )
			{
				_channelTween.PlayReverse();
				_isChannelShow = false;
			}

			// With one channel or none, slot 0 of the four gets the current product and becomes
			// the selected index, and the other slots are cleared.
			for( int i = 0; i < 4; i++ )
			{
				if( i == 0 )
				{
					_channels[i].Product = _curProduct;
					_curChannelIndex = i;
				}
				else
				{
					_channels[i].Product = null;
				}
			}
		}
	}

	/// <summary>
	/// Sizes the channel border, fixes the selected index, then shows and fills or hides each of
	/// the four slots.
	/// </summary>
	private void SetChannelPage( bool changeIndex )
	{
		// The border fits the visible rows plus 25: a cell height of 60 with 3 channels gives 205.
		float height = _channelGrid.cellHeight * _curChannelNum + 25.0f;    //域边高度
		_channelBorder.height = ( int )height;

		for( int i = 0; i < 4; i++ )
		{
			// When the index is already 0, or changeIndex forces it to 0, only slot 0's toggle is
			// set on. Otherwise the current toggle is left as it is.
			if( _curChannelIndex == 0 )
			{
				if( i == 0 )
				{
					_channels[0].Toggle.value = true;
				}
			}
			else
			{
				if( changeIndex )
				{
					if( i == 0 )
					{
						_channels[0].Toggle.value = true;
					}
					_curChannelIndex = 0;
				}

			}

			if( i < _curChannelNum )
			{
				if( !_channels[i].gameObject.activeSelf )
				{
					_channels[i].gameObject.SetActive( true );
				}

				// Common-use products fill only empty visible channels, keeping the products
				// placed earlier by CurProduct. A product of another kind overwrites every visible
				// channel.
				if( _isCommonUse )       //如果是同一类商品(通用类)
				{
					if( _channels[i].Product == null )
					{
						_channels[i].Product = _curProduct;
					}
				}
				else         //如果不是同一个类目                 
				{
					_channels[i].Product = _curProduct;
				}
			}
			else
			{
				// Slots beyond the count are hidden, lose their product and are untoggled, so a
				// later larger count starts them empty.
				if( _channels[i].gameObject.activeSelf )
				{
					_channels[i].gameObject.SetActive( false );
					_channels[i].Product = null;
				}

				if( _channels[i].Toggle.value )
				{
					_channels[i].Toggle.value = false;
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Removes the logout and undo handlers so a destroyed view is not called.
	/// </summary>
	private void OnDestroy()
	{
		ModelManager.onLogoutEvent -= OnCloseWindow;
		UndoCommandManager.Instance.onUndoStateChanged -= OnSetUndoButtonStatue;
	}
}
