/*
 * Request for user resources, carrying the id of the given company.
 */
namespace com.quavalia.vroom
{
	public class UserResourceRequestModel : RequestModel
	{
		public string company_id;

		public UserResourceRequestModel(CompanyInfo company)
		{
			company_id = company.company_id;
		}
	}
}
