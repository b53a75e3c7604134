/*
 * Undo command for one paving area, built with the area's earlier material, paving type and
 * product list. `Undo` first keeps the area's current material and its current record, found by
 * area name, for `Redo`. It then puts the saved values back on the renderer and the scheme and
 * records them. `Redo` applies what the latest `Undo` kept and records that too; before any
 * `Undo`, those kept values are null. A null renderer or scheme is skipped, but the record is
 * always written.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	public class UndoScheme : IUndoCommand
	{
		private PavingAreaScheme _scheme;
		private Renderer _renderer;
		private Material _lastMat;
		private GameObject _pavingArea;
		private PavingTypeItemModel _pavingType;
		private List<GoodsCommonItemModel> _productList;
		private Material _nextMat;
		private RoomSceneSchemeModel _nextRecord;

		public UndoScheme(PavingAreaScheme scheme, Renderer renderer, Material mat, GameObject pavingArea, PavingTypeItemModel pavingType, List<GoodsCommonItemModel> productList)
		{
			_scheme = scheme;
			_renderer = renderer;
			_lastMat = mat;
			_pavingArea = pavingArea;
			_pavingType = pavingType;
			_productList = productList;
		}

		/// <summary>
		/// Redo puts back the material, paving type and products that Undo replaced, and records
		/// them.
		/// </summary>
		public void Redo()
		{
			if (null != _renderer)
			{
				_renderer.sharedMaterial = _nextMat;
			}

			PavingTypeItemModel pavingType = null == _nextRecord ? null : _nextRecord.PavingType;
			List<GoodsCommonItemModel> productList = null == _nextRecord ? null : _nextRecord.ProductList;
			if (null != _scheme)
			{
				_scheme.Set(pavingType, productList);
			}

			RoomSceneInfo.RecordAreaScheme(new RoomSceneSchemeModel(_pavingArea, pavingType, productList));
		}

		/// <summary>
		/// Keeps the area's current material and record for Redo before putting back the saved
		/// ones.
		/// </summary>
		public void Undo()
		{
			List<RoomSceneSchemeModel> records = RoomSceneInfo.Read().List;
			// `Find` returns null when no record has this area's name, and `Redo` then records a
			// null paving type and product list.
			_nextRecord = null == records ? null : records.Find(i => i.AreaName == _pavingArea.name);
			if (null != _renderer)
			{
				_nextMat = _renderer.sharedMaterial;
				_renderer.sharedMaterial = _lastMat;
			}

			if (null != _scheme)
			{
				_scheme.Set(_pavingType, _productList);
			}

			RoomSceneInfo.RecordAreaScheme(new RoomSceneSchemeModel(_pavingArea, _pavingType, _productList));
		}
	}
}
