/*
 * Each test starts the app through the App console helper and drives it as a user would: it sends
 * commands such as show, click, type, key, wait and quit, then reads the printed object tree or
 * static AppConfig and PlayerLoop state. App.Start takes an optional company id or master server
 * address, and returns the data folder. The tests cover the splash giving way to the home view,
 * the scene list's order, search, filters and sort, sync against the local server and its failure
 * alert, and the exit dialog with the session files it saves. They also check that a toast closed
 * early does not close the next popup.
 */
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using com.quavalia.vroom;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The home screen's jobs, driven through the console as a user would.
	/// </summary>
	public class HomeJobsTests
	{
		[Fact]
		public void StartOpensHomeAndRemovesSplash()
		{
			App.Start();
			string ui = App.Do("show");
			// Line ends are stripped so the two-line match also works with Windows line ends. The
			// four spaces before View_Home mean it is a direct child of FixedRoot.
			Assert.Contains("FixedRoot\n    View_Home(Clone)", ui.Replace("\r", ""));
			Assert.DoesNotContain("Splash", ui);
		}

		[Fact]
		public void RoomListShowsTheCompanysScenesNewestFirst()
		{
			App.Start();
			string list = App.Do("show Scenes_Content");
			// Labels returns the text of every object with that name, in tree order. The name and
			// space lists therefore line up card by card, newest scene first, for the default
			// company.
			Assert.Equal(new[] { "欧式卫生间", "现代卫生间", "欧式客厅", "现代客厅" }, App.Labels(list, "Name_Label"));
			Assert.Equal(new[] { "卫生间", "卫生间", "客厅", "客厅" }, App.Labels(list, "Space_Label"));
			// Index 3 is the fourth card, the sample room with twelve counted uses.
			Assert.Equal("使用12次", App.Labels(list, "Use_Label")[3]);

			// A second start with company 1002 shows only that company's one scene, so the first
			// company's list does not survive a restart.
			App.Start("1002");
			Assert.Equal(new[] { "简约客厅" }, App.SceneNames());
		}

		[Fact]
		public void SearchNarrowsTheListAndCancelRestoresIt()
		{
			App.Start();
			// Typing narrows the cards to names that contain the text. The cancel button brings
			// all four back.
			App.Do("type Search_Input 欧式");
			Assert.Equal(new[] { "欧式卫生间", "欧式客厅" }, App.SceneNames());
			App.Do("click SearchCancel_Button");
			Assert.Equal(4, App.SceneNames().Count);
		}

		[Fact]
		public void FilterBySpaceAndSortByPopularity()
		{
			App.Start();
			// The first card is chosen before filtering, so the later popularity sort moves the
			// chosen room and its border.
			App.Do("click SceneItem_0");
			App.Do("click Filter_Button");
			App.Do("click Space_Toggle");
			App.Do("click Category_Table/KT");
			// The space filter KT leaves the two living rooms, still newest first.
			Assert.Equal(new[] { "欧式客厅", "现代客厅" }, App.SceneNames());

			App.Do("click Category_Table/ALL");
			App.Do("click Sort_Toggle");
			App.Do("click Category_Table/Popularity");
			// Popularity orders the cards by use count, highest first.
			Assert.Equal(new[] { "现代客厅", "欧式客厅", "现代卫生间", "欧式卫生间" }, App.SceneNames());
			// The chosen room moves to the fourth card with its border; a tap on another card moves the border there.
			App.Do("click SceneItem_1");
			// Exactly one Border in the list shows that choosing a card takes the border away from
			// the one chosen before.
			Assert.Single(Regex.Matches(App.Do("show Scenes_Content"), "Border"));
		}

		[Fact]
		public void SyncFetchesAgainAndRefreshesTheList()
		{
			App.Start();
			// A use counted on the server shows only after a sync: the list is cached until then.
			using (var http = new HttpClient()) {
				// The request goes straight to the local server's statistics endpoint for scene 4
				// of company 1001, bypassing the app. The server then counts the use, while the
				// app's cached list stays as it was.
				http.GetAsync(App.ServerUrl + "/api/statistics_scene?company_id=1001&scene_id=4").Result.EnsureSuccessStatusCode();
			}
			// The search leaves the two bathrooms. The first of them is the scene whose use was
			// just counted: 0 before the sync, 1 after it.
			App.Do("type Search_Input 卫生间");
			Assert.Equal("使用0次", App.Labels(App.Do("show Scenes_Content"), "Use_Label")[0]);
			App.Do("click Sync_Button");
			Assert.Equal("使用1次", App.Labels(App.Do("show Scenes_Content"), "Use_Label")[0]);
			// The sync rewrites the cache folder with ten files, the same count the sync test in
			// ModelRulesTests checks. The syncing flag must be cleared once it ends.
			Assert.Equal(10, Directory.GetFiles(AppConfig.ServerDataDirectory).Length);
			Assert.False(AppConfig.IsSyncing);
		}

		[Fact]
		public void SyncWithoutAnAnswerToThePingAlertsAndKeepsTheCache()
		{
			// With a master server address that cannot be resolved, the sync's ping gets no
			// answer.
			App.Start(masterServerIp: "not-an-ip-address");
			string[] cached = Directory.GetFiles(AppConfig.ServerDataDirectory);
			App.Do("click Sync_Button");
			// Waiting 31 seconds is enough for the unanswered ping to end in the network alert.
			App.Do("wait 31");
			Assert.Equal(new[] { "无法更新数据，请检查网络连接是否正常..." }, App.Labels(App.Do("show PopupRoot"), "Content_Label"));
			// A failed sync deletes no cached file, and the list keeps its four scenes.
			Assert.All(cached, file => Assert.True(File.Exists(file)));
			Assert.Equal(4, App.SceneNames().Count);
		}

		[Fact]
		public void ExitAsksThenQuitsAndSavesTheSession()
		{
			string dataDir = App.Start();
			// The full-screen state is read before Escape, because on the desktop player Escape
			// also toggles it.
			bool fullScreen = Screen.fullScreen;
			App.Do("key Escape");
			Assert.Equal(new[] { "亲，要退出示例虚拟间吗？" }, App.Labels(App.Do("show PopupRoot"), "Content_Label"));
			// On the desktop player Escape also switches between full screen and a window.
			Assert.NotEqual(fullScreen, Screen.fullScreen);
			App.Do("click No_Button");
			// Answering No closes the dialog without asking the player loop to quit.
			Assert.False(PlayerLoop.QuitRequested);

			App.Do("click Exit_Button");
			App.Do("click Yes_Button");
			Assert.True(PlayerLoop.QuitRequested);
			// The quit command runs the app's quit handling, which writes client.json to the data
			// folder and the room list cache to the server data folder.
			App.Do("quit");
			Assert.True(File.Exists(Path.Combine(dataDir, "client.json")));
			Assert.True(File.Exists(AppConfig.ServerDataDirectory + "RoomSceneResponseModel.json"));
		}

		[Fact]
		public void AToastClosedEarlyLeavesTheNextPopupOpen()
		{
			App.Start();
			PopupsManager.ShowToastShortTime("提示");
			// The short toast is closed at once, while whatever delay it started keeps running.
			PopupsManager.Close();
			App.Do("click Exit_Button");
			// Two seconds lets that delay run out. The exit dialog opened after the toast must
			// still be showing.
			App.Do("wait 2");
			Assert.Equal(new[] { "亲，要退出示例虚拟间吗？" }, App.Labels(App.Do("show PopupRoot"), "Content_Label"));
		}
	}
}
