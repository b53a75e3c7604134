/*
 * Response giving the directory used for product images.
 */
namespace com.quavalia.vroom
{
	public class UserResourceResponseModel : ResponseModel
	{
		public string product_image_dir;
	}
}
