/*
 * Finds company.json under Application.persistentDataPath and maps its keys onto the public fields
 * with LitJson. ExsitCompanyFile only checks that the file exists. Read also logs a failed parse
 * and then falls back to a new instance whose fields stay null.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 公司信息：保存在数据目录下的 company.json，例如
	/// {"company_id": "1", "company_name": "示例公司"}
	/// </summary>
	public class CompanyInfo
	{
		public string company_id;

		public string company_name;

		public CompanyInfo()
		{
		}

		/// <summary>
		/// 公司信息文件路径
		/// </summary>
		private static string _FilePath
		{
			get { return Application.persistentDataPath + "/company.json"; }
		}

		/// <summary>
		/// 公司信息文件是否存在
		/// </summary>
		public static bool ExsitCompanyFile()
		{
			return File.Exists(_FilePath);
		}

		/// <summary>
		/// 读取公司信息；没有文件或文件无法解析时返回空的公司信息，从不返回 null
		/// </summary>
		public static CompanyInfo Read()
		{
			CompanyInfo info = null;
			if (ExsitCompanyFile()) {
				try {
					info = JsonMapper.ToObject<CompanyInfo>(File.ReadAllText(_FilePath));
				} catch (Exception e) {
					DebugLog.LogError("Cannot read company file: " + e.Message);
				}
			}
			return null != info ? info : new CompanyInfo();
		}
	}
}
