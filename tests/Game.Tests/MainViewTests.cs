/*
 * These tests open the sample room 现代客厅 through the console, click through the main view and the
 * panels it opens, and check three things: the printed object tree, the room's material values
 * printed by the room command, and static state in AppConfig and PavingManager. States and
 * App.Labels pick values out of that printed tree. A show line holds an object's name, an optional
 * (Clone), two spaces and then its state, and an object printed with no state is visible. The
 * rules tests at the end write catalogue files into the server data folder, call ModelManager
 * directly, and run the player loop briefly so the callbacks fire. Dispose turns the static grout
 * mode off after every test, because the brick filter leaves it on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.quavalia.vroom;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The main view's jobs and the views opened from it (catalogue, pave and grout filters,
	/// settings, save and scheme preview), driven through the console in the sample room 现代客厅
	/// (the fourth card), and the rules the product and pattern lists rest on.
	/// </summary>
	public class MainViewTests : IDisposable
	{
		/// <summary>The grout mode is static and closing its filter leaves it on: each test leaves it off.</summary>
		public void Dispose()
		{
			AppConfig.IsEnableTileGap = false;
		}

		/// <summary>Opens 现代客厅 and waits until its first product has taken its first pattern.</summary>
		static string OpenRoom()
		{
			// Choosing a pattern comes after the room has loaded. The wait for the title to read
			// 直铺 makes sure later clicks find the first product already paved.
			string dataDir = App.OpenRoom();
			App.WaitFor("Pave_Title_Widget", "label=\"直铺\"");
			return dataDir;
		}

		/// <summary>The state after each object of that name in a `show` answer, e.g. `toggle=on  label="墙面一"`.</summary>
		static List<string> States(string shown, string name)
		{
			// The pattern matches a line that starts with spaces, the name, an optional (Clone)
			// and two spaces, and captures the rest. For example, `Prefab_AreaItem(Clone)
			// toggle=on  label="墙面一"` gives `toggle=on  label="墙面一"`. A line with nothing after
			// the name does not match, so an empty list means the object is shown without state,
			// and therefore not hidden.
			return Regex.Matches(shown.Replace("\r", ""), "^\\s*" + Regex.Escape(name) + "(?:\\(Clone\\))?  (.*)$", RegexOptions.Multiline)
				.Select(m => m.Groups[1].Value).ToList();
		}

		static List<string> Titles()
		{
			return App.Labels(App.Do("show Products_Content"), "Title");
		}

		/// <summary>
		/// Clicks the n-th (0-based) of the same-named items under parent. The code gives every item
		/// of a list its prefab's name and the console clicks the first match, so the item is named
		/// apart for the one click.
		/// </summary>
		static string Channel(int i)
		{
			// The channel object is found by its numbered name, and the method returns the name of
			// the product it holds, or null while the channel is still empty.
			GoodsCommonItemModel product = GameObject.Find("ChannelItem_" + i).GetComponent<ChannelItem>().Product;
			return product == null ? null : product.goods_name;
		}

		// ---- jobs ----

		[Fact]
		public void OpeningARoomShowsTheMainViewWithProductsAndAreas()
		{
			OpenRoom();
			string ui = App.Do("show").Replace("\r", "");
			Assert.Contains("FixedRoot\n    View_Main(Clone)", ui);
			Assert.DoesNotContain("View_Home", ui);
			Assert.Equal(new[] { "白玉抛光砖", "灰石抛光砖", "米黄仿古砖", "木纹仿古砖", "白色釉面砖", "山水背景墙" }, Titles());
			// The four area toggles appear in room order, and only the first is on when the room
			// opens.
			Assert.Equal(new[] { "toggle=on  label=\"地面拼花一\"", "toggle=off  label=\"墙面一\"", "toggle=off  label=\"墙面二\"", "toggle=off  label=\"背景墙一\"" },
				States(App.Do("show Area_Grid"), "Prefab_AreaItem"));
			// The first product is picked with its first pattern.
			Assert.Equal(new[] { "label=\"直铺\"" }, States(ui, "Pave_Title_Widget"));
		}

		[Fact]
		public void CatalogueClassesNarrowTheProductList()
		{
			OpenRoom();
			App.Do("click Catalog_Title_Button");
			string filter = App.Do("show View_ProductCatalogFilter");
			Assert.Equal(new[] { "地砖", "墙砖" }, App.Labels(filter, "Prefab_FristCatalogToggle"));
			Assert.Equal(new[] { "仿古砖", "抛光砖" }, App.Labels(filter, "Prefab_SecondCatalogToggle"));
			// The first class is chosen as the panel opens.
			Assert.Equal(new[] { "地砖" }, App.Labels(App.Do("show Catalog_Title_Button"), "Catalog_Title_Button"));
			Assert.Equal(4, Titles().Count);

			// Clicking the first second-level toggle narrows the list to its two products.
			App.Do("click Prefab_SecondCatalogToggle");
			Assert.Equal(new[] { "米黄仿古砖", "木纹仿古砖" }, Titles());

			// A class without children closes the panel.
			App.Do("click Frist_Category_Grid/Prefab_FristCatalogToggle#2");
			Assert.Equal(new[] { "白色釉面砖", "山水背景墙" }, Titles());
			Assert.Equal(new[] { "墙砖" }, App.Labels(App.Do("show Catalog_Title_Button"), "Catalog_Title_Button"));
			App.Do("click View_ProductCatalogFilter/Close");
			// A closed panel stays in the tree with its background at alpha 0.
			Assert.Equal(new[] { "alpha=0" }, States(App.Do("show View_ProductCatalogFilter"), "ProductCatalogBg"));
		}

		[Fact]
		public void PaveFilterListsTheProductsPatternsAndSetsTheChosenOne()
		{
			OpenRoom();
			App.Do("click Pave_Title_Widget");
			string filter = App.Do("show View_PaveFilter");
			// No state after PaveFilter means the panel is visible.
			Assert.Empty(States(filter, "PaveFilter"));
			Assert.Equal(new[] { "常规铺法", "拼花铺法" }, App.Labels(filter, "Prefab_PaveCatalogToggle"));
			Assert.Equal(new[] { "直铺", "工字铺", "斜铺" }, App.Labels(filter, "Name"));
			// Each of the three patterns shows a 32x32 picture.
			Assert.Equal(3, Regex.Matches(filter, "Pic  texture=\\(32x32\\)").Count);

			App.Do("click Pavemethods_Table/Prefab_PaveToggle#2");
			Assert.Equal(new[] { "label=\"工字铺\"" }, States(App.Do("show Pave_Title_Widget"), "Pave_Title_Widget"));
			// The second pattern's method name is GZP, set in PavingManager as the chosen pattern.
			Assert.Equal("GZP", PavingManager.PavingTypeItem.method_name);

			// A product with a single pattern takes it at once; its title no longer opens the filter.
			App.Do("click View_PaveFilter/Close");
			// ProductItem_5 is the sixth product, the only one with a single pattern, so it takes
			// that pattern at once.
			App.Do("click ProductItem_5");
			string title = App.Do("show Pave_Title_Widget");
			Assert.Equal(new[] { "label=\"整幅背景墙\"" }, States(title, "Pave_Title_Widget"));
			Assert.DoesNotContain("Arrow", title);
			App.Do("click Pave_Title_Widget");
			// With no arrow on the title, a click there leaves the filter hidden.
			Assert.Contains("PaveFilter  alpha=0", App.Do("show View_PaveFilter"));
		}

		[Fact]
		public void PatternChannelsTakeTheProductsOfOneGroupInTurn()
		{
			OpenRoom();
			App.Do("click Pave_Title_Widget");
			// The second pave category is chosen, then its first pattern. The wait is needed
			// because the pattern is set after the click returns.
			App.Do("click Pave_Category_Grid/Prefab_PaveCatalogToggle#2");
			App.Do("click Prefab_PaveToggle");
			App.WaitFor("Pave_Title_Widget", "label=\"两色拼\"");
			Assert.Equal("两色拼", PavingManager.PavingTypeItem.name);
			string channels = App.Do("show Pave_Channel_Grid");
			// This pattern has two channels, the first on, and no third.
			Assert.Equal(new[] { "toggle=on", "toggle=off" }, States(channels, "ChannelItem_0").Concat(States(channels, "ChannelItem_1")));
			Assert.DoesNotContain("ChannelItem_2", channels);

			App.Do("click ProductItem_1");
			App.Do("click ProductItem_2");
			// While the first channel is on, the two products go into the channels in turn: the
			// first into channel 0 and the next into channel 1.
			Assert.Equal(new[] { "灰石抛光砖", "米黄仿古砖" }, new[] { Channel(0), Channel(1) });
			App.Do("click ChannelItem_1");
			App.Do("click ProductItem_3");
			// Turning channel 1 on sends the next product there, replacing 米黄 with 木纹. Channel 0
			// keeps its product.
			Assert.Equal(new[] { "灰石抛光砖", "木纹仿古砖" }, new[] { Channel(0), Channel(1) });
			// ProductItem_Red holds the product of the first channel.
			Assert.Equal("灰石抛光砖", PavingManager.ProductItem_Red.goods_name);
		}

		[Fact]
		public void BrickFilterSetsTheGroutColourOfTheChosenArea()
		{
			OpenRoom();
			App.Do("click Brick_Btn");
			// Opening the brick filter switches the static grout mode on. Dispose switches it off
			// again.
			Assert.True(AppConfig.IsEnableTileGap);
			Assert.Equal(new[] { "toggle=on  label=\"墙面一\"", "toggle=off  label=\"墙面二\"" }, States(App.Do("show Brick_Grid"), "Prefab_BrickItem"));

			App.Do("click White_Color");
			// White was set for the first area. The second area is chosen next.
			App.Do("click Brick_Grid/Prefab_BrickItem#2");
			// The second area has no joint: only "no joint" is chosen.
			Assert.Equal(new[] { "None_Color" }, Regex.Matches(App.Do("show Check_Container").Replace("\r", ""), "(\\w+)\n\\s+Selected").Select(m => m.Groups[1].Value));
			App.Do("click Black_Color");
			string room = App.Do("room");
			// After Black is set for the second area, each area's material keeps its own joint
			// colour: white on QQZ-01 and black on QQZ-02, both with joints shown.
			Assert.Contains("QQZ-01  material=QQZ-01  shader=AC/Diffuse/AlphaMask\n    _BrickJointColor = RGBA(1, 1, 1, 1)\n    _ShowBrickJoint = 1", room.Replace("\r", ""));
			Assert.Contains("QQZ-02  material=QQZ-02  shader=AC/Diffuse/AlphaMask\n    _BrickJointColor = RGBA(0, 0, 0, 1)\n    _ShowBrickJoint = 1", room.Replace("\r", ""));

			App.Do("click View_BrickFilter/Close");
			// The one-second wait lets the filter finish closing before it is gone from the tree.
			App.Do("wait 1");
			Assert.StartsWith("no active object", App.Do("show View_BrickFilter"));
		}

		[Fact]
		public void AreaToggleFlashesItsAreaRed()
		{
			OpenRoom();
			// The second area toggle belongs to 墙面一, whose material is QQZ-01.
			App.Do("click Area_Grid/Prefab_AreaItem#2");
			// Half a second in, the area is in the red part of its first flash.
			Assert.Contains("QQZ-01  material=QQZ-01  shader=AC/Diffuse/AlphaMask\n    _HighlightColor = RGBA(0.929, 0.239, 0.263, 1)\n    _HighlightIntensity = 1", App.Do("room").Replace("\r", ""));
			Assert.Equal("QQZ-01", AppConfig.CurrentAreaTransform.name);
			Assert.Equal(new[] { "toggle=off  label=\"地面拼花一\"", "toggle=on  label=\"墙面一\"" }, States(App.Do("show Area_Grid"), "Prefab_AreaItem").Take(2));

			// Six seconds covers the whole flash. The current area is then cleared and the
			// highlight goes back to white.
			App.Do("wait 6");
			Assert.Null(AppConfig.CurrentAreaTransform);
			Assert.Contains("QQZ-01  material=QQZ-01  shader=AC/Diffuse/AlphaMask\n    _HighlightColor = RGBA(1, 1, 1, 1)", App.Do("room").Replace("\r", ""));
		}

		[Fact]
		public void FullScreenAndMoreHideTheEditingPanels()
		{
			OpenRoom();
			string[] panels = { "Left_Container", "Right_Container", "Other_Widget", "Area_Widget" };
			// The camera's yaw is kept so that the turning in full screen can be seen.
			float yaw = Camera.main.transform.eulerAngles.y;
			App.Do("click FullScreen_Btn");
			string ui = App.Do("show View_Main");
			Assert.All(panels, p => Assert.Equal(new[] { "alpha=0" }, States(ui, p)));
			Assert.NotEqual(yaw, Camera.main.transform.eulerAngles.y);

			App.Do("click FullScreen_Btn");
			ui = App.Do("show View_Main");
			// The second click shows the four panels again and stops the automatic turning.
			Assert.All(panels, p => Assert.Empty(States(ui, p)));
			Assert.False(AppConfig.IsAutoRotateCamera);

			App.Do("click More_Btn");
			// More hides only the left panel and does not start the turning.
			Assert.Equal(new[] { "alpha=0" }, States(App.Do("show View_Main"), "Left_Container"));
			Assert.False(AppConfig.IsAutoRotateCamera);
		}

		[Fact]
		public void HomeClosesTheRoomAndTheFiltersOpenedFromIt()
		{
			OpenRoom();
			App.Do("click Catalog_Title_Button");
			// Home is clicked while the catalogue panel is open. The room and both filters must
			// go, and the current room instance must be cleared.
			App.Do("click Home_Btn");
			string ui = App.Do("show");
			Assert.Contains("View_Home", ui);
			Assert.DoesNotContain("View_Main", ui);
			Assert.DoesNotContain("View_ProductCatalogFilter", ui);
			Assert.DoesNotContain("View_PaveFilter", ui);
			Assert.Null(AppConfig.CurrentRoomSceneInstance);
		}

		[Fact]
		public void SettingsLightSliderSetsTheRoomsLight()
		{
			OpenRoom();
			App.Do("click Setting_Btn");
			// Opening settings hides the left panel until the settings close.
			Assert.Equal(new[] { "alpha=0" }, States(App.Do("show View_Main"), "Left_Container"));
			Assert.Equal(new[] { "slider=1" }, States(App.Do("show LightSlider"), "LightSlider"));
			App.Do("slide LightSlider 0.25");
			// Contains matches any value that begins with 0.2, such as 0.25.
			Assert.Contains("_LightIntensity = 0.2", App.Do("room"));

			App.Do("click View_Settings/Close");
			Assert.StartsWith("no active object", App.Do("show View_Settings"));
			Assert.Empty(States(App.Do("show View_Main"), "Left_Container"));
		}

		[Fact]
		public void ReflectionSliderSetsTheChosenAreasReflection()
		{
			OpenRoom();
			App.Do("click Setting_Btn");
			string reflections = App.Do("show ReflectionAreaGrid");
			Assert.Equal(new[] { "地面", "墙面" }, App.Labels(reflections, "Name"));
			Assert.Equal(new[] { "toggle=on", "toggle=off" }, States(reflections, "Prefab_ReflectionAreaToggle"));

			App.Do("slide ReflectionSlider 0.3");
			App.Do("click ReflectionAreaGrid/Prefab_ReflectionAreaToggle#2");
			// The slider set to 0.3 belonged to the first area. The second area shows its own
			// value, 1.
			Assert.Equal(new[] { "slider=1" }, States(App.Do("show ReflectionSlider"), "ReflectionSlider"));
			App.Do("slide ReflectionSlider 0.6");
			string sky = App.Do("show Skybox");
			// The skybox holds one reflection per area. The first keeps 0.3 while the second takes
			// 0.6.
			Assert.Equal(new[] { "texture=none  alpha=0.3", "texture=none  alpha=0.6" }, States(sky, "Reflection"));
		}

		[Fact]
		public void HideAreaToggleHidesTheGroupAndItsAreas()
		{
			OpenRoom();
			App.Do("click Setting_Btn");
			Assert.Equal(new[] { "toggle=on  label=\"地砖\"", "toggle=on  label=\"背景墙\"" }, States(App.Do("show HideAreaContainer"), "Prefab_HidePaveAreaToggle"));

			// The first hide toggle is the 地砖 group. Turning it off removes DPH-01 from the room
			// and its area from the area list, which drops from four to three.
			App.Do("click Prefab_HidePaveAreaToggle");
			Assert.Equal(new[] { "toggle=off  label=\"地砖\"", "toggle=on  label=\"背景墙\"" }, States(App.Do("show HideAreaContainer"), "Prefab_HidePaveAreaToggle"));
			Assert.DoesNotContain("DPH-01", App.Do("room"));
			string areas = App.Do("show Area_Grid");
			Assert.Equal(3, States(areas, "Prefab_AreaItem").Count);
			Assert.DoesNotContain("地面拼花一", areas);

			App.Do("click Prefab_HidePaveAreaToggle");
			Assert.Contains("DPH-01", App.Do("room"));
		}

		[Fact]
		public void PanoramaIsMadeUploadedAndItsLinkShared()
		{
			OpenRoom();
			App.Do("drag ProductItem_0 960 100");
			// The share request count is taken first, so the test can check that one QQ click adds
			// exactly one request.
			int requests = cn.sharesdk.unity3d.ShareSDK.Requests.Count;
			App.Do("click Share_Btn");
			App.Do("click 720_Button");
			// The panorama name starts as the room's name.
			Assert.Equal(new[] { "input=\"现代客厅\"" }, States(App.Do("show View_Save"), "Name_Input"));
			App.Do("click Sure_Button");
			// Making and uploading the panorama finishes after the click returns, so the test
			// waits until the share panel appears.
			App.WaitFor("View_Save", "Share_Container");
			string save = App.Do("show View_Save");
			Assert.Contains("Share_Container", save);
			Assert.DoesNotContain("Save_Container", save);
			string sceneDir = AppConfig.PanoramaDirectory + "1/";
			// Seven jpg files match the seven image names the server stores per panorama: a
			// thumbnail and six faces.
			Assert.Equal(7, Directory.GetFiles(sceneDir, "*.jpg").Length);

			App.Do("click QQ_Button");
			Assert.Equal(requests + 1, cn.sharesdk.unity3d.ShareSDK.Requests.Count);
			Assert.StartsWith("QQ ", cn.sharesdk.unity3d.ShareSDK.Requests.Last());
			// The request is logged as the platform name followed by its data, and the title
			// carries the company name.
			Assert.Contains("\"title\":\"示例公司\"", cn.sharesdk.unity3d.ShareSDK.Requests.Last());

			App.Do("click ShareClose_Button");
			Assert.StartsWith("no active object", App.Do("show View_Save"));
			Assert.Empty(States(App.Do("show View_Main"), "Left_Container"));

			// Made again, the scene's saved panorama is the new one.
			App.Do("click Share_Btn");
			App.Do("click 720_Button");
			// Once the scene has a panorama, a second one needs this confirmation before the name
			// can be typed.
			App.Do("click Yes_Button");
			App.Do("type Name_Input second");
			App.Do("click Sure_Button");
			App.WaitFor("View_Save", "Share_Container");
			// The server keeps one panorama per company, scene and user, so the cached answer for
			// the scene shows the new name.
			Assert.Contains("\"name\": \"second\"", File.ReadAllText(AppConfig.ServerPanoramaDataDirectory + "PanoramaResponseModel_1.json"));
		}

		[Fact]
		public void SchemePictureIsSharedAndSavedToTheDesktop()
		{
			OpenRoom();
			string home = App.NewFolder();
			string oldHome = Environment.GetEnvironmentVariable("HOME");
			Directory.CreateDirectory(Path.Combine(home, "Desktop"));
			// HOME is pointed at a fresh folder with a Desktop subfolder so the saved picture
			// lands there. It is restored in finally because environment variables are shared by
			// the whole process.
			Environment.SetEnvironmentVariable("HOME", home);
			try {
				App.Do("drag ProductItem_0 960 100");
				App.Do("click Share_Btn");
				App.Do("click PicText_Button");
				Assert.Contains("Scheme_Texture  texture=(1920x1080)", App.Do("show View_SchemePreview"));

				int requests = cn.sharesdk.unity3d.ShareSDK.Requests.Count;
				App.Do("click WeChat_Button");
				// Right after the WeChat click no message is shown. The request and the closing of
				// the preview come within the next second.
				Assert.Empty(App.Labels(App.Do("show PopupRoot"), "Content_Label"));
				App.Do("wait 1");
				Assert.StartsWith("WeChat ", cn.sharesdk.unity3d.ShareSDK.Requests.Skip(requests).Single());
				Assert.StartsWith("no active object", App.Do("show View_SchemePreview"));

				App.Do("click Share_Btn");
				App.Do("click PicText_Button");
				// The windows player saves to "<Desktop>\VRoom\<time>.jpg", here one file name in the
				// desktop folder.
				App.Do("click Album_Button");
				App.Do("wait 1");
				Assert.Single(Directory.GetFiles(home, "*.jpg"));
			} finally {
				Environment.SetEnvironmentVariable("HOME", oldHome);
			}
		}

		// ---- rules ----

		static List<string> Products(string text, GoodsClassItemModel goodsClass)
		{
			List<string> ids = null;
			// Running the loop for half a second lets the filter's callback fire. If it never
			// fires, the method returns null.
			ModelManager.GetFilterProducts(text, goodsClass, list => ids = list.Select(g => g.goods_common_id).ToList());
			PlayerLoop.Run(0.5f);
			return ids;
		}

		[Fact]
		public void ProductsOfAClassIncludeEveryDescendantClass()
		{
			App.Prepare();
			// The class tree is Wall (2), and Floor (1) with Polished (11) below it and Large
			// (111) below that. Each product sits in one class, and product x sits in class 9,
			// which is not in the tree.
			File.WriteAllText(AppConfig.ServerDataDirectory + "GoodsClassResponseModel.json", @"{""respMessage"":""ok"",""body"":[
				{""stc_id"":""2"",""stc_name"":""Wall"",""stc_sort"":""2"",""stc_children"":[]},
				{""stc_id"":""1"",""stc_name"":""Floor"",""stc_sort"":""1"",""stc_children"":[
					{""stc_id"":""11"",""stc_name"":""Polished"",""stc_sort"":""1"",""stc_children"":[
						{""stc_id"":""111"",""stc_name"":""Large"",""stc_sort"":""1"",""stc_children"":[]}]}]}]}");
			File.WriteAllText(AppConfig.ServerDataDirectory + "GoodsCommonResponseModel.json", @"{""respMessage"":""ok"",""body"":[
				{""goods_class"":""2"",""goods_list"":[{""goods_common_id"":""w"",""goods_name"":""White Wall""}]},
				{""goods_class"":""111"",""goods_list"":[{""goods_common_id"":""a"",""goods_name"":""Grey Large""}]},
				{""goods_class"":""9"",""goods_list"":[{""goods_common_id"":""x"",""goods_name"":""Orphan""}]},
				{""goods_class"":""1"",""goods_list"":[{""goods_common_id"":""f"",""goods_name"":""Plain Floor""}]}]}");
			GoodsClassItemModel floor = null;
			// Floor comes out as the first body entry though it is written second, so classes are
			// ordered by stc_sort.
			ModelInfo.GetGoodsClass(kvp => floor = kvp.Value.body[0]);
			PlayerLoop.Run(0.5f);

			Assert.Equal("Floor", floor.stc_name);
			// With no class, x is still missing, so products whose class is not in the tree are
			// left out.
			Assert.Equal(new[] { "a", "f", "w" }, Products("", null));
			// A class's products include those of every class below it: f from Floor and a from
			// Large two levels down.
			Assert.Equal(new[] { "a", "f" }, Products("", floor));
			Assert.Equal(new[] { "a" }, Products("", floor.stc_children[0]));
			// The text matches names regardless of case: E is in Grey Large and White Wall, but
			// not in Plain Floor or Orphan.
			Assert.Equal(new[] { "a", "w" }, Products("E", null));
			Assert.Equal(new[] { "f" }, Products("FLOOR", floor));
		}

		[Fact]
		public void AProductsPatternsComeFromTheCategoriesOfItsGroup()
		{
			App.Prepare();
			// Categories are grouped by product type. Type 2 has Wall with order 2 and Border with
			// order 1.
			File.WriteAllText(AppConfig.ServerDataDirectory + "PavingCategoryResponseModel.json", @"{""respMessage"":""ok"",""body"":[
				{""product_type_id"":""1"",""category_list"":[{""product_type_id"":""1"",""paving_category_id"":""11"",""categoy_name"":""Plain"",""order"":""1""}]},
				{""product_type_id"":""2"",""category_list"":[{""product_type_id"":""2"",""paving_category_id"":""21"",""categoy_name"":""Wall"",""order"":""2""},
					{""product_type_id"":""2"",""paving_category_id"":""22"",""categoy_name"":""Border"",""order"":""1""}]}]}");
			File.WriteAllText(AppConfig.ServerDataDirectory + "PavingTypeResponseModel.json", @"{""respMessage"":""ok"",""body"":[
				{""paving_category_id"":""22"",""type_list"":[{""name"":""Three colours""},{""name"":""Band""}]},
				{""paving_category_id"":""21"",""type_list"":[{""name"":""Straight""}]}]}");
			List<PavingCategoryItemModel> categories = null;
			ModelManager.GetPavingCategory(new GoodsCommonItemModel { goods_common_use = "2" }, list => categories = list);
			PlayerLoop.Run(0.5f);
			// A product whose use is 2 gets its group's categories ordered by order, so Border
			// comes before Wall.
			Assert.Equal(new[] { "Border", "Wall" }, categories.Select(c => c.categoy_name));

			List<string> types = null;
			ModelManager.GetPavingTypes(categories[0], list => types = list.Select(t => t.name).ToList());
			PlayerLoop.Run(0.5f);
			// The patterns of category 22 keep their order from the file.
			Assert.Equal(new[] { "Three colours", "Band" }, types);

			ModelManager.GetPavingCategory(new GoodsCommonItemModel { goods_common_use = "3" }, list => categories = list);
			PlayerLoop.Run(0.5f);
			// With no group for use 3, the callback gets null, not an empty list.
			Assert.Null(categories);
		}
	}
}
