/*
 * Turns touches on the room model into tile paving. Taps, drags and holds are raycast from the
 * main camera against the Default layer, and the mesh that is hit is checked against the paving
 * areas allowed for the selected paving type. Matching meshes get their material repainted. The
 * static selection (PavingTypeItem and the four channel products) is read by _OnPavingTile, which
 * calls OnPavingTile. That method loads the mask and product images in nested callbacks and ends
 * in _Excute, which picks a shader and a PavingFactory painter. OnAdjustEnded undoes the lighting
 * change made when a tap starts a gap or scale adjustment.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace com.quavalia.vroom
{
	public class PavingManager : Singleton<PavingManager>
	{
		/// <summary>
		/// Mesh last highlighted with isHighlight true; later calls reset it through the
		/// two-argument _OnHightlight.
		/// </summary>
		private Transform _lastHightlightMesh;
		private Material _lastMat;
		/// <summary>
		/// Global light intensity saved before a gap or scale adjustment forces it to 1;
		/// OnAdjustEnded restores it together with _lastMat.
		/// </summary>
		private float _lastGlobalLightIntensity;
		/// <summary>
		/// Screen position where the current touch began, compared at touch end to tell a tap from
		/// a drag.
		/// </summary>
		private Vector3 _lastMousePos;
		/// <summary>
		/// Set once the stationary-touch warning has been checked for this touch, so it runs once;
		/// cleared on touch begin and on move.
		/// </summary>
		private bool _isStationaryChecked;
		private Color HightlightColor = new Color32(0xFF, 0xA3, 0xA3, 0xFF);
		/// <summary>
		/// Raised with the tapped mesh's shared material when a gap or scale adjustment starts.
		/// </summary>
		public event System.Action<Material> onAreaSettingEvent;
		
		/// <summary>
		/// True between OnDragTile and OnReleaseTile; while it is set, Update skips tap handling.
		/// </summary>
		public static bool IsDraging
		{
			get;
			private set;
		}
		
		public static PavingTypeItemModel PavingTypeItem
		{
			get;
			set;
		}

		public static GoodsCommonItemModel ProductItem_Red
		{
			get;
			set;
		}

		/// <summary>
		/// Setters drop products for channels the selected paving type does not display, so
		/// PavingTypeItem must be assigned before these. Green is kept only when
		/// display_channel_number parses to 2 or more, blue to 3 or more, black to 4; for example
		/// "3" keeps green and blue and stores null for black. With no paving type every value is
		/// kept, and a non-numeric channel count makes int.Parse throw.
		/// </summary>
		public static GoodsCommonItemModel ProductItem_Green
		{
			private get
			{
				return _productItem_Green;
			}
			set
			{
				if (PavingTypeItem != null && int.Parse(PavingTypeItem.display_channel_number) < 2)
				{
					_productItem_Green = null;
				}
				else
				{
					_productItem_Green = value;
				}
			}
		}
		
		public static GoodsCommonItemModel ProductItem_Blue
		{
			private get
			{
				return _productItem_Blue;
			}
			set
			{
				if (PavingTypeItem != null && int.Parse(PavingTypeItem.display_channel_number) < 3)
				{
					_productItem_Blue = null;
				}
				else
				{
					_productItem_Blue = value;
				}
			}
		}
		
		public static GoodsCommonItemModel ProductItem_Black
		{
			private get
			{
				return _productItem_Black;
			}
			set
			{
				if (PavingTypeItem != null && int.Parse(PavingTypeItem.display_channel_number) < 4)
				{
					_productItem_Black = null;
				}
				else
				{
					_productItem_Black = value;
				}
			}
		}
		
		private static GoodsCommonItemModel _productItem_Black;
		private static GoodsCommonItemModel _productItem_Green;
		private static GoodsCommonItemModel _productItem_Blue;
		
		/// <summary>
		/// Runs each frame; tap, hold and release handling is paused during a tile drag or while
		/// the touch is over UI.
		/// </summary>
		void Update()
		{
			if (IsDraging || TouchManager.IsOverUI)
			{
				return;
			}

			OnClickMesh();
		}

		/// <summary>
		/// Called while a tile is dragged over the scene. Once the paving area of the selected type
		/// arrives, the QBJQ and DPH groups are shown when they are listed in it. The mesh under
		/// the pointer is highlighted only if its parent's name occurs in the area string;
		/// otherwise the previous highlight is reset.
		/// </summary>
		public void OnDragTile()
		{
			IsDraging = true;
			_GetPavingArea(pavingArea =>
			{
				if (pavingArea != null && pavingArea.Contains(PavingAreaType.QBJQ.ToString()))
				{
					PavingAreaUtility.Show(PavingAreaType.QBJQ, true);
				}
				if (pavingArea != null && pavingArea.Contains(PavingAreaType.DPH.ToString()))
				{
					PavingAreaUtility.Show(PavingAreaType.DPH, true);
				}

				RaycastHit? hit = _GetMainCameraRaycastHit();
				if (hit != null)
				{
					Transform mesh = hit.Value.transform;
					DebugLog.Log("OnDragTile -> transform.parent.name = " + mesh.parent.name);
					// Contains is a substring test on the area string, so a parent name that is
					// part of a longer listed name also matches.
					if (pavingArea != null && pavingArea.Contains(mesh.parent.name))
					{
						_OnHightlight(_lastHightlightMesh, false);
						_OnHightlight(mesh, true, HightlightColor);
					}
					else
					{
						_OnHightlight(_lastHightlightMesh, false);
					}
				}
			});
		}
		
		/// <summary>
		/// Ends the drag: it resets the highlight, clears IsDraging so Update resumes, then paves
		/// the mesh under the release point with the current selection.
		/// </summary>
		public void OnReleaseTile()
		{
			_OnHightlight(_lastHightlightMesh, false);
			IsDraging = false;
			_OnPavingTile();
		}
		
		/// <summary>
		/// The default-light flag on _lastMat is cleared and the saved global intensity restored
		/// only while that flag is still set.
		/// </summary>
		public void OnAdjustEnded()
		{
			if (ShaderUtility.DefaultLightIntensityEnabled(_lastMat))
			{
				ShaderUtility.UseDefaultLightIntensity(_lastMat, false);
				ShaderUtility.GlobalLightIntensity = _lastGlobalLightIntensity;
			}
		}

		public void OnClickMesh()
		{
			// Each branch handles one single-touch phase; only the first true one runs per frame.
			if (TouchManager.IsSingleTouchBegan)
			{
				_lastMousePos = Input.mousePosition;
				_isStationaryChecked = false;

				// The hit is discarded; the call still runs _FilterCollider, which refreshes the
				// enabled area colliders as the touch begins.
				if (AppConfig.IsEnableTileRotation)
				{
					_GetMainCameraRaycastHit();
				}
				else if (AppConfig.IsEnableTileOffset)
				{
					_GetMainCameraRaycastHit();
				}
			}
			else if (TouchManager.IsSingleTouchStationary)
			{
				// The warning only appears when the camera is idle and no tile adjustment mode is
				// active, once until the touch moves or starts again.
				if (!_isStationaryChecked && !MouseOrbitZoom.IsRotating && !PanoramaCameraController.IsRotating
					&& !AppConfig.IsAutoRotateCamera && !AppConfig.IsEnableTileRotation
					&& !AppConfig.IsEnableTileGap && !AppConfig.IsEnableTileOffset)
				{
					_isStationaryChecked = true;
					// Warns about a held mesh outside the selected type's paving area by tinting
					// it with HightlightColor and showing a toast.
					_GetPavingArea(pavingArea =>
					{
						if (pavingArea == null)
						{
							return;
						}

						if (pavingArea.Contains(PavingAreaType.QBJQ.ToString()))
						{
							PavingAreaUtility.Show(PavingAreaType.QBJQ, true);
						}
						if (pavingArea.Contains(PavingAreaType.DPH.ToString()))
						{
							PavingAreaUtility.Show(PavingAreaType.DPH, true);
						}
						
						RaycastHit? hit = _GetMainCameraRaycastHit();
						if (hit != null)
						{
							if (!pavingArea.Contains(hit.Value.transform.parent.name))
							{
								_OnHightlight(hit.Value.transform, true, HightlightColor);
								PopupsManager.ShowToastShortTime("选择的产品（或铺贴方案）不能应用到该区域...");
							}
						}
					});
				}
			}
			else if (TouchManager.IsSingleTouchMoved)
			{
				// Moving re-arms the stationary warning and clears any highlight it left.
				_isStationaryChecked = false;
				_OnHightlight(_lastHightlightMesh, false);
			}
			else if (TouchManager.IsSingleTouchEnded)
			{
				// A touch that ends less than 10 pixels from where it began counts as a tap.
				// Starting at (100,100) and ending at (106,107) is about 9.2 away, so it is a tap;
				// ending at (106,108) is exactly 10 away, so it is not.
				float distance = 10f;
				if (Vector3.Distance(Input.mousePosition, _lastMousePos) < distance)
				{
					DebugLog.Log("AppConfig.IsEnableTileRotation = " + AppConfig.IsEnableTileRotation
						+ " AppConfig.IsEnableTileOffset = " + AppConfig.IsEnableTileOffset
						+ " AppConfig.IsEnableTileGap = " + AppConfig.IsEnableTileGap
						+ " AppConfig.IsEnableTileScale = " + AppConfig.IsEnableTileScale);
					// Taps do nothing while rotation or offset adjustment is enabled. With gap or
					// scale enabled they pick an area to adjust; otherwise they pave it.
					if (!AppConfig.IsEnableTileRotation && !AppConfig.IsEnableTileOffset)
					{
						if (AppConfig.IsEnableTileGap || AppConfig.IsEnableTileScale)
						{
							RaycastHit? hit = _GetMainCameraRaycastHit();
							PavingAreaController pavingAreaController = hit != null ? hit.Value.transform.GetComponent<PavingAreaController>() : null;
							if (hit != null)
							{
								// A mesh whose name contains any of these substrings cannot take a
								// gap adjustment.
								string[] exceptNames = {"PH", "BJQ", "LDD", "LMZ", "TLM", "FM"};
								bool supportGap = true;
								for (int i = 0; i < exceptNames.Length; i++)
								{
									string exceptName = exceptNames[i];
									if (hit.Value.transform.name.Contains(exceptName))
									{
										supportGap = false;
										break;
									}
								}

								// Gap support is checked before scale support, and a missing
								// PavingAreaController counts as supporting scale.
								if (AppConfig.IsEnableTileGap && !supportGap)
								{
									PopupsManager.ShowToastShortTime("该区域不支持砖缝调节");
									DebugLog.Log("该区域不支持砖缝调节");
								}
								else if (AppConfig.IsEnableTileScale && pavingAreaController != null && !pavingAreaController.SupportScale)
								{
									PopupsManager.ShowToastShortTime("该区域不支持缩放调节");
									DebugLog.Log("该区域不支持缩放调节");
								}
								else
								{
									// Sets full global light and default intensity on the tapped
									// material while adjusting; OnAdjustEnded reverses both.
									_lastGlobalLightIntensity = ShaderUtility.GlobalLightIntensity;
									ShaderUtility.GlobalLightIntensity = 1f;
									Renderer renderer = hit.Value.transform.GetComponent<Renderer>();
									if (renderer != null)
									{
										_lastMat = renderer.sharedMaterial;
										ShaderUtility.UseDefaultLightIntensity(_lastMat, true);

										if (onAreaSettingEvent != null)
										{
											onAreaSettingEvent(renderer.sharedMaterial);
										}
									}
								}
							}
						}
						else
						{
							_OnPavingTile();
						}
					}
				}
				
				// Every touch end, tap or not, resets the last highlight.
				_OnHightlight(_lastHightlightMesh, false);
			}
		}
		
		/// <summary>
		/// Always applies white at intensity 1 and never updates _lastHightlightMesh, whatever
		/// isHighlight is; callers use it to reset a highlight.
		/// </summary>
		private void _OnHightlight(Transform t, bool isHighlight)
		{
			_OnHightlight(t, false, Color.white);
		}

		/// <summary>
		/// Does nothing for a null transform or one without a Renderer. The colour is written to
		/// the shared material, so every renderer using that material changes too. With isHighlight
		/// true the mesh is remembered for a later reset.
		/// </summary>
		private void _OnHightlight(Transform t, bool isHighlight, Color highlightColor)
		{
			if (t == null || t.GetComponent<Renderer>() == null)
			{
				return;
			}

			Material mat = t.GetComponent<Renderer>().sharedMaterial;
			if (isHighlight)
			{
				_lastHightlightMesh = t;
			}
			ShaderUtility.SetHighlightColor(mat, highlightColor);
			ShaderUtility.SetHighlightIntensity(mat, 1f);
		}
		
		/// <summary>
		/// Paves the mesh under the pointer with the static selection; skipped while the camera
		/// auto-rotates.
		/// </summary>
		private void _OnPavingTile()
		{
			DebugLog.Log("_OnPavingTile excute");
			
			if (AppConfig.IsAutoRotateCamera)
			{
				return;
			}
			
			RaycastHit? hit = _GetMainCameraRaycastHit();
			if (hit != null)
			{
				Transform mesh = hit.Value.transform;
				OnPavingTile(PavingTypeItem, mesh, ProductItem_Red, ProductItem_Green, ProductItem_Blue, ProductItem_Black);
			}
		}
		
		/// <summary>
		/// Loads the mask texture, then each product image in red, green, blue, black order,
		/// nesting each load in the previous callback. The first null product after red stops the
		/// chain. Every channel not yet loaded reuses the red image and red size but keeps its own
		/// offset and rotation. Red is required: a null red shows a toast and nothing is painted.
		/// All offset and rotation strings go through float.Parse, in the invariant culture as the
		/// server writes them, and throw if malformed.
		/// </summary>
		public void OnPavingTile(PavingTypeItemModel pavingType, Transform mesh, GoodsCommonItemModel productRed, GoodsCommonItemModel productGreen, GoodsCommonItemModel productBlue, GoodsCommonItemModel productBlack, bool isRecord = true)
		{
			if (pavingType == null)
			{
				PopupsManager.ShowToastShortTime("请先选择产品,再进行更换！");
				DebugLog.Log("请先选择产品,再进行更换！");
				return;
			}
			if (null == mesh)
			{
				return;
			}

			// Slots 0 to 3 stay red, green, blue and black even when entries are null, and the
			// list is passed on for recording.
			List<GoodsCommonItemModel> productList = new List<GoodsCommonItemModel>();
			productList.Insert(0, productRed);
			productList.Insert(1, productGreen);
			productList.Insert(2, productBlue);
			productList.Insert(3, productBlack);

			pavingType.GetMaskTexture(maskTex =>
			{
				TextureInfo maskTexInfo = new TextureInfo(maskTex);
				maskTexInfo.Scale = _StringToVector2(pavingType.mask_scale);
				maskTexInfo.Offset = _StringToVector2(pavingType.mask_offset);
				maskTexInfo.Rotation = float.Parse(pavingType.mask_rotation, CultureInfo.InvariantCulture);
				
				if (productRed == null)
				{
					PopupsManager.ShowToastShortTime("请先选择铺贴方式再进行换砖！");
					DebugLog.Log("请先选择铺贴方式再进行换砖！");
					return;
				}
				
				productRed.GetBigImage(redTex =>
				{
					TextureInfo redTexInfo = new TextureInfo(redTex, float.Parse(productRed.goods_horizontal, CultureInfo.InvariantCulture), float.Parse(productRed.goods_vertical, CultureInfo.InvariantCulture));
					// Product textures get a zero Scale; only the mask takes its scale from the
					// paving type.
					redTexInfo.Scale = Vector2.zero;
					redTexInfo.Offset = _StringToVector2(pavingType.red_offset);
					redTexInfo.Rotation = float.Parse(pavingType.red_rotation, CultureInfo.InvariantCulture);
					
					if (productGreen == null)
					{
						_Excute(pavingType, mesh, maskTexInfo, null, redTexInfo, new TextureInfo(redTex, redTexInfo.Size,
						redTexInfo.Scale, _StringToVector2(pavingType.green_offset),
						float.Parse(pavingType.green_rotation, CultureInfo.InvariantCulture)), new TextureInfo(redTex, redTexInfo.Size, redTexInfo.Scale,
						_StringToVector2(pavingType.blue_offset), float.Parse(pavingType.blue_rotation, CultureInfo.InvariantCulture)), new TextureInfo(redTex,
						redTexInfo.Size, redTexInfo.Scale, _StringToVector2(pavingType.black_offset),
						float.Parse(pavingType.black_rotation, CultureInfo.InvariantCulture)), productList, isRecord);
						return;
					}
					
					productGreen.GetBigImage(greenTex =>
					{
						TextureInfo greenTexInfo = new TextureInfo(greenTex, float.Parse(productGreen.goods_horizontal, CultureInfo.InvariantCulture), float.Parse(productGreen.goods_vertical, CultureInfo.InvariantCulture));
						greenTexInfo.Scale = Vector2.zero;
						greenTexInfo.Offset = _StringToVector2(pavingType.green_offset);
						greenTexInfo.Rotation = float.Parse(pavingType.green_rotation, CultureInfo.InvariantCulture);
						
						if (productBlue == null)
						{
							_Excute(pavingType, mesh, maskTexInfo, null, redTexInfo, greenTexInfo, new TextureInfo(redTex,
							redTexInfo.Size, redTexInfo.Scale, _StringToVector2(pavingType.blue_offset),
							float.Parse(pavingType.blue_rotation, CultureInfo.InvariantCulture)), new TextureInfo(redTex, redTexInfo.Size,
							redTexInfo.Scale, _StringToVector2(pavingType.black_offset),
							float.Parse(pavingType.black_rotation, CultureInfo.InvariantCulture)), productList, isRecord);
							return;
						}

						productBlue.GetBigImage(blueTex =>
						{
							TextureInfo blueTexInfo = new TextureInfo(blueTex, float.Parse(productBlue.goods_horizontal, CultureInfo.InvariantCulture), float.Parse(productBlue.goods_vertical, CultureInfo.InvariantCulture));
							blueTexInfo.Scale = Vector2.zero;
							blueTexInfo.Offset = _StringToVector2(pavingType.blue_offset);
							blueTexInfo.Rotation = float.Parse(pavingType.blue_rotation, CultureInfo.InvariantCulture);
							
							if (productBlack == null)
							{
								_Excute(pavingType, mesh, maskTexInfo, null, redTexInfo, greenTexInfo, blueTexInfo,
								new TextureInfo(redTex, redTexInfo.Size, redTexInfo.Scale,
								_StringToVector2(pavingType.black_offset), float.Parse(pavingType.black_rotation, CultureInfo.InvariantCulture)),
								productList, isRecord);
								return;
							}
							
							productBlack.GetBigImage(blackTex =>
							{
								TextureInfo blackTexInfo = new TextureInfo(blackTex, float.Parse(productBlack.goods_horizontal, CultureInfo.InvariantCulture), float.Parse(productBlack.goods_vertical, CultureInfo.InvariantCulture));
								blackTexInfo.Scale = Vector2.zero;
								blackTexInfo.Offset = _StringToVector2(pavingType.black_offset);
								blackTexInfo.Rotation = float.Parse(pavingType.black_rotation, CultureInfo.InvariantCulture);
								_Excute(pavingType, mesh, maskTexInfo, null, redTexInfo, greenTexInfo, blueTexInfo,
								blackTexInfo, productList, isRecord);
							});
						});
					});
				});
			});
		}
		
		/// <summary>
		/// Parses "x,y" in the invariant culture: "1.5,2" gives (1.5, 2) and ",4" gives (0, 4).
		/// Null, empty, or any number of parts other than two gives Vector2.zero, and a non-numeric
		/// part throws.
		/// </summary>
		private Vector2 _StringToVector2(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return Vector2.zero;
			}
			string[] parts = str.Split(new char[] {','});
			if (parts == null)
			{
				return Vector2.zero;
			}

			if (parts.Length == 2)
			{
				float x = !string.IsNullOrEmpty(parts[0]) ? float.Parse(parts[0], CultureInfo.InvariantCulture) : 0;
				float y = !string.IsNullOrEmpty(parts[1]) ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0;
				return new Vector2(x, y);
			}

			return Vector2.zero;
		}

		/// <summary>
		/// Type and mesh of the last _Excute call, used to skip repainting when nothing changed.
		/// </summary>
		private PavingTypeItemModel _lastPavingType;
		private Transform _lastPavingMesh;
		/// <summary>
		/// Passes to callback the paving_area string of the product type whose id equals
		/// pavingTypeItem.product_type_id; pavingTypeItem defaults to the static PavingTypeItem.
		/// The callback gets null when the lookup fails or no type matches. It is not called at all
		/// when callback is null or no paving type is available.
		/// </summary>
		private void _GetPavingArea(System.Action<string> callback, PavingTypeItemModel pavingTypeItem = null)
		{
			if (callback == null)
			{
				return;
			}
			
			if (pavingTypeItem == null)
			{
				if (PavingTypeItem == null)
				{
					return;
				}

				pavingTypeItem = PavingTypeItem;
			}
			
			ModelInfo.GetProductType(kvp =>
			{
				if (kvp.Key && kvp.Value != null && kvp.Value.body != null)
				{
					ProductTypeItemModel productTypeItem = kvp.Value.body.Find(item =>
					{
						return item.id == pavingTypeItem.product_type_id;
					});
					if (productTypeItem != null)
					{
						callback(productTypeItem.paving_area);
					}
					else
					{
						callback(null);
					}
				}
				else
				{
					callback(null);
				}
			}, false);
		}

		/// <summary>
		/// Final painting step. Every caller in this file passes null for gapTexInfo.
		/// </summary>
		private void _Excute(PavingTypeItemModel pavingType, Transform mesh, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo, TextureInfo blackTexInfo, List<GoodsCommonItemModel> productList, bool isRecord)
		{
			Renderer renderer = mesh.GetComponent<Renderer>();
			if (renderer == null)
			{
				return;
			}
			
			Material mat = renderer.sharedMaterial;
			DebugLog.Log("excute mat = " + ShaderUtility.GetMaskOffset(mat));

			// Repeat calls for the same paving type and mesh return early when the material
			// already holds the textures of every displayed channel; with "2", for example, only
			// red and green are compared. A null channel count always repaints, and any value
			// other than 1 to 4 never does.
			if (_lastPavingType != null && _lastPavingType == pavingType && _lastPavingMesh != null && _lastPavingMesh == mesh)
			{
				switch (pavingType.display_channel_number)
				{
					case null:
						break;
					case "1":
						if (redTexInfo.Texture == ShaderUtility.GetRedTexture(mat))
						{
							return;
						}
						break;
					case "2":
						if (redTexInfo.Texture == ShaderUtility.GetRedTexture(mat) && greenTexInfo.Texture == ShaderUtility.GetGreenTexture(mat))
						{
							return;
						}
						break;
					case "3":
						if (redTexInfo.Texture == ShaderUtility.GetRedTexture(mat) && greenTexInfo.Texture == ShaderUtility.GetGreenTexture(mat) && blueTexInfo.Texture == ShaderUtility.GetBlueTexture(mat))
						{
							return;
						}
						break;
					case "4":
						if (redTexInfo.Texture == ShaderUtility.GetRedTexture(mat) && greenTexInfo.Texture == ShaderUtility.GetGreenTexture(mat) && blueTexInfo.Texture == ShaderUtility.GetBlueTexture(mat) && blackTexInfo.Texture == ShaderUtility.GetBlackTexture(mat))
						{
							return;
						}
						break;
					default:
						return;
				}
			}
			
			_lastPavingType = pavingType;
			_lastPavingMesh = mesh;
			_GetPavingArea(pavingArea =>
			{
				// Only meshes whose parent name occurs in the area string are painted and
				// recorded.
				if (pavingArea != null && pavingArea.Contains(mesh.parent.name))
				{
					// isRecord only controls the per-mesh PavingAreaScheme record;
					// RoomSceneInfo.RecordAreaScheme below runs either way.
					if (isRecord)
					{
						PavingAreaScheme scheme = mesh.GetComponent<PavingAreaScheme>();
						if (scheme != null)
						{
							scheme.Record(pavingType, productList);
						}
					}

					// Meshes whose names contain BDX or BDJ, under product type code QD, use the
					// YX painter, which takes black before red, green and blue.
					if ((mesh.name.Contains("BDX") || mesh.name.Contains("BDJ"))
						&& pavingType.product_type_code == "QD")
					{
						PavingFactory.YX(mat, maskTexInfo, gapTexInfo, blackTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
					}
					else
					{
						// Otherwise the type's shader_name (default AC/Diffuse/AlphaMask) is set
						// when the material uses a different shader, falling back to AC/ARGB if
						// Shader.Find returns null. method_name selects a public PavingFactory
						// method by reflection, invoked as static with the seven arguments below.
						// An empty or unknown name falls back to PavingFactory.QD.
						string shaderName = !string.IsNullOrEmpty(pavingType.shader_name) ? pavingType.shader_name : "AC/Diffuse/AlphaMask";
						var method = string.IsNullOrEmpty(pavingType.method_name) ? null : typeof(PavingFactory).GetMethod(pavingType.method_name);
						if (mat.shader.name != shaderName)
						{
							mat.shader = Shader.Find(shaderName) ?? Shader.Find("AC/ARGB");
						}
						
						// The material's global rotation is zeroed for the painter and put back
						// afterwards, so repainting keeps the area's rotation.
						float rotateAngle = ShaderUtility.GetGlobalRotation(mat);
						ShaderUtility.SetGlobalRotation(mat, 0);
						if (method != null)
						{
							method.Invoke(null, new object[] {mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo});
						}
						else
						{
							PavingFactory.QD(mat, maskTexInfo, gapTexInfo, redTexInfo, greenTexInfo, blueTexInfo, blackTexInfo);
						}
						ShaderUtility.SetGlobalRotation(mat, rotateAngle);
					}
					
					RoomSceneInfo.RecordAreaScheme(new RoomSceneSchemeModel(mesh.gameObject, pavingType, productList));
				}
			}, pavingType);
		}
		
		/// <summary>
		/// Updates collider enablement for six area groups; with enableAll, each one's colliders
		/// are enabled.
		/// </summary>
		private void _FilterCollider(bool enableAll = false)
		{
			_ColliderEnabled(PavingAreaType.DPH, enableAll);
			_ColliderEnabled(PavingAreaType.QBJQ, enableAll);
			_ColliderEnabled(PavingAreaType.LDD, enableAll);
			_ColliderEnabled(PavingAreaType.QHP, enableAll);
			_ColliderEnabled(PavingAreaType.QLMZ, enableAll);
			_ColliderEnabled(PavingAreaType.QYX, enableAll);
		}
		
		/// <summary>
		/// Finds the group named after type under RoomSceneMeshRoot. Its colliders are enabled when
		/// no paving type is selected or enableAll is set; otherwise only when the selected type's
		/// paving area contains the group name. The change happens inside the _GetPavingArea
		/// callback. Nothing changes when no group is found or no paving type is selected at call
		/// time.
		/// </summary>
		private void _ColliderEnabled(PavingAreaType type, bool enableAll = false)
		{
			Transform roomSceneMeshRoot = AppConfig.RoomSceneMeshRoot;
			Transform areaGroup = null == roomSceneMeshRoot ? null : roomSceneMeshRoot.Find(type.ToString());
			if (areaGroup != null)
			{
				Collider[] colliders = areaGroup.GetComponentsInChildren<Collider>();
				_GetPavingArea(pavingArea =>
				{
					foreach (var collider in colliders)
					{
						if (PavingTypeItem == null)
						{
							collider.enabled = true;
						}
						else
						{
							if (enableAll)
							{
								collider.enabled = true;
							}
							else
							{
								collider.enabled = pavingArea != null && pavingArea.Contains(type.ToString());
							}
						}
					}
				});
			}
		}

		/// <summary>
		/// Returns null when there is no main camera or the touch is over UI. Colliders are
		/// refreshed first, all of them in offset or scale mode so any area can be hit there. The
		/// ray then tests only the Default layer.
		/// </summary>
		private RaycastHit? _GetMainCameraRaycastHit()
		{
			if (Camera.main != null && !TouchManager.IsOverUI)
			{
				if (AppConfig.IsEnableTileOffset || AppConfig.IsEnableTileScale)
				{
					_FilterCollider(true);
				}
				else
				{
					_FilterCollider();
				}
				return TouchManager.GetRaycastHit(Camera.main, 1 << LayerMask.NameToLayer("Default"));
			}
			return null;
		}
	}
}
