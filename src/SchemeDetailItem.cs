/*
 * Builds a detail block for one room scheme. Assigning Scheme shows the paving type's thumbnail
 * and name. It then creates one SchemeProductItem per product under the product parent, placing
 * each below the previous one by the prefab height plus _spacing. Finally it grows the product
 * background and the container widget to fit the list and exposes the container's new height
 * through ItemHeight.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.quavalia.vroom;

public class SchemeDetailItem : MonoBehaviour 
{
    private RoomSceneSchemeModel _scheme;
    /// <summary>
    /// Stays 0 until a scheme with a non-null product list has been laid out.
    /// </summary>
    private int _itemHeight = 0;

    [SerializeField]
    private int _spacing = 10;


    private UIWidget _SchemeDetailContainer;
    private UITexture _paveTexture;
    private UILabel _paveInfoLabel;
    private UISprite _productsBack;
    private GameObject _schemeProductParent;

    public RoomSceneSchemeModel Scheme
    {
        get
        {
            return _scheme;
        }
        set
        {
            _scheme = value;
            InitSchemeDetail();
        }
    }
    public int ItemHeight
    {
        get
        {
            return _itemHeight;
        }
    }

	void Awake () 
	{
        InitWidgets();
	}



    /// <summary>
    /// init the widgets
    /// </summary>
    private void InitWidgets()
    {
        // Takes the first UIWidget found, which is this object's own widget if it has one.
        _SchemeDetailContainer = GetComponentInChildren<UIWidget>();
        _paveTexture = GameUtility.FindChild(transform, "Pave_Texture").GetComponent<UITexture>();
        _paveInfoLabel = GameUtility.FindChild(transform, "PaveInfo_Label").GetComponent<UILabel>();
        _productsBack = GameUtility.FindChild(transform, "ProductsBack").GetComponent<UISprite>();
        _schemeProductParent = GameUtility.FindChild(transform, "SchemeProductParent");
    }

    private void InitSchemeDetail()
    {
        _paveTexture.mainTexture = Global.Thumbnail;
        _scheme.PavingType.GetThumbnail(tex => {
            if (tex == null)
            {
                return;
            }
            GameUtility.AdjustImageSize(104, tex, _paveTexture);
        });
        _paveInfoLabel.text = _scheme.PavingType.name;

        // With no product list the block keeps its base height and ItemHeight is not updated.
        if (_scheme.ProductList == null)
        {
            return;
        }
        List<GoodsCommonItemModel> productList = _scheme.ProductList;
        InsSchemeProductItems(productList);
    }

    private void InsSchemeProductItems(List<GoodsCommonItemModel> productList)
    {

        string path = ViewFrame.ViewResourceDefine.ItemDir + ViewFrame.ViewResourceDefine.itemPath[ViewFrame.ItemID.ItemID_ScemeProduct];

        GameObject prefab = Resources.Load<GameObject>(path);

        UIWidget prefabWidget = prefab.GetComponent<UIWidget>();

        int itemHight = prefabWidget.height;

        Vector3 insertPos = Vector3.zero;

        for (int i = 0, j = productList.Count; i < j; i++)
        {

            GameObject itemobj = GameUtility.CreatItem(_schemeProductParent, prefab);


            SchemeProductItem item = itemobj.GetComponent<SchemeProductItem>();
            item.Product = productList[i];
            item.Index = i + 1;
            if (i == j - 1)
            {
                item.IsLast = true;
            }
            // The first item keeps the position the prefab gives it and anchors the column. Each
            // later item goes itemHight + _spacing lower, so with 80 and 10 the third item sits
            // 180 units below the first.
            if (i == 0)
            {
                insertPos = item.transform.localPosition;
            }
            else 
            {
                item.transform.localPosition = insertPos + new Vector3(0, -itemHight - _spacing, 0);
                insertPos = item.transform.localPosition;
            } 
        }

        //adjust the products back frame

        int defaultBackHight = _productsBack.height - prefab.GetComponent<UIWidget>().height;
        // Example: 3 products of height 80 with spacing 10 give 270. The back frame becomes 270
        // plus its height minus one prefab height, and the container grows by 270.
        int wholeItemHight = productList.Count * (itemHight + _spacing);

        _productsBack.height = wholeItemHight + defaultBackHight;

        //adjust the whole item size

        int wholedetailItemHight = _SchemeDetailContainer.height + wholeItemHight;

        // The container grows by the products' total height on top of whatever height it has now.
        _SchemeDetailContainer.height = wholedetailItemHight;

        _itemHeight = wholedetailItemHight;

    }

	
}
