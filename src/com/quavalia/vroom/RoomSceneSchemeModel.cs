/*
 * Snapshot of one paving area's scheme. The second constructor reads visibility, texture transform
 * and brick joint settings from the area's transform and material. The empty constructor lets
 * LitJson rebuild a saved copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 一个铺贴区域保存的方案（由 RoomSceneInfo 用 LitJson 保存）
	/// </summary>
	public class RoomSceneSchemeModel
	{
		/// <summary>
		/// 区域名（网格名），分组名为第一个 '-' 之前的部分
		/// </summary>
		public string AreaName;

		public PavingTypeItemModel PavingType;

		/// <summary>
		/// 红、绿、蓝、黑通道的商品，可为 null
		/// </summary>
		public List<GoodsCommonItemModel> ProductList;

		/// <summary>
		/// 区域分组是否显示
		/// </summary>
		public bool IsShow;

		public double Scale;

		public double Rotation;

		public double OffsetX;

		public double OffsetY;

		/// <summary>
		/// 1 = 显示砖缝
		/// </summary>
		public int showBrick;

		/// <summary>
		/// 砖缝颜色 #RRGGBBAA
		/// </summary>
		public string brickColor;

		public RoomSceneSchemeModel()
		{
		}

		/// <summary>
		/// 记录区域当前的状态
		/// </summary>
		public RoomSceneSchemeModel(GameObject area, PavingTypeItemModel pavingType, List<GoodsCommonItemModel> productList)
		{
			AreaName = area.name;
			PavingType = pavingType;
			ProductList = productList;

			Transform group = area.transform.parent;
			// Visibility is taken from the parent group when there is one, so a hidden group marks
			// all its areas hidden even if each area is itself active.
			IsShow = null != group ? group.gameObject.activeSelf : area.activeSelf;

			Material mat = ShaderUtility.GetMaterial(area.transform);
			// Without a material, Scale, Rotation and both offsets stay 0.
			if (null != mat) {
				Scale = ShaderUtility.GetGlobalScale(mat);
				Rotation = ShaderUtility.GetGlobalRotation(mat);
				Vector2 offset = ShaderUtility.GetGlobalOffset(mat);
				OffsetX = offset.x;
				OffsetY = offset.y;
			}
			showBrick = ShaderUtility.GetShowBrick(area.transform) ? 1 : 0;
			brickColor = ShaderUtility.ColorToHex(ShaderUtility.GetBrickColor(area.transform));
		}
	}
}
