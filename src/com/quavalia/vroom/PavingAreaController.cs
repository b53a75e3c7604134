/*
 * Lets touch gestures move, scale or rotate the texture pattern on this object's material, and
 * flashes a highlight on the object while the app marks it as the current area. Start caches the
 * transform and renderer, and LateUpdate relies on them. Each LateUpdate first runs or cancels the
 * flashing, then returns early while the camera auto-rotates, and otherwise sends the touch state
 * to one handler. Each handler raycasts from the main camera and acts only when the hit is this
 * transform. It then changes the shared material and calls RoomSceneInfo.RecordAreaScheme. The
 * three serialized flags decide which gestures are honoured, and the Support methods overwrite
 * them in fixed combinations.
 */
using System;
using UnityEngine;

namespace com.quavalia.vroom
{
    public class PavingAreaController : MonoBehaviour
    {
        /// <summary>
        /// Texture coordinate of the previous touch on this area. It is set when a touch begins and
        /// advanced on each move, so each move applies only the change since the last frame.
        /// </summary>
        private Vector2 _lastHitUV;
        /// <summary>
        /// Its sharedMaterial is the one that gets edited, so every renderer sharing that material
        /// changes with it.
        /// </summary>
        private Renderer _renderer;
        private Transform _transform;

	    /// <summary>
	    /// The three flags are set in the inspector and are read again in every LateUpdate, so
	    /// changes made through the Support methods apply on the next frame.
	    /// </summary>
	    [SerializeField]
	    private bool _enableOffset;

	    [SerializeField]
	    private bool _enableScale;

	    [SerializeField]
	    private bool _enableRotation;

        public bool SupportOffset
        {
            get { return _enableOffset; }
        }

        public bool SupportScale
        {
            get { return _enableScale; }
        }

        public bool SupportRotation
        {
            get { return _enableRotation; }
        }

        void Start()
        {
            _transform = transform;
            _renderer = _transform.GetComponent<Renderer>();
        }

        /// <summary>
        /// 點住移動之亮顯區域
        /// </summary>
        private const int TimeCount = 3;
        /// <summary>
        /// Frame thresholds for one flash cycle. In the first cycle _current runs 0–19 highlighted,
        /// 20–29 dark, and resets at 30. Later cycles start at 1 because of the increment after the
        /// reset.
        /// </summary>
        private const int ShowHightlightInterval = 20;
        private const int ShowDrakInterval = 30;
        /// <summary>
        /// Records whether the highlight colour is showing, so LateUpdate can restore white when
        /// this area stops being current partway through a flash.
        /// </summary>
        private bool _isHighlight = false;
        private int _currentTimeCount = 0;
        private int _current = 0;
        void LateUpdate()
        {
            // Only the controller whose transform AppConfig holds as current flashes, and it does
            // so only while the move-area display is enabled.
            if (AppConfig.IsEnableMoveAreaShow && AppConfig.CurrentAreaTransform == _transform)
            {
                DebugLog.Log(" PavingAreaController -》LateUpdate -》name = " + _transform.name);
                OnHightlightFlashing();
            }
            else
            {
                if (_isHighlight)
                {
                    _DrakTransform();
                }
                // Resets the cycle count so that the next selection flashes the full number of
                // cycles. _current is not reset.
                _currentTimeCount = 0;
            }
            // Auto-rotation blocks gestures only. The flashing above has already run for this
            // frame.
            if (AppConfig.IsAutoRotateCamera)
            {
                return;
            }
	        // Offset mode is checked before rotation mode. Within it, touch-began, touch-moved and
	        // pinch are exclusive, so at most one handler runs per frame.
	        if (AppConfig.IsEnableTileOffset)
	        {
		        if (TouchManager.IsSingleTouchBegan && _enableOffset)
		        {
			        _OnMoveBegan();
		        }
		        else if (TouchManager.IsSingleTouchMoved && _enableOffset)
		        {
			        _OnMoved();
		        }
                else if (TouchManager.HasScale && _enableScale)
                {
                    DebugLog.Log("Paving Area Controller LateUpdate()");
                    _OnScale();
                }
            }
	        else if (AppConfig.IsEnableTileRotation)
	        {
		        if (TouchManager.IsSingleTouchBegan && _enableRotation)
		        {
                    // Each tap that lands on this area adds 45 degrees, so eight taps make a full
                    // turn.
                    RaycastHit? raycastHit = _GetMainCameraRaycastHit();
			        if (raycastHit != null)
			        {
                        if (raycastHit.Value.transform == _transform)
				        {
					        _renderer.sharedMaterial.AddToGlobalRotation(45.0f);
					        RoomSceneInfo.RecordAreaScheme (_renderer.gameObject);
				        }
			        }
		        }
	        }
        }

