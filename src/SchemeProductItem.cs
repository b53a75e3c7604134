/*
 * Fills one numbered product row in a scheme detail list. Widgets are found by child name in
 * Awake, so Product, Index and IsLast must be set after that. The Product setter shows a
 * placeholder, then swaps in the resized thumbnail, and fills the name, size and price labels and,
 * through a callback, the product type.
 */
using UnityEngine;
using com.quavalia.vroom;
using System;

public class SchemeProductItem : MonoBehaviour 
{
    private GoodsCommonItemModel _product;
    private int _index;

    private UILabel _numLabel;
    private UITexture _productTexture;
    private UILabel _nameLabel;
    private UILabel _seriesLabel;
    private UILabel _sizeLabel;
    private UILabel _priceLabel;
    private GameObject _pointLabel;

    public GoodsCommonItemModel Product
    {
        set
        {
            _product = value;
            InitSchemeProduct();
        }
    }

    /// <summary>
    /// The caller's value goes straight to the number label; SchemeDetailItem passes 1-based
    /// numbers.
    /// </summary>
    public int Index 
    { 
        get 
        { 
            return _index; 
        }
        set
        {
            _index = value;
            _numLabel.text = _index.ToString();
        }
    }

    public bool IsLast
    {
        set
        {
            // Only hides the Point_Label object; passing false does not show it again.
            if (value)
            {
                _pointLabel.SetActive(false);
            }
        }
    }

	void Awake()
	{
        InitWidgets();
	}

    private void InitWidgets()
    {
        _numLabel = GameUtility.FindChild(transform, "Num_Label").GetComponent<UILabel>();
        _productTexture = GameUtility.FindChild(transform, "Product_Texture").GetComponent<UITexture>();
        _nameLabel = GameUtility.FindChild(transform, "Name_Label").GetComponent<UILabel>();
        _seriesLabel = GameUtility.FindChild(transform, "Series_Label").GetComponent<UILabel>();
        _sizeLabel = GameUtility.FindChild(transform, "Size_Label").GetComponent<UILabel>();
        _priceLabel = GameUtility.FindChild(transform, "Price_Label").GetComponent<UILabel>();
        _pointLabel = GameUtility.FindChild(transform, "Point_Label");
    }

    private void InitSchemeProduct()
    {
        _productTexture.mainTexture = Global.Thumbnail;
        _product.GetThumbnail(tex => {
            // A missing thumbnail leaves the placeholder texture in place.
            if (tex == null)
            {
                return;
            }
            GameUtility.AdjustImageSize(196, tex, _productTexture);
        });
        _nameLabel.text = _product.goods_name;
        _product.GetProductType(str => {
            _seriesLabel.text = str;
        });
        _sizeLabel.text = _product.goods_size;
        // The price label is the raw goods_price text followed by a fixed unit suffix.
        _priceLabel.text = _product.goods_price + " 元/片";
    }

    
}
