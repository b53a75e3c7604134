using System.Collections.Generic;
using com.quavalia.vroom;
using ViewFrame;
using UnityEngine;

/// <summary>
/// Product list entry that also acts as an NGUI style drag source, so a product can be dragged out
/// of the list onto a surface for tiling.
/// </summary>
public class ProductItem : MonoBehaviour
{
    public enum Restriction
    {
        None,
        Horizontal,
        Vertical,
        PressAndHold,
    }

    /// <summary>
    /// Start resets this to Horizontal, so an inspector value is overwritten at runtime.
    /// </summary>
    public Restriction restriction = Restriction.Horizontal;
    /// <summary>
    /// List of currently selected items. Can use 'UIDragDropItem.draggedItem' in Update() functions on individual items.
    /// </summary>

    static public List<ProductItem> draggedItems = new List<ProductItem>();

    /// <summary>
    /// Whether a prefab will be instantiated when the drag operation begins (as opposed to moving the actual object).
    /// If you move the actual object, it's recommended that you disable all other colliders on the panel.
    /// If you don't, it's possible that OnDrop notification won't be sent to the drop target.
    /// </summary>

    public bool _cloneOnDrage = false;

    /// <summary>
    /// How long to wait before starting the drag operation after the mouse/touch is pressed down on this object.
    /// It's recommended that you make it slightly larger than '_defaultDragThreshold' in UICamera.
    /// </summary>

    [HideInInspector]
    public float _pressAndHoldDelay = 1f;

    protected Transform mTrans;                     // This object's transform
    protected Transform mParent;                    // Parent object's transform
    protected Collider mCollider;                   // Object's collider
    protected Collider2D mCollider2D;               // Object's 2D collider
    protected UIButton mButton;                 // Button or its parent (in case of a UIButton this refers to itself)
    protected UIRoot mRoot;                     // Parent root
    protected UIGrid mGrid;                     // Parent grid
    protected UITable mTable;                       // Parent table
    protected float mDragStartTime;             // Time when the drag started
    protected UIDragScrollView mDragScrollView;     // Attached drag scroll view component
    protected bool mPressed = false;                // Whether the object is currently pressed down
    protected bool mDragging = false;               // Whether the object is being dragged
    protected UICamera.MouseOrTouch mTouch = null;              // The touch that's dragging this item

    public bool _interactable = true;

    ///////////////////////////////////////
	// productitem
	///////////////////////////////////////
	private GoodsCommonItemModel _product;
    private bool _value;

    private ViewFrame.ViewWidget _detailButton;
    private UILabel _nameLabel;
    private UITexture _productTexture;
    private GameObject _border;
    [SerializeField]
    private Material _material;

