using System;
using UnityEngine;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 客户端（当前账户）信息：保存在数据目录下的 client.json
	/// </summary>
	public class ClientInfo
	{
		public string company_id;

		public string user_id;

		/// <summary>
		/// 保存时间 (Unix 秒)
		/// </summary>
		public string save_time;

		public ClientInfo()
		{
		}

		/// <summary>
		/// 客户端信息文件路径
		/// </summary>
		private static string _FilePath
		{
			get { return Application.persistentDataPath + "/client.json"; }
		}

		/// <summary>
		/// 保存当前账户数据：公司 ID、设备 ID 与保存时间
		/// </summary>
		public static void Save()
		{
			CompanyInfo company = CompanyInfo.Read();
			ClientInfo info = new ClientInfo();
			info.company_id = company.company_id;
			info.user_id = SystemInfoUtility.DeviceID;
			info.save_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			FileUtility.SaveObjectToJsonFile(_FilePath, info);
		}
	}
}
