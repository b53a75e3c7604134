/*
 * Holds the state of a paving-type and product asset pass: two item lists, counters, a pause flag,
 * the current item of each kind and a progress value only this class can set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HTC.UnityPlugin.Utility;
using com.quavalia.vroom;
using Random = UnityEngine.Random;

/*
*文件说明：VroomUnity AssetManager类，用于进行资源下载、解析等操作。   
*/

namespace com.quavalia.vroom
{
	/// <summary>
	/// 资源管理类
	/// </summary>
	public class AssetManager : Singleton<AssetManager>
	{

		#region 字段

		// 所有铺装类型
		private List<PavingTypeItemModel> _allPavingTypes = new List<PavingTypeItemModel>();

		// 所有商品
		private List<GoodsCommonItemModel> _allProducts = new List<GoodsCommonItemModel>();
		private int _count;

		private int _index;

		// 是否暂停
		private bool _isPause;

		private int _flat;
		private PavingTypeItemModel _paving;
		private GoodsCommonItemModel _product;

		#endregion

		#region 属性

		/// <summary>
		/// 获取进度
		/// </summary>
		public float Progress { get; private set; }


		#endregion

		/// <summary>
		/// Returns every field to its starting value; the lists are emptied in place, so the same
		/// list objects stay in use.
		/// </summary>
		public void Clear()
		{
			_isPause = false;
			_flat = 0;
			_paving = null;
			_product = null;
			Progress = 0f;
			_count = 0;
			_index = 0;
			_allPavingTypes.Clear();
			_allProducts.Clear();
		}
	}
}
