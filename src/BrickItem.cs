/*
 * Binds a paving product to one of four colour channel slots and shows its thumbnail. Setting
 * Product swaps in a placeholder texture, requests the thumbnail asynchronously and writes the
 * product into the PavingManager slot chosen by _index. A click stores _index as ViewMain's
 * current channel. Awake must run before Product is set, because the setter uses the cached
 * texture.
 */
using UnityEngine;
using com.quavalia.vroom;


public class BrickItem : MonoBehaviour 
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

	/// <summary>
	/// Channel slot set in the Inspector: 0 is red, 1 green, 2 blue and 3 black. Any other value
	/// updates no PavingManager slot.
	/// </summary>
	[SerializeField]
	private int _index = 0;
	


	private UITexture _texture;


	#endregion
	#region Unity method

	// Use this for initialization
	private void Awake () {
		_texture = GetComponent< UITexture >();
		_toggle = GetComponent<UIToggle>();
		
		UIEventListener.Get( gameObject ).onClick = OnChannelClick;
	}


	#endregion

	#region Private method

	private void OnChannelClick(GameObject go)
	{
		// NGUI uses touch ID -2 for the right mouse button, so right clicks leave the current
		// channel unchanged.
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
			_texture.width = 104;
			_texture.height = 104;
			return;
		}
		
		_product.GetThumbnail(
			(tex)=>
			{
				if (tex != null)
				{
					GameUtility.AdjustImageSize(104,tex,_texture);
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
