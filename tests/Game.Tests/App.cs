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
					var server = Server.ServerHost.Start("http://127.0.0.1:0", NewFolder());
					_serverUrl = server.Urls.First();
				}
				return _serverUrl;
			}
		}

		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>A fresh data folder and app state, with the server running; no scene yet.</summary>
		public static string Prepare(string companyId = "1001", string masterServerIp = "127.0.0.1")
		{
			PlayerLoop.Reset();
			ModelInfo.Clear();
			string dataDir = NewFolder();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			Environment.SetEnvironmentVariable("GAME_INTERFACE_URL", ServerUrl + "/interfaces");
			Environment.SetEnvironmentVariable("GAME_MASTER_SERVER_IP", masterServerIp);
			if (companyId != null) {
				File.WriteAllText(Path.Combine(dataDir, "company.json"), "{\"company_id\": \"" + companyId + "\", \"company_name\": \"示例公司\"}");
			}
			return dataDir;
		}

		/// <summary>Prepares, builds the start scene and lets it run, as the player's start does.</summary>
		public static string Start(string companyId = "1001", string masterServerIp = "127.0.0.1")
		{
			string dataDir = Prepare(companyId, masterServerIp);
			StartScene.Build();
			PlayerLoop.Run(0.5f);
			return dataDir;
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
