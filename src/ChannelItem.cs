/*
 * Binds a product to one of four colour channel slots and shows its thumbnail on a child named
 * Texture. Setting Product swaps in a placeholder, requests the thumbnail asynchronously and
 * writes the product to the PavingManager slot for _index. Clicking stores _index as ViewMain's
 * current channel. Awake must run before Product is assigned.
 */
using UnityEngine;
using com.quavalia.vroom;


public class ChannelItem : MonoBehaviour 
{
	#region Attributes

	private GoodsCommonItemModel _product ;
    public GoodsCommonItemModel Product
    {
        get{
            return _product ;
        }
		
		set{
			_product = value;
			ChangeChannelInfo();
		}
		
    }

	private UIToggle _toggle;
	
	public UIToggle Toggle
	{
		get{
			return _toggle;
		}
	}

	[SerializeField]
	private int _index = 0;
	


	private UITexture _texture;


	#endregion
	#region Unity method

	// Use this for initialization
	private void Awake () {
		_texture = GameUtility.FindChild( transform, "Texture" ).GetComponent< UITexture >();
		_toggle = GetComponent<UIToggle>();
		
		UIEventListener.Get( gameObject ).onClick = OnChannelClick;
	}


	#endregion

	#region Private method

	private void OnChannelClick(GameObject go)
	{
		// Ignores NGUI touch ID -2, which is the right mouse button.
		if( UICamera.currentTouchID == -2  )
			return;

		ViewMain.Instance._curChannelIndex = _index;
	}
	
	private void ChangeChannelInfo()
	{
		SetTexture();
		ChangeChannel();
	}
	
	
	private void SetTexture()
	{
		_texture.mainTexture = Global.Thumbnail;
		
		if (_product == null)
		{
			// An empty slot keeps the placeholder at 72 by 73. A loaded thumbnail is fitted
			// against 73.
			_texture.width = 72;
			_texture.height = 73;
			return;
		}
		
		_product.GetThumbnail(
			(tex)=>
			{
				if (tex != null)
				{
					GameUtility.AdjustImageSize(73,tex,_texture);
				}
				
			}
		);
		;
		
	}

	
	
	private void ChangeChannel()
	{


		switch( _index )
		{
		    case 0:{
					com.quavalia.vroom.PavingManager.ProductItem_Red = _product;
				break;
		    }
				
			case 1:{
					com.quavalia.vroom.PavingManager.ProductItem_Green = _product;
				break;
			}

			case 2:{
				com.quavalia.vroom.PavingManager.ProductItem_Blue = _product;
				break;
			}
			
			case 3:{
				com.quavalia.vroom.PavingManager.ProductItem_Black = _product;
				break;
			}

		}









	}
	#endregion
}
