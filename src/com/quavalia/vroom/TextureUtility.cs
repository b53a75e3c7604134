/*
 * Prepares loaded textures for rendering by setting wrap mode, filtering and mipmaps, and
 * compresses textures whose sides are both powers of two. Setting rebuilds the texture and
 * destroys the input, so callers must use only the returned copy. PaveSetting changes the given
 * texture in place and returns it.
 */
using System;



using UnityEngine;



namespace com.quavalia.vroom
{

public sealed class TextureUtility



{



	#region Classes



	#region STATIC FUNCTIONS





	public static bool IsPowerOf2( int number )



	{



		// Clearing the lowest set bit leaves zero only for powers of two: 256 & 255 is 0, while
		// 300 & 299 is 296.
		return ( number & ( number - 1 ) ) == 0;



	}







	/// <summary>



	///



	/// </summary>



	/// <param name="texture2D"></param>



	/// <param name="mipmap">Whether to create mip map for the new texture</param>



	/// <param name="wrapMode"></param>



	/// <returns></returns>



	public static Texture2D Setting( Texture2D texture2D, bool mipmap, TextureWrapMode wrapMode )



	{



		if( texture2D == null )



		{



			return null;



		}





		// RGB24 has no alpha channel, so it round-trips through JPG; other formats go through PNG.
		byte[] data = ( texture2D.format == TextureFormat.RGB24 ) ? texture2D.EncodeToJPG() : texture2D.EncodeToPNG();



		Texture2D result = new Texture2D( texture2D.width, texture2D.height, texture2D.format, mipmap );



		result.LoadImage( data );



		result.wrapMode = wrapMode;





		if( mipmap )



		{



			result.filterMode = FilterMode.Trilinear;



			result.anisoLevel = 16;



		}





		if( TextureUtility.IsPowerOf2( result.width ) && TextureUtility.IsPowerOf2( result.height ) )



		{



			result.Compress( true );



		}





		UnityEngine.Object.Destroy( texture2D );



		return result;



	}

	
	public static Texture2D PaveSetting( Texture2D texture2D, bool mipmap, TextureWrapMode wrapMode )



	{



		if( texture2D == null )



		{



			return null;



		}

		
		texture2D.mipMapBias = 1f;
		texture2D.wrapMode = wrapMode;
		
		if( mipmap )
		{
			
			texture2D.filterMode = FilterMode.Bilinear;
			texture2D.anisoLevel = 1;
		}
		

		if( TextureUtility.IsPowerOf2( texture2D.width ) && TextureUtility.IsPowerOf2( texture2D.height ) )



		{



			texture2D.Compress( true );



		}



		
		return texture2D;
	}


	#endregion

	#endregion



}

}
