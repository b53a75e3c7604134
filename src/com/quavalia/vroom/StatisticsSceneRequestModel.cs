/*
 * GetParams sends both public fields. The constructor reads info.company_id, so a null CompanyInfo
 * throws.
 */
namespace com.quavalia.vroom
{
	/// <summary>
	/// 样板房使用统计请求：发送 company_id 与 scene_id
	/// </summary>
	public class StatisticsSceneRequestModel : RequestModel
	{
		public string company_id;

		public string scene_id;

		public StatisticsSceneRequestModel(CompanyInfo info, string roomSceneID) : base()
		{
			this.company_id = info.company_id;
			this.scene_id = roomSceneID;
		}
	}
}
