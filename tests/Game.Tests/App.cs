using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.quavalia.vroom;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Starts the app as the player does, in-process, against the backend stand-in on a free
	/// loopback port, with a fresh data folder holding the company file.
	/// </summary>
	public static class App
	{
		static string _serverUrl;

		public static string ServerUrl
		{
			get
			{
				if (_serverUrl == null) {
					_serverUrl = StartServer();
				}
				return _serverUrl;
			}
		}

		/// <summary>A backend stand-in of its own, with fresh state; answers its base URL.</summary>
		public static string StartServer()
		{
			return Server.ServerHost.Start("http://127.0.0.1:0", NewFolder()).Urls.First();
		}

		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>A fresh data folder and app state, with the server running; no scene yet.</summary>
		public static string Prepare(string companyId = "1001", string masterServerIp = "127.0.0.1", string serverUrl = null)
		{
			PlayerLoop.Reset();
			ModelInfo.Clear();
			string dataDir = NewFolder();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			Environment.SetEnvironmentVariable("GAME_INTERFACE_URL", (serverUrl ?? ServerUrl) + "/interfaces");
			Environment.SetEnvironmentVariable("GAME_MASTER_SERVER_IP", masterServerIp);
			if (companyId != null) {
				File.WriteAllText(Path.Combine(dataDir, "company.json"), "{\"company_id\": \"" + companyId + "\", \"company_name\": \"示例公司\"}");
			}
			return dataDir;
		}

		/// <summary>Prepares, builds the start scene and lets it run, as the player's start does.</summary>
		public static string Start(string companyId = "1001", string masterServerIp = "127.0.0.1", string serverUrl = null)
		{
			string dataDir = Prepare(companyId, masterServerIp, serverUrl);
			StartScene.Build();
			PlayerLoop.Run(0.5f);
			return dataDir;
		}

		/// <summary>
		/// Opening a room counts a use on the server, so the room tests have a server stand-in of
		/// their own and leave the counts the home tests check alone.
		/// </summary>
		public static readonly Lazy<string> RoomServerUrl = new Lazy<string>(StartServer);

		/// <summary>Starts the app against the room tests' server, downloads and opens 现代客厅 (the fourth card).</summary>
		public static string OpenRoom()
		{
			string dataDir = Start(serverUrl: RoomServerUrl.Value);
			Do("click SceneItem_3");
			WaitFor("SceneItem_3", "Open");
			Do("click SceneItem_3");
			WaitFor("FixedRoot", "View_Main");
			return dataDir;
		}

		/// <summary>Lets the game run until `show NAME` contains the text (at most 10 s), as a user waits.</summary>
		public static void WaitFor(string name, string text)
		{
			for (int i = 0; i < 20 && !Do("show " + name).Contains(text); i++) {
				Do("wait 0.5");
			}
		}

		public static string Do(string command)
		{
			return GameConsole.Execute(command);
		}

		/// <summary>The texts of the labels with that object name in a `show` answer, top to bottom.</summary>
		public static List<string> Labels(string shown, string name)
		{
			return Regex.Matches(shown, "^\\s*" + Regex.Escape(name) + "  label=\"([^\"]*)\"", RegexOptions.Multiline)
				.Select(m => m.Groups[1].Value).ToList();
		}

		public static List<string> SceneNames()
		{
			return Labels(Do("show Scenes_Content"), "Name_Label");
		}
	}
}
