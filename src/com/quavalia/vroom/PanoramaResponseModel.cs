/*
 * Response whose body carries a single panorama's data.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
	public class PanoramaResponseModel : ResponseModel
	{
		public PanoramaItemModel body;

		public PanoramaResponseModel()
		{
			
		}
	}
}
