/*
 * For one renderer object, keeps a copy of its starting material plus the last paving type and
 * product list applied. Each change is pushed onto the undo manager, and Reset restores the
 * starting material.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	public class PavingAreaScheme : MonoBehaviour
	{
		private Material _orignalMat;
		private Renderer _renderer;
		private PavingTypeItemModel _lastPavingType = null;
		private List<GoodsCommonItemModel> _lastProductList = null;


		void Awake()
		{
			_renderer = GetComponent<Renderer>();
			if (null != _renderer) {
				// A copy is taken, so later edits to the shared material do not change what Reset
				// restores.
				_orignalMat = new Material(_renderer.sharedMaterial);
			}
			Set(null, null);
		}

		/**
		 * 应用铺装
		 * @param pavingType - 铺装类型数据
		 * @param productList - 申请可更改的产品列表
		 */
		public void Record(PavingTypeItemModel pavingType, List<GoodsCommonItemModel> productList)
		{
			if (null == pavingType)
			{
				return;
			}
			//记录铺装历史纲领
			Singleton<UndoCommandManager>.Instance.RecordCommand(
				new UndoScheme(this, _renderer, new Material(_renderer.sharedMaterial),
				gameObject, _lastPavingType, _lastProductList));
			// Runs only after the undo entry is built, because that entry must capture the
			// previous paving type, the previous product list and a copy of the current material.
			Set(pavingType, productList);
		}

		/**
		 * 设置新纲领
		 */
		public void Set(PavingTypeItemModel pavingType, List<GoodsCommonItemModel> productList)
		{
			_lastPavingType = pavingType;
			_lastProductList = productList;
		}

		/**
		 * 还原初始默认方案，还原后无法恢复
		 */
		public void Reset()
		{
			if (null != _renderer) {
				_renderer.sharedMaterial = new Material(_orignalMat);
			}
			Set(null, null);
			//清除内存残留的材质贴图
			Resources.UnloadUnusedAssets();
		}
	}
}
