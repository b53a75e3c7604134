/*
 * Base class for server requests. Subclasses declare their parameters as public fields or
 * properties, and GetParams collects them by reflection. Send runs _Send through CoroutineManager;
 * _Send posts the parameters, waits for the WWW, parses the text into R with LitJson, saves a
 * successful reply to disk and reports the outcome through the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using LitJson;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 请求模型基类：以表单 POST 参数，用 LitJson 解析返回
	/// </summary>
	public class RequestModel
	{
		public RequestModel()
		{
		}

		/// <summary>
		/// 要发送的参数：默认是请求中所有值不为 null 的公有字段与属性
		/// </summary>
		public virtual List<KeyValuePair<string, string>> GetParams()
		{
			List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				object value = field.GetValue(this);
				if (null != value) {
					// Values are sent as ToString(), so an int 3 goes out as "3"; a null member is
					// left out rather than sent empty.
					parameters.Add(new KeyValuePair<string, string>(field.Name, value.ToString()));
				}
			}
			foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
				// Indexers and write-only properties are skipped, because GetValue without index
				// arguments can't read them.
				if (!property.CanRead || property.GetIndexParameters().Length > 0) {
					continue;
				}
				object value = property.GetValue(this, null);
				if (null != value) {
					parameters.Add(new KeyValuePair<string, string>(property.Name, value.ToString()));
				}
			}
			return parameters;
		}

		/// <summary>
		/// 发送请求。回调只调用一次：成功为 (true, 返回)，并把返回文本存为
		/// ServerDataDirectory/&lt;R&gt;.json；失败为 (false, 返回)，其 respMessage 为服务器的消息或错误描述
		/// </summary>
		public void Send<T, R>(string url, T request, Action<KeyValuePair<bool, R>> callback)
			where T : RequestModel
			where R : ResponseModel, new()
		{
			CoroutineManager.Excute(_Send<T, R>(url, request, callback));
		}

		private IEnumerator _Send<T, R>(string url, T request, Action<KeyValuePair<bool, R>> callback)
			where T : RequestModel
			where R : ResponseModel, new()
		{
			RequestModel model = null != request ? request : this;

			WWW www = null;
			string error = null;
			try {
				WWWForm form = new WWWForm();
				int count = 0;
				foreach (KeyValuePair<string, string> kvp in model.GetParams()) {
					// A null value is not sent at all.
					if (null != kvp.Value) {
						form.AddField(kvp.Key, kvp.Value);
						count++;
					}
				}
				// With no fields, WWW sends a GET without a body; one or more fields make it a
				// POST.
				www = count > 0 ? new WWW(url, form) : new WWW(url);
			} catch (Exception e) {
				error = e.Message;
			}

			if (null != www) {
				yield return www;
				// A transport error is kept even if parsing also fails below, because a parse
				// error is recorded only while error is empty.
				error = www.error;
			}

			R response = null;
			string text = null;
			if (null != www) {
				text = www.text;
				try {
					response = JsonMapper.ToObject<R>(text);
				} catch (Exception e) {
					if (string.IsNullOrEmpty(error)) {
						error = "Invalid reply: " + e.Message;
					}
				}
				if (null == response && string.IsNullOrEmpty(error)) {
					error = "Empty reply";
				}
			}

			bool success = string.IsNullOrEmpty(error) && null != response;
			if (success) {
				try {
					// The file is named after the reply type, e.g. RoomSceneResponseModel.json, so
					// each type keeps only its latest reply. A failed write is logged, but the
					// request still counts as a success.
					File.WriteAllText(AppConfig.ServerDataDirectory + typeof(R).Name + ".json", text);
				} catch (Exception e) {
					DebugLog.LogError("Cannot save reply: " + e.Message);
				}
			} else {
				DebugLog.LogError("Request failed: " + url + " " + error);
				if (null == response) {
					response = new R();
				}
				// A message the server put in the reply is kept; only an empty one is replaced by
				// the local error.
				if (string.IsNullOrEmpty(response.respMessage)) {
					response.respMessage = error;
				}
			}

			if (null != callback) {
				callback(new KeyValuePair<bool, R>(success, response));
			}
		}
	}
}
