/*
 * As a public field, company_id reaches the form through GetParams, which leaves it out when it is
 * null.
 */
namespace com.quavalia.vroom
{
	/// <summary>
	/// 获取样板房列表请求：发送 company_id
	/// </summary>
	public class RoomSceneRequestModel : RequestModel
	{
		public string company_id;

		public RoomSceneRequestModel(CompanyInfo company) : base()
		{
			this.company_id = company.company_id;
		}
	}
}
