/*
 * Reports the device's reachability state and checks whether a ping to the master server completes
 * within a timeout, reporting the outcome through a callback. The check is a coroutine and must be
 * driven by StartCoroutine.
 */
using UnityEngine;
using System;
using System.Collections;

namespace com.quavalia.vroom
{
	/// <summary>
	/// Network utility.
	/// </summary>
	public sealed class NetworkUtility
	{
		// 是否有网络连接
		public static bool HasNetworkConnection
		{
			get
			{
				// True for any reachability state except NotReachable, whether local network or
				// carrier data.
				return !(Application.internetReachability == NetworkReachability.NotReachable);
			}
		}

		// 是否是WIFI或网线连接
		public static bool IsWiFiOrCableNetwork
		{
			get
			{
				return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		// 是否是3G或4G网络
		public static bool IsCarrierDataNetwork
		{
			get
			{
				return (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork);
			}
		}
		
		public static IEnumerator CheckConnectionToMasterServer(Action<bool> callback, float timeout = 15)
		{
			var pingMasterServer = new Ping (AppConfig.MASTER_SERVER_IP);

			var startTime = Time.time;
			
			// Polls every 0.1 seconds until the ping completes or timeout seconds of Time.time
			// have passed.
			while (!pingMasterServer.isDone && Time.time < (startTime + timeout)) 
			{
				DebugLog.Log("CheckConnectionToMasterServer  = " + pingMasterServer.isDone + "  "  + pingMasterServer.time + "  "  + Time.time );
				yield return new WaitForSeconds( 0.1f );
			}

			DebugLog.Log("pingMasterServer  = " + pingMasterServer.isDone + " time = " + Time.time + " endtime  " + (startTime + timeout) );

			// Read before DestroyPing so the result survives the release; the callback gets true
			// only when the ping finished within the timeout.
			bool isDone = pingMasterServer.isDone;
			// The ping is released in both outcomes, before the callback runs.
			pingMasterServer.DestroyPing();
			pingMasterServer = null;

			if (isDone) {
				if (callback != null) {
					callback(true);
				}
			} else {
				if (callback != null) {
					callback(false);
				}
			}
		}
	}
}
