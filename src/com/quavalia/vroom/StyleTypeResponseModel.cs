/*
 * Response whose body holds the list of style entries.
 */
using System.Collections.Generic;

namespace com.quavalia.vroom
{
	public class StyleTypeResponseModel : ResponseModel
	{
		public List<StyleTypeItemModel> body;
	}
}
