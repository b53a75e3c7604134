/*
 * Reports platform names and a hashed device identifier. Both name properties check
 * Application.platform, count an editor as its desktop platform and report anything else as
 * Unknown. DeviceID builds on SystemType.
 */
using System.Text;



using UnityEngine;



namespace com.quavalia.vroom
{
public sealed class SystemInfoUtility



{



	#region Classes

	/// <summary>

	/// 设备唯一标识

	/// </summary>

	public static string DeviceID{



		get{				

			// Hashes the system name followed by Unity's device identifier, encoded as UTF-8. On a
			// Windows player, for example, the input is windows followed by the identifier, so the
			// platform name is part of the hashed value.
			return CryptographyUtility.EncryptMD5_16( SystemType + UnityEngine.SystemInfo.deviceUniqueIdentifier, Encoding.UTF8 );



		}	



	}

	



	/// <summary>

	/// 设备平台

	/// </summary>

	public static string DeviceType{



		get{	

			if( Application.platform == RuntimePlatform.WindowsPlayer ||  Application.platform == RuntimePlatform.WindowsEditor )



			{

				// DeviceType uses the short labels pc and mac, where SystemType returns windows
				// and macOS for the same platforms.
				return "pc";

			}



			if( Application.platform == RuntimePlatform.OSXPlayer ||  Application.platform == RuntimePlatform.OSXEditor )



			{

				return "mac";

			}



			if( Application.platform == RuntimePlatform.Android )



			{

				return "android";

			}



			if( Application.platform == RuntimePlatform.IPhonePlayer  )



			{

				return "ios";

			}

			

			return "Unknown";			



		}



	}





	/// <summary>

	/// 系统类型

	/// </summary>

	public static string SystemType{



		get{	

			if( Application.platform == RuntimePlatform.WindowsPlayer ||  Application.platform == RuntimePlatform.WindowsEditor )



			{

				return "windows";

			}



			if( Application.platform == RuntimePlatform.OSXPlayer ||  Application.platform == RuntimePlatform.OSXEditor )

			{

				return "macOS";

			}



			if( Application.platform == RuntimePlatform.Android )

			{

				return "android";

			}



			if( Application.platform == RuntimePlatform.IPhonePlayer  )



			{

				return "ios";

			}

			return "Unknown";			



		}



	}



	public SystemInfoUtility()



	{



	}



	#endregion



}

}
