/*
 * A wrapping list of ProductItem entries built from goods models. Each entry is cleared to
 * unselected before it shows its product.
 */
using System;
using System.Collections.Generic;
using com.quavalia.vroom;
using UnityEngine;

public class SingleWrapContent : WrapContentBase {
	protected override void Awake () {
		base.Awake ();
	}

	public void InitializeProduct (List<GoodsCommonItemModel> goodList, Action callback) {
		var count = goodList.Count;
		// The setup lambda indexes goodList directly, so each index passed in must be below count.
		InstantiateItems (count,(item,index)=>{
			if(item.GetComponent<ProductItem>().Value)
				item.GetComponent<ProductItem>().Value = false;
			item.GetComponent<ProductItem>().SetProtuct(goodList[index],index);
		},callback);
	}

	protected override void SetItemValue (Transform t) {
		base.SetItemValue (t);
		// Transforms without a ProductItem are skipped rather than throwing.
		if(t.GetComponent<ProductItem>() != null && t.GetComponent<ProductItem>().Value)
			t.GetComponent<ProductItem>().Value = false;
	}
}