        /// <summary>
        /// 完全不支援 縮放 或 移動 
        /// </summary>
	    public void NotSupportAll()
	    {
            _enableScale    = false;
            _enableOffset   = false;
		    _enableRotation	= false;
	    }

        /// <summary>
        /// 只支援縮放 
        /// </summary>
        public void OnlySupportScale()
        {
            _enableScale    = true;
            _enableOffset   = false;
            _enableRotation = false;
        }

        /// <summary>
        /// 只支援 位置移動
        /// </summary>
		public void OnlySupportOffset()
		{
			_enableScale	= false;
			_enableOffset	= true;
            _enableRotation = false;
		}

        /// <summary>
        /// 只支援 旋轉
        /// </summary>
        public void OnlySupportRotation()
        {
            _enableScale = false;
            _enableOffset = false;
            _enableRotation = true;
        }

        /// <summary>
        /// 支援縮放和移動
        /// </summary>
        public void SupportOffsetAndScale()
        {
            _enableScale = true;
            _enableOffset = true;
            _enableRotation = false;
        }

        /// <summary>
        /// 支援 旋轉 和移動
        /// </summary>
        public void SupportOffsetAndRotation()
        {
            _enableScale    = false;
            _enableOffset   = true;
            _enableRotation = true;
        }

        /// <summary>
        /// 支援縮放、移動和旋轉
        /// </summary>
        public void SupportRST()
        {
            _enableScale    = true;
            _enableOffset   = true;
            _enableRotation = true;
        }

        /// <summary>
        /// Returns null when there is no main camera or the touch is over UI, which stops UI taps
        /// from editing the area. Each call casts a new ray.
        /// </summary>
        private RaycastHit? _GetMainCameraRaycastHit()
        {
            if (Camera.main != null && !TouchManager.IsOverUI)
            {
                return TouchManager.GetRaycastHit(Camera.main, "Default");
            }

            return null;
	    }

        /// <summary>
        /// 按下之后才取一次(觸碰初始化)的區域
        /// </summary>
	    private void _OnMoveBegan()
        {
            // The raycast is repeated for the null check, the transform check and the read, but
            // all three use the same frame's touch.
            if (_GetMainCameraRaycastHit() != null)
            {
                if (_GetMainCameraRaycastHit().Value.transform == _transform)
                {
                    DebugLog.Log("this._transform  " + _transform.name);
                    _lastHitUV = _GetMainCameraRaycastHit().Value.textureCoord;
                }
            }
	    }

        /// <summary>
        /// 持續滑動時改變材質
        /// </summary>
        private void _OnMoved()
		{			
			if (_GetMainCameraRaycastHit() !=null )
			{
                if (_GetMainCameraRaycastHit().Value.transform == _transform)
                {
					var hitUV = _GetMainCameraRaycastHit().Value.textureCoord;

					DebugLog.Log ("textureCoord " + hitUV.x  + "  "
					                              + hitUV.y + "  " + "_lastHitUV = " + _lastHitUV.x + "  " +_lastHitUV.y);

					// Previous minus current. For example, previous (0.30, 0.50) and current
					// (0.35, 0.50) give (-0.05, 0).
					var deltaUV = _lastHitUV - hitUV;

					var mat = _renderer.sharedMaterial;

					mat.SetGlobalOffset(deltaUV);

					// Without this, every later move would measure from the touch-down point
					// instead of from the last frame.
					_lastHitUV = hitUV;

					RoomSceneInfo.RecordAreaScheme (_renderer.gameObject);

					DebugLog.Log ("_OnMoved _GetMainCameraRaycastHit " + mat.name + "   " + _transform.name);
				}
			}
		}