    /// <summary>
    /// Setting Value to false hides the border; setting true only stores the flag, so TurnOn must
    /// be called to show it.
    /// </summary>
    public bool Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            if(!_value)
            {
                TurnOff();
            }
        }
    }

    public UILabel NameLabel
    {
        get
        {
            return _nameLabel;
        }
    }
    /// <summary>
    /// Private, but reachable on a clone because access in C# is per type, which StartDragging
    /// relies on.
    /// </summary>
    UITexture ProductTexture
    {
        get
        {
            return _productTexture;
        }
    }

    void Awake()
	{
        mTrans = transform;
        mCollider = gameObject.GetComponent<Collider>();
        mCollider2D = gameObject.GetComponent<Collider2D>();
        // Children named Title and Pic are required; a missing one throws here. Border may be
        // absent.
        _nameLabel = GameUtility.FindChild(transform, "Title").GetComponent<UILabel>();
        _productTexture = GameUtility.FindChild(transform, "Pic").GetComponent<UITexture>();
        _border = GameUtility.FindChild(transform, "Border");
        if (_border != null)
        {
            _border.SetActive(false);
        }
		
		UIEventListener.Get(gameObject).onClick = OnProductClick;
	}
	
    void Start()
	{
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
        restriction = Restriction.Horizontal;
	}	
	
	
	/// <summary>
	/// The placeholder thumbnail is shown until the asynchronous thumbnail arrives.
	/// </summary>
	public void SetProtuct(GoodsCommonItemModel product, int index)
	{
		_product = product;
		_nameLabel.text = product.goods_name;
        GameUtility.LabelWarp(_nameLabel, _nameLabel.text, null);
		_productTexture.mainTexture = Global.Thumbnail;
		product.GetThumbnail(tex => {
            if (tex == null)
            {
                _productTexture.material = _material;
                return;
            }
            // An 8x8 texture is treated like a missing one and keeps the fallback material without
            // resizing.
            if (tex.width == 8 && tex.height == 8)
            {
                _productTexture.material = _material;
                return;
            }
            // Near square images (sides differ by under 10 pixels, e.g. 120x128) use the fallback
            // material; others render with none.
            if (Mathf.Abs(tex.width - tex.height) < 10)
            {
                _productTexture.material = _material;
            }
            else
            {
                _productTexture.material = null;
            }
            GameUtility.AdjustImageSize(84, tex, _productTexture);
        });

        _productTexture.depth = 3;
        // On the first fill of the list the item at index 0 selects itself, and the flag is
        // cleared so this happens once.
        if (ViewMain.Instance.IsFirst && index == 0)
        {
            OnProductClick(gameObject);
            ViewMain.Instance.IsFirst = false;
        }

        // Rebuilt items re-show the border for the current product when the stored toggle is not
        // marked selected.
        if (ViewMain.Instance.CurProduct == product  && !ViewMain.Instance.CurProductToggle.Value)
        {
            TurnOn();
            _value = true;
        }
	}
	

    /// <summary>
    /// Event selection listener.
    /// </summary>

    void OnProductClick(GameObject go)
    {
        // Right clicks (touch ID -2) never change selection.
        if (UICamera.currentTouchID == -2)
            return;
        if(ViewMain.Instance.CurProductToggle != null)
        {
            //Toggle first hit event  CurProduct can't be null must be have a mainItem
            if (ViewMain.Instance.CurProduct != null)
            {
                // Selecting a different product clears the previous toggle's border before this
                // item becomes current.
                if(ViewMain.Instance.CurProduct != _product)
                {
                    ViewMain.Instance.CurProductToggle.Value = false;
                    ViewMain.Instance.CurProductToggle = this;
                    ViewMain.Instance.CurProduct = _product;
                    TurnOn();
                }
                else
                {
                    //if have Triggered Toggle Update CurProduct is okay
                    ViewMain.Instance.CurProduct = _product;
                }
            }
        }
        else
        {
            //sometime CurMainItemToggle can be Null
            ViewMain.Instance.CurProductToggle = this;
            ViewMain.Instance.CurProduct = _product;
            TurnOn();
        }
        
    }
    void TurnOn()
    {
        if (_border != null)
            _border.SetActive(true);
        _value = true;
    }
    void TurnOff()
    {
        if (_border != null)
            _border.SetActive(false);
        _value = false;
    }
    void OnEnable() {}

    void OnDisable()
    {
        if (mDragging)
            StopDragging(UICamera.hoveredObject);
    }

    void OnPress (bool isPressed)
    {
        if (!_interactable)
            return;
		// Right (-2) and middle (-3) mouse presses do not arm a drag.
		if (UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3)
        {
            return;
        }

        if (isPressed)
        {
            if (!mPressed)
            {
                mTouch = UICamera.currentTouch;
                // The drag may begin only after the hold delay, measured in real time so time
                // scale does not affect it.
                mDragStartTime = RealTime.time + _pressAndHoldDelay;
                mPressed = true;
            }
        }
        else if (mPressed && mTouch == UICamera.currentTouch)
        {
            mPressed = false;
            mTouch = null;
        }
    }

    void Update()
    {
        // Press-and-hold drags start here, from Update, rather than from OnDragStart.
        if (restriction == Restriction.PressAndHold &&
            mPressed &&
            !mDragging &&
            mDragStartTime < RealTime.time)
        {
            StartDragging();
        }
    }
   
    #region OnDrag

    /// <summary>
    /// Start the drag event and perform the drag operation.
    /// </summary>
    void OnDragStart()
    {
        if (!_interactable)
            return;
        if (!enabled || mTouch != UICamera.currentTouch)
        {
            return;
        }

        if (restriction != Restriction.None)
        {
            if (restriction == Restriction.Horizontal)
            {
                Vector2 totalDelta = mTouch.totalDelta;
                // Horizontal: a slope above sin(60°)≈0.866 or below -0.866 counts as vertical, so
                // the list scroll handles it instead. A zero x yields infinity or NaN; NaN passes
                // both tests and drags.
                if (totalDelta.y / totalDelta.x > Mathf.Sin(Mathf.PI / 3f) || totalDelta.y / totalDelta.x < Mathf.Sin(-Mathf.PI / 3f))
                {
                    return;
                }
             }
            else if (restriction == Restriction.Vertical)
            {
                Vector2 totalDelta = mTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
                    return;
            }
            else if (restriction == Restriction.PressAndHold)
            {
                return;
            }
        }

        // Dragging a product also selects it.
        OnProductClick(gameObject);
        StartDragging();
    }

    /// <summary>
    /// Start the dragging operation.
    /// </summary>

    void StartDragging()
    {
        if (!_interactable)
            return;
        if (!mDragging)
        {
            if (_cloneOnDrage)
            {
                // With cloning the original stays in the list and the copy receives the live
                // touch, so the drag continues on the clone without a new press.
                mPressed = false;
                // Instantiate a copy of the object and pass the touch events to it
                GameObject go = NGUITools.AddChild(transform.parent.gameObject, gameObject);
                go.transform.localPosition = transform.localPosition;
                go.transform.localRotation = transform.localRotation;
                go.transform.localScale = transform.localScale;


                ProductItem dragItem = go.GetComponent<ProductItem>();
                // The clone shows only its picture, without the name and without the material.
                dragItem.NameLabel.gameObject.SetActive(false); ;
                dragItem.ProductTexture.material = null;

                UIButtonColor btnColor = go.GetComponent<UIButtonColor>();
                if (btnColor != null)
                {
                    btnColor.defaultColor = GetComponent<UIButtonColor>().defaultColor;
                }
                if (mTouch != null && mTouch.pressed == gameObject)
                {
                    mTouch.current = go;
                    mTouch.pressed = go;
                    mTouch.dragged = go;
                    mTouch.last = go;
                }
                ProductItem dragItemComponent = go.GetComponent<ProductItem>();
                dragItemComponent.mTouch = mTouch;
                dragItemComponent.mPressed = true;
                dragItemComponent.mDragging = true;
                // Start is called by hand because the clone's Start has not run yet and
                // mButton/mDragScrollView are needed by OnDragDropStart.
                dragItemComponent.Start();
                dragItemComponent.OnClone(gameObject);
                dragItemComponent.OnDragDropStart();
                if (UICamera.currentTouch == null)
                    UICamera.currentTouch = mTouch;
                mTouch = null;
                // The original is told the press and hover ended so its button state resets.
                UICamera.Notify(gameObject, "OnPress", false);
                UICamera.Notify(gameObject, "OnHover", false);
            }
            else
            {
                mDragging = true;
                OnDragDropStart();
            }
        }
    }

	void OnClone(GameObject original)
	{
	
	}

    /// <summary>
    /// Drag the object along the plane.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        // Any drag that is not a valid item drag re-enables tile rotation.
        if (!_interactable)
        {
            AppConfig.IsEnableTileRotation = true;
            return;
        }
        if (!mDragging || !enabled || mTouch != UICamera.currentTouch)
        {
            AppConfig.IsEnableTileRotation = true;
            return;
        }

        // Under a UIRoot the delta is scaled by pixelSizeAdjustment so the item tracks the pointer
        // at any screen scale.
        if (mRoot != null)
        {
            Singleton<PavingManager>.Instance.OnDragTile();
            OnDragDropMove(delta * mRoot.pixelSizeAdjustment);
        }
        else
        {
            Singleton<PavingManager>.Instance.OnDragTile();
            OnDragDropMove(delta);
        }
    }

    /// <summary>
    /// Drop the dragged object onto the specified object.
    /// </summary>
    protected virtual void OnDragEnd()
    {
        if (!_interactable)
            return;
        if (!enabled || mTouch != UICamera.currentTouch)
            return;

        // Rotation is disabled again once the item drag ends.
        if(AppConfig.IsEnableTileRotation)
        {
            AppConfig.IsEnableTileRotation = false;
        }
        
        StopDragging(UICamera.hoveredObject);
    }

    /// <summary>
    /// Manually stop the dragging operation.
    /// </summary>

    public void StopDragging(GameObject go)
    {
        if (mDragging)
        {
            mDragging = false;
            OnDragDropRelease(go);
        }
    }

    /// <summary>
    /// Notification sent when the drag event gets started.
    /// </summary>

    protected virtual void OnDragDropStart()
    {
        // Add this dragged item to the list
        if (!draggedItems.Contains(this))
            draggedItems.Add(this);

        // Disable the drag scroll view
        if (mDragScrollView != null) mDragScrollView.enabled = false;

        // Disable the collider so that it doesn't intercept events
        if (mButton != null) mButton.isEnabled = false;
        else if (mCollider != null) mCollider.enabled = false;
        else if (mCollider2D != null) mCollider2D.enabled = false;

        // Remember the parent and set the new one
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);

        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);

        // Re-parent so that it renders on top of other objects
        if (UIDragDropRoot.root != null)
            mTrans.parent = UIDragDropRoot.root;

        // Move the object since its scale likely changed
        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;

        // Disable spring movement
        TweenPosition tweenPos = GetComponent<TweenPosition>();
        // Tweens and springs would otherwise pull the item back while it is dragged.
        if (tweenPos != null) tweenPos.enabled = false;
        SpringPosition springPos = GetComponent<SpringPosition>();
        if (springPos != null) springPos.enabled = false;

        NGUITools.MarkParentAsChanged(gameObject);

        if (mGrid != null)
        {
            // The grid closes the gap left by the item.
            mGrid.repositionNow = true;
        }

    }

    /// <summary>
    /// Adjust the dragged object's position.
    /// </summary>

    void OnDragDropMove(Vector2 delta)
    {
        // Delta is converted into local space so scaled or rotated parents do not distort
        // movement.
        mTrans.localPosition += mTrans.InverseTransformDirection((Vector3)delta);
    }

    /// <summary>
    /// Notification sent when the dragged object is released.
    /// </summary>
    /// <param name="surface">Surface.</param>

    void OnDragDropRelease(GameObject surface)
    {
        if (!_cloneOnDrage)
        {
            UIDragScrollView[] _uiDragScrollViews = GetComponentsInChildren<UIDragScrollView>();
            foreach (UIDragScrollView _viewItem in _uiDragScrollViews)
            {
                // Child scroll views are detached so dragging the dropped item no longer scrolls
                // the old list.
                _viewItem.scrollView = null;
            }


            // Re-enable the collider
            if (mButton != null) mButton.isEnabled = true;
            else if (mCollider != null) mCollider.enabled = true;
            else if (mCollider2D != null) mCollider2D.enabled = true;
            // Dropping on a container moves the item there; anywhere else it returns to its
            // previous parent.
            UIDragDropContainer container = (surface) ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
            if (container != null)
            {
                mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
                Vector3 pos = mTrans.localPosition;
                pos.z = 0f;
                mTrans.localPosition = pos;
            }
            else
            {
                mTrans.parent = mParent;
            }

            mParent = mTrans.parent;
            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);

            // Re-enable the drag scroll view
            
                if (mDragScrollView != null) Invoke("EnableDragScrollView", 0.001f);
                NGUITools.MarkParentAsChanged(gameObject);
                if (mTable != null)
                {
                    mTable.repositionNow = true;
                }
                if (mGrid != null) mGrid.repositionNow = true;
          
        }
        else
        { // dragging an instance instead
            // A clone is destroyed on release; the original never left the list.
            NGUITools.Destroy(gameObject);
        }

        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd()
    {
        draggedItems.Remove(this);
        // The paving manager is notified on every release, cloned or not.
        Singleton<PavingManager>.Instance.OnReleaseTile();
        if(AppConfig.IsEnableTileRotation)
            AppConfig.IsEnableTileRotation = false;
    }

    protected void EnableDragScrollView()
    {
        if (mDragScrollView != null)
            mDragScrollView.enabled = true;
    }
    #endregion
}
