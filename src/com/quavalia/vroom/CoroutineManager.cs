using System;
using System.Collections;
using UnityEngine;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 协程管理类
	/// </summary>
	public class CoroutineManager : Singleton<CoroutineManager>
	{
		/// <summary>
		/// 开始时
		/// </summary>
		private void Start()
		{
			
		}

		/// <summary>
		/// 运行协程
		/// </summary>
		/// <param name="coroutine"></param>
		public static void Excute(IEnumerator coroutine)
		{
			// If the singleton instance is absent the coroutine is silently dropped and never
			// runs.
			if(null != Instance) {
				Instance.StartCoroutine(coroutine);
			}
		}

		/// <summary>
		/// 等待指定时间后运行协程
		/// </summary>
		/// <param name="time"></param>
		/// <param name="callback"></param>
		public static void WaitExcute(float time, Action callback)
		{
			// The delay is in scaled game seconds via WaitForSeconds, so it stretches or stops
			// with the time scale.
			Excute(Wait(time, callback));
		}

		/// <summary>
		/// 等待协程
		/// </summary>
		/// <param name="time">等待时间</param>
		/// <param name="callback">回调</param>
		/// <returns></returns>
		public static IEnumerator Wait(float time, Action callback)
		{
			yield return new WaitForSeconds(time);
			// Callback must not be null; it runs once after the wait, on the main thread.
			callback();
		}
	}
}