        private void _OnScale()
        {
            if (_GetMainCameraRaycastHit() != null)
            {
                if (_GetMainCameraRaycastHit().Value.transform == _transform)
                {
                    DebugLog.Log("PavingAreaController _OnScale()");

                    // Reads the current scale and offset first, so that the new values are built
                    // from them.
                    var mat = _renderer.sharedMaterial;

                    Vector2 globalScale = mat.GetGlobalScaleVetorWithoutLerp();

                    Vector2 globalOffset = mat.GetGlobalOffset();           

                    // Each pinch step shifts scale by a tenth of the pinch value, with the sign
                    // flipped. For example, a PinchScale of 2 gives scaleStep = -0.2, so a scale of 0.5
                    // drops to 0.3.
                    float scaleStep = TouchManager.PinchScale * -0.1f;

                    // The offset is scaled by the same factor so the pattern does not jump at its
                    // origin while resizing. For example, an offset of 0.4 with scaleStep -0.2 moves by
                    // -0.08.
                    float x = scaleStep * globalOffset.x;

                    float y = scaleStep * globalOffset.y;

                    DebugLog.Log("PavingAreaController _OnScale()  x = " + x + "   y = " + y + " \n num = " + scaleStep + " \n globalOffset = "
                        + globalOffset+ " \n vector = " + new Vector2(x, y) + " \n SetGlobalOffset =" + (globalOffset + new Vector2(x, y)));

                    // 根据双指的缩放比例，计算新的缩放比例
                    float curNewXscale = globalScale.x + scaleStep;
                    // Both axes change by the same step, so their difference is kept.
                    float curNewYscale = globalScale.y + scaleStep;

                    // Only the larger axis is compared with the allowed range. For example, scale
                    // (0.9, 0.5) with a step of +0.2 gives (1.1, 0.7). The larger value, 1.1,
                    // exceeds 1, so neither axis changes.
                    float newScale = curNewXscale > curNewYscale ? curNewXscale : curNewYscale;

                    // 表示当前区域的缩放比例在可接受的范围之内
                    if (newScale >= _minScale && newScale <= _maxScale)
                    {
                        // 整个区域缩放比例相应增加或减少
                        mat.SetGlobalScaleVectorWithoutLerp(new Vector2(curNewXscale, curNewYscale));
                        // Areas whose name contains the DPH enum name get a fixed offset of (0.01,
                        // 0.01) in place of the compensated offset.
                        if (_transform.name.Contains(PavingAreaType.DPH.ToString()))
                        {
                            mat.SetGlobalOffset(new Vector2(0.01f, 0.01f));
                        }
                        else
                        {
                            mat.SetGlobalOffset(globalOffset + new Vector2(x, y));
                        }                        
                    }
                    DebugLog.LogWarning("globalOffset = " + globalOffset);
                    // Recorded even when the new scale falls outside the range and nothing was
                    // changed.
                    RoomSceneInfo.RecordAreaScheme(_renderer.gameObject);
                }
            }
	    }
        /// <summary>
        /// Allowed scale range [0.15, 1], checked in _OnScale against the larger axis.
        /// </summary>
        private float _maxScale = 1f;
        private float _minScale = 0.15f;

        #region 場景區域聚焦功能，會有动态的高亮渐变功能

        /// <summary>
        /// 对选中区域进行扩散状高亮展示
        /// </summary>
        private void OnHightlightFlashing()
        {           
            // The count passes 3 when the fourth cycle ends. The global selection is then cleared
            // and the area is set back to white, which stops the flashing for every controller.
            if (_currentTimeCount > TimeCount)
            {
                ///如果结束扩散太快的话，记得将高亮区域隐藏
                AppConfig.CurrentAreaTransform      = null;
                AppConfig.IsEnableMoveAreaShow   = false;
                _isHighlight                        = false;
                _DrakTransform();                
                return;
            }
            // Highlighted phase. The color is applied again on every frame of it.
            if (_current < ShowHightlightInterval)
            {
                _isHighlight = true;
                _HightLightTransform();
            }
            else if (_current < ShowDrakInterval)
            {
                _isHighlight = false;
                _DrakTransform();
            }
            else
            {
                // The end of a cycle shows no colour change on this frame. It only counts the
                // cycle and restarts the phase.
                _isHighlight    = false;
                _current        = 0;
                _currentTimeCount++;
            }
            _current++;
        }

        private void _HightLightTransform()
        {
            // Applies a fixed red tint as the highlight colour.
            _OnHightlight(_transform, true, new Color32(237,61,67,255));
        }

        private void _DrakTransform()
        {
            // White stands for the unhighlighted state.
            _OnHightlight(_transform, false, Color.white);
        }

        /// <summary>
        /// 设置高亮展示
        /// </summary>
        /// <param name="t"></param>
        private void _OnHightlight(Transform t, bool isHighlight, Color highlightColor)
        {
            /////防止出现某某區域沒有掛該腳本報Null
            if (t == null || t.GetComponent<Renderer>() == null)
            {
                return;
            }
            // Both branches set intensity to 1.0. Only the colour tells highlighted from dark.
            var mat = t.GetComponent<Renderer>().sharedMaterial;
            if (isHighlight)
            {
                mat.SetHighlightColor(highlightColor);
                mat.SetHighlightIntensity(1.0f);
            }
            else
            {
                mat.SetHighlightColor(Color.white);
                mat.SetHighlightIntensity(1.0f);
            }
        }
        #endregion
    }
}
