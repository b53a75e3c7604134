/*
 * These tests check the model layer without the UI. They write catalogue files into the server
 * data folder, call ModelManager, ModelInfo, request models, DownloadManager and AssetUtility
 * directly, and run PlayerLoop for a fraction of a second so that callbacks and coroutines finish.
 * App.Prepare sets up a fresh data folder, company and server before each case. The cases cover
 * the room list's filters and sorts, a sync finishing once, requests failing with a single
 * callback, download queue and retry behaviour, cached image lookup, and how request parameters
 * and company info are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.quavalia.vroom;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules the home jobs rest on: the room filters and sorts, the sync countdown, and how a
	/// request sends its parameters and reports a failure.
	/// </summary>
	public class ModelRulesTests
	{
		static List<string> RoomScenes(string roomTypeId, string styleId, CacheType cacheType, SortType sortType, string search = "")
		{
			List<string> ids = null;
			// Half a second of player loop lets the callback run. The ids are null if it never
			// ran.
			ModelManager.GetRoomScenes(list => ids = list.Select(room => room.id).ToList(), roomTypeId, styleId, cacheType, sortType, search);
			PlayerLoop.Run(0.5f);
			return ids;
		}

		[Fact]
		public void RoomScenesAreFilteredAndSorted()
		{
			App.Prepare();
			// The list on disk answers before the network; scene "b" was opened last, "c" is downloaded.
			File.WriteAllText(AppConfig.ServerDataDirectory + "RoomSceneResponseModel.json", @"{""respMessage"":""ok"",""body"":[
				{""id"":""a"",""scene_name"":""Modern Hall"",""scene_space_id"":""1"",""scene_style_id"":""1"",""update_time"":""30"",""use_num"":""1"",""scene_asset"":""a.unity3d""},
				{""id"":""b"",""scene_name"":""Classic Hall"",""scene_space_id"":""1"",""scene_style_id"":""2"",""update_time"":""10"",""use_num"":""9"",""scene_asset"":""b.unity3d"",""recent_open_timestamp"":5},
				{""id"":""c"",""scene_name"":""Modern Bath"",""scene_space_id"":""2"",""scene_style_id"":""1"",""update_time"":""20"",""use_num"":""4"",""scene_asset"":""C.unity3d""}]}");
			// Only c's bundle exists, written as c.unity3d while its scene_asset reads C.unity3d,
			// and the Cached case below still counts c as downloaded.
			File.WriteAllText(AppConfig.RoomSceneAssetDirectory + "c.unity3d", "bundle");

			// Recent puts b first, the only scene with an open time.
			Assert.Equal(new[] { "b", "a", "c" }, RoomScenes("quavalia", "", CacheType.All, SortType.Recent));
			// Newest orders by update_time, highest first: a at 30, c at 20, b at 10.
			Assert.Equal(new[] { "a", "c", "b" }, RoomScenes("quavalia", "quavalia", CacheType.All, SortType.Newest));
			// Popularity orders by use_num, highest first: b at 9, c at 4, a at 1. Empty ids, like
			// the word passed above, filter nothing.
			Assert.Equal(new[] { "b", "c", "a" }, RoomScenes("", "", CacheType.All, SortType.Popularity));
			// Space id 1 keeps a and b.
			Assert.Equal(new[] { "a", "b" }, RoomScenes("1", "quavalia", CacheType.All, SortType.Newest));
			// Style id 1 keeps a and c.
			Assert.Equal(new[] { "a", "c" }, RoomScenes("quavalia", "1", CacheType.All, SortType.Newest));
			Assert.Equal(new[] { "c" }, RoomScenes("quavalia", "quavalia", CacheType.Cached, SortType.Newest));
			Assert.Equal(new[] { "a", "b" }, RoomScenes("quavalia", "quavalia", CacheType.Not_Download, SortType.Newest));
			// The search ignores case and matches Modern Hall and Modern Bath.
			Assert.Equal(new[] { "a", "c" }, RoomScenes("quavalia", "quavalia", CacheType.All, SortType.Newest, "MODERN"));
		}

		[Fact]
		public void SyncFinishesOnceAfterAllNineCatalogues()
		{
			App.Prepare();
			int finished = 0;
			ModelManager.OnSync(() => finished++);
			PlayerLoop.Run(1f);
			Assert.Equal(1, finished);
			Assert.False(AppConfig.IsSyncing);
			// One callback, a cleared syncing flag and ten cache files show that all the catalogue
			// requests ended before the sync called back.
			Assert.Equal(10, Directory.GetFiles(AppConfig.ServerDataDirectory).Length);
		}

		[Fact]
		public void SyncWithoutACompanyFetchesNothing()
		{
			App.Prepare(companyId: null);
			int finished = 0;
			ModelManager.OnSync(() => finished++);
			PlayerLoop.Run(1f);
			Assert.Equal(1, finished);
			// Without a company the sync still calls back once, but writes no file.
			Assert.Empty(Directory.GetFiles(AppConfig.ServerDataDirectory));
		}

		[Fact]
		public void AFailedRequestStillCallsBackOnceWithTheServersMessage()
		{
			App.Prepare(companyId: null);
			var answers = new List<KeyValuePair<bool, RoomSceneResponseModel>>();
			ModelInfo.GetRoomScene(kvp => answers.Add(kvp), true);
			PlayerLoop.Run(1f);
			Assert.Single(answers);
			Assert.False(answers[0].Key);
			// The server's refusal comes back as false, carrying its message, and no cache file is
			// written.
			Assert.Equal("company_id required", answers[0].Value.respMessage);
			Assert.False(File.Exists(AppConfig.ServerDataDirectory + "RoomSceneResponseModel.json"));

			answers.Clear();
			// Port 1 on the loopback refuses the connection. Even so, the callback runs exactly
			// once, with a non-empty message.
			new RoomSceneRequestModel(new CompanyInfo()).Send<RoomSceneRequestModel, RoomSceneResponseModel>("http://127.0.0.1:1/api/room_scene", null, kvp => answers.Add(kvp));
			PlayerLoop.Run(1f);
			Assert.Single(answers);
			Assert.False(answers[0].Key);
			Assert.False(string.IsNullOrEmpty(answers[0].Value.respMessage));

			App.Start(companyId: null);
			Assert.Empty(App.SceneNames());

			// Without the interface list every request fails, and a sync and a download still end.
			App.Prepare(serverUrl: "http://127.0.0.1:1");
			var classes = new List<bool>();
			ModelInfo.GetGoodsClass(kvp => classes.Add(kvp.Key));
			int finished = 0;
			ModelManager.OnSync(() => finished++);
			new PavingTypeItemModel { paving_thumbnail = "tile.png" }.DownloadThumbnail(() => finished++);
			PlayerLoop.Run(2f);
			Assert.Equal(new[] { false }, classes);
			Assert.Equal(2, finished);
			Assert.False(AppConfig.IsSyncing);
		}

		static IEnumerator Frames(int count)
		{
			for (int i = 0; i < count; i++) {
				yield return null;
			}
		}

		[Fact]
		public void AQueuedDownloadStartsOnceAndAFailedOneIsNotRepeated()
		{
			App.Prepare();
			DownloadManager manager = Singleton<DownloadManager>.Instance;
			manager.StopAndClean();
			int finished = 0;
			var task = new Task(Frames(20), false);
			task.onFinished += stopped => finished++;
			manager.Download(task);
			PlayerLoop.Run(0.3f);
			// After 0.3 seconds the twenty-frame task is still processing. By one second it has
			// left the queue and called back exactly once.
			Assert.Single(manager.ProcessingTask);
			PlayerLoop.Run(0.7f);
			Assert.Empty(manager.ProcessingTask);
			Assert.Equal(1, finished);

			// A file the server does not have is asked for once.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int requests = 0;
			System.Threading.Tasks.Task.Run(() => {
				while (true) {
					using (TcpClient client = listener.AcceptTcpClient()) {
						requests++;
						client.GetStream().Read(new byte[4096], 0, 4096);
						client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
					}
				}
			});
			AssetUtility.DownloadDataAsync(App.NewFolder(), "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/missing.png", null, () => { });
			Thread.Sleep(1000);
			listener.Stop();
			// One connection in the second before the listener stops means the failed download was
			// not asked for again.
			Assert.Equal(1, requests);
		}

		[Fact]
		public void AnImageIsCachedUnderItsWholeWidthAndAMissingOneIsDoneAtOnce()
		{
			App.Prepare();
			string dir = App.NewFolder() + "/";
			File.WriteAllBytes(dir + "tile_64.png", new Texture2D(2, 2).EncodeToPNG());
			File.WriteAllBytes(dir + "tile_1024.png", new Texture2D(4, 4).EncodeToPNG());
			var widths = new Dictionary<string, int>();
			foreach (string width in new[] { "64", "1024" }) {
				// The server at port 1 cannot be reached, so each texture comes from the cached
				// file named with the URL's full width: 64 picks the 2x2 file and 1024 the 4x4
				// one.
				AssetUtility.LoadImageImmediate(dir, "http://127.0.0.1:1/tile.png?imageView2/0/w/" + width + "/h/64", tex => widths[width] = tex == null ? 0 : tex.width);
			}
			PlayerLoop.Run(0.5f);
			Assert.Equal(2, widths["64"]);
			Assert.Equal(4, widths["1024"]);

			var product = new GoodsCommonItemModel();
			int done = 0;
			product.DownloadSmallImage(() => done++);
			product.DownloadBigImage(() => done++);
			// A product with no image set calls both callbacks at once, before any player loop
			// runs.
			Assert.Equal(2, done);
		}

		[Fact]
		public void ARequestSendsItsSetPublicFields()
		{
			var info = new CompanyInfo { company_id = "1001" };
			Assert.Equal(new[] { "company_id=1001", "scene_id=7" },
				new StatisticsSceneRequestModel(info, "7").GetParams().Select(p => p.Key + "=" + p.Value));
			// With no company id set, no parameter is sent.
			Assert.Empty(new RoomSceneRequestModel(new CompanyInfo()).GetParams());
		}

		[Fact]
		public void CompanyInfoIsNeverNull()
		{
			string dataDir = App.Prepare(companyId: null);
			Assert.False(CompanyInfo.ExsitCompanyFile());
			// With no company file, and with a file that is not JSON, Read still returns an
			// object, whose company id is null.
			Assert.Null(CompanyInfo.Read().company_id);
			File.WriteAllText(Path.Combine(dataDir, "company.json"), "not json");
			Assert.Null(CompanyInfo.Read().company_id);
		}
	}
}
