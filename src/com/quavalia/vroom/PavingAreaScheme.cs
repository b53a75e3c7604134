using UnityEngine;
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	/// <summary>
	/// Tracks the paving applied to one renderer's surface and records undo steps.
	/// </summary>
	public class PavingAreaScheme : MonoBehaviour
	{
		private Material _orignalMat;
		private Renderer _renderer;
		private PavingTypeItemModel _lastPavingType = null;
		private List<GoodsCommonItemModel> _lastProductList = null;


		void Awake()
		{
			this._renderer = base.GetComponent<Renderer>();
			if (null != this._renderer) {
				// A copy of the starting material is kept so that Reset can return to it even
				// after sharedMaterial has been replaced.
				this._orignalMat = new Material(this._renderer.sharedMaterial);
			}
			// Starts with no paving and no product list recorded.
			this.Set(null, null);
		}

		/**
		 * 应用铺装
		 * @param pavingType - 铺装类型数据
		 * @param productList - 申请可更改的产品列表
		 */
		public void Record(PavingTypeItemModel pavingType, List<GoodsCommonItemModel> productList)
		{
			// A null paving type is ignored and no undo step is recorded.
			if (null == pavingType)
			{
				return;
			}
			//记录铺装历史纲领
			Singleton<UndoCommandManager>.Instance.RecordCommand(
				new UndoScheme(this, this._renderer, new Material(this._renderer.sharedMaterial),
				base.gameObject, this._lastPavingType, this._lastProductList));
			// The undo step stores the previous paving and products, so it must be recorded before
			// Set overwrites them.
			this.Set(pavingType, productList);
		}

		/**
		 * 设置新纲领
		 */
		public void Set(PavingTypeItemModel pavingType, List<GoodsCommonItemModel> productList)
		{
			this._lastPavingType = pavingType;
			this._lastProductList = productList;
		}

		/**
		 * 还原初始默认方案，还原后无法恢复
		 */
		public void Reset()
		{
			if (null != this._renderer) {
				this._renderer.sharedMaterial = new Material(this._orignalMat);
			}
			this.Set(null, null);
			//清除内存残留的材质贴图
			Resources.UnloadUnusedAssets();
		}
	}
}
