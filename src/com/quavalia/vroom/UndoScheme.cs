using UnityEngine;
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	/// <summary>
	/// Restores one paving area's previous material, paving type and product list, and records that
	/// state back into RoomSceneInfo.
	/// </summary>
	public class UndoScheme : IUndoCommand
	{
		private PavingAreaScheme _scheme;
		private Renderer _renderer;
		private Material _lastMat;
		private GameObject _pavingArea;
		private PavingTypeItemModel _pavingType;
		private List<GoodsCommonItemModel> _productList;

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
		/// Redo applies the same saved material as Undo and leaves the scheme and the record
		/// unchanged.
		/// </summary>
		public void Redo()
		{
			if (null != _renderer)
			{
				_renderer.sharedMaterial = _lastMat;
			}
		}

		public void Undo()
		{
			if (null != _renderer)
			{
				_renderer.sharedMaterial = _lastMat;
			}

			if (null != _scheme)
			{
				_scheme.Set(_pavingType, _productList);
			}

			// Runs even when the renderer or scheme is null, so the record is written regardless.
			RoomSceneInfo.RecordAreaScheme(new RoomSceneSchemeModel(_pavingArea, _pavingType, _productList));
		}
	}
}
