/*
 * Drives the game through App's console (App.Do, App.WaitFor, App.OpenRoom) and checks the results
 * in three places: the mesh material properties listed by the `room` command, the scheme and
 * screenshot files, and the server's use counts. The helpers below read each of these. The rules
 * tests skip the console and call PavingFactory, ShaderUtility, material extension methods and
 * UndoCommandManager directly on a bare Material or manager. xUnit creates a fresh instance for
 * every test and calls Dispose after it, so the static adjustment flags start off in each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using com.quavalia.vroom;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The room's jobs (download, open, lay, undo, offset, scale, rotate, close, reset, save, restore),
	/// driven through the console, and the rules the paving rests on. The sample room 现代客厅 (id 1,
	/// the fourth card) seen from the start scene's main camera: the floor DPH-01 at the bottom of
	/// the screen (960,100), the back wall QQZ-01 in the middle (960,540), the left wall QQZ-02 at
	/// (100,540) and the background wall QBJQ-01 at (1820,540).
	/// </summary>
	public class RoomTests : IDisposable
	{
		/// <summary>The adjustment modes are static: each test leaves them off.</summary>
		public void Dispose()
		{
			// The chained assignment clears all four flags in one statement, so a mode switched on
			// by a button in one test cannot carry over into the next.
			AppConfig.IsEnableTileOffset = AppConfig.IsEnableTileRotation = AppConfig.IsEnableTileGap = AppConfig.IsEnableTileScale = false;
		}

		/// <summary>
		/// Screen points from the class summary, written as "x y" so they can be appended to tap,
		/// drag and move commands.
		/// </summary>
		const string Floor = "960 100";
		const string BackWall = "960 540";

		/// <summary>
		/// Searches every group's type_list for the name. The answer arrives through the callback,
		/// so PlayerLoop.Run(0.5f) gives the request time to complete, and the result stays null if
		/// it has not answered by then. First throws inside the callback when no type has the name.
		/// </summary>
		static PavingTypeItemModel PavingType(string name)
		{
			PavingTypeItemModel found = null;
			ModelInfo.GetPavingType(kvp => found = kvp.Value.body.SelectMany(d => d.type_list).First(t => t.name == name));
			PlayerLoop.Run(0.5f);
			return found;
		}

		/// <summary>
		/// Works the same way as PavingType, matching goods_list entries on goods_common_id instead
		/// of on name.
		/// </summary>
		static GoodsCommonItemModel Product(string id)
		{
			GoodsCommonItemModel found = null;
			ModelInfo.GetGoodsCommon(kvp => found = kvp.Value.body.SelectMany(d => d.goods_list).First(g => g.goods_common_id == id));
			PlayerLoop.Run(0.5f);
			return found;
		}

		/// <summary>The mesh's properties in a `room` answer: "NAME = VALUE" by name.</summary>
		static Dictionary<string, string> Mesh(string mesh)
		{
			// Carriage returns are stripped because `$` in Multiline mode matches only before
			// "\n", so a "\r" would otherwise end up inside each captured value.
			string room = App.Do("room").Replace("\r", "");
			// The match is anchored at a line that ends with "/MESH  material=", and group 1
			// collects the lines indented by four spaces beneath it. A mesh with no such lines
			// yields an empty dictionary, which the tests treat as meaning nothing has been laid
			// on it.
			Match m = Regex.Match(room, "^\\S*/" + Regex.Escape(mesh) + "  material=.*\\n((?:    .*\\n?)*)", RegexOptions.Multiline);
			Assert.True(m.Success, mesh + " is not in the room:\n" + room);
			// ToDictionary throws if a property name appears twice in the listing.
			return Regex.Matches(m.Groups[1].Value, "^    (\\S+) = (.*)$", RegexOptions.Multiline)
				.ToDictionary(p => p.Groups[1].Value, p => p.Groups[2].Value);
		}

		static Vector2 Pair(string shown)
		{
			// Turns a printed pair into a Vector2, for example "(0.95, 0.95)" into (0.95, 0.95).
			// float.Parse accepts the space after the comma, and the invariant culture keeps "."
			// as the decimal point.
			string[] parts = shown.Trim('(', ')').Split(',');
			return new Vector2(float.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>Where the main camera's ray through the screen point hits the room (textureCoord).</summary>
		static Vector2 UV(float x, float y)
		{
			RaycastHit hit;
			// The assert fails when the ray misses everything. Unity fills textureCoord only for
			// MeshCollider hits and leaves it at zero for other colliders.
			Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(x, y, 0f)), out hit));
			return hit.textureCoord;
		}

		/// <summary>What the game logs while it runs the command.</summary>
		static string Log(string command)
		{
			// Console.Error is swapped for a StringWriter for the length of one command. The
			// finally block restores it even if Do throws, although in that case nothing is
			// returned and the exception propagates.
			TextWriter log = Console.Error;
			StringWriter written = new StringWriter();
			Console.SetError(written);
			try {
				App.Do(command);
			} finally {
				Console.SetError(log);
			}
			return written.ToString();
		}

		static int ServerUses(string sceneId)
		{
			using (var http = new HttpClient()) {
				// .Result blocks the test until the server answers. The scene list is fetched for
				// company 1001.
				string json = http.GetStringAsync(App.RoomServerUrl.Value + "/api/room_scene?company_id=1001").Result;
				var body = LitJson.JsonMapper.ToObject(json)["body"];
				for (int i = 0; i < body.Count; i++) {
					if ((string)body[i]["id"] == sceneId) {
						// use_num is read as a string and then parsed. The method returns -1 when
						// no entry has the id.
						return int.Parse((string)body[i]["use_num"]);
					}
				}
			}
			return -1;
		}

		// ---- jobs ----

		[Fact]
		public void DownloadFetchesTheBundleAndTheCardOffersToOpen()
		{
			App.Start(serverUrl: App.RoomServerUrl.Value);
			App.Do("click SceneItem_3");
			// Waits until card 3 reads Open. The assert that "Percent" is gone shows the progress
			// display has cleared.
			App.WaitFor("SceneItem_3", "Open");
			string card = App.Do("show SceneItem_3");
			Assert.Contains("Open", card);
			Assert.DoesNotContain("Percent", card);
			Assert.True(File.Exists(AppConfig.RoomSceneAssetDirectory + "room_kt_01.unity3d"));
		}

		[Fact]
		public void OpenLoadsTheRoomWithItsMaterialsAndCountsEachUse()
		{
			// The count is read before opening, so the asserts measure each open relative to it.
			// Going Home and opening card 3 again adds a second use.
			int before = ServerUses("1");
			App.OpenRoom();
			string room = App.Do("room");
			foreach (string mesh in new[] { "DPH/DPH-01", "QBJQ/QBJQ-01", "QQZ/QQZ-01", "QQZ/QQZ-02" }) {
				// The material is named after the mesh's last path part, for example "DPH/DPH-01"
				// gives material=DPH-01.
				Assert.Contains("room_kt_01/Room/" + mesh + "  material=" + mesh.Split('/')[1] + "  shader=AC/Diffuse/AlphaMask", room);
			}
			Assert.Equal(before + 1, ServerUses("1"));

			App.Do("click Home_Btn");
			App.Do("click SceneItem_3");
			App.WaitFor("FixedRoot", "View_Main");
			Assert.Equal(before + 2, ServerUses("1"));
		}

		[Fact]
		public void DragOrTapLaysTheProductOnTheSurface()
		{
			App.OpenRoom();
			App.Do("drag ProductItem_0 " + Floor);
			var floor = Mesh("DPH-01");
			Assert.Equal("(80x80)", floor["_RedTex"]);
			Assert.Equal("zp01(64x64)", floor["_MaskTex"]);
			Assert.Equal("(1, 1)", floor["_RedTex.scale"]);
			// Laying on the floor leaves the back wall without any properties.
			Assert.Empty(Mesh("QQZ-01"));

			App.Do("click ProductItem_1");
			// A pattern without a method name is laid as QD.
			PavingManager.PavingTypeItem.method_name = null;
			App.Do("tap " + Floor);
			Assert.Equal("(60x60)", Mesh("DPH-01")["_RedTex"]);
			Assert.Equal("(1.333, 1.333)", Mesh("DPH-01")["_RedTex.scale"]);
		}

		[Fact]
		public void UndoPutsBackTheSurfacesLastLook()
		{
			App.OpenRoom();
			// With no history yet, the undo button is disabled.
			Assert.Contains("disabled", App.Do("show Undo_Btn"));
			App.Do("drag ProductItem_0 " + Floor);
			App.Do("drag ProductItem_1 " + Floor);
			Assert.Equal("(60x60)", Mesh("DPH-01")["_RedTex"]);

			App.Do("click Undo_Btn");
			Assert.Equal("(80x80)", Mesh("DPH-01")["_RedTex"]);
			App.Do("click Undo_Btn");
			// The second undo removes _RedTex altogether, because the delivered material had none.
			// The button is disabled again once the history is empty.
			Assert.False(Mesh("DPH-01").ContainsKey("_RedTex"));
			Assert.Contains("disabled", App.Do("show Undo_Btn"));

			// Redo puts back the newer look and scheme, step by step.
			Singleton<UndoCommandManager>.Instance.Redo();
			Singleton<UndoCommandManager>.Instance.Redo();
			Assert.Equal("(60x60)", Mesh("DPH-01")["_RedTex"]);
			// The scheme read back from RoomSceneInfo names goods 102 for the floor again after
			// the redos.
			Assert.Equal("102", RoomSceneInfo.Read().List.Find(i => i.AreaName == "DPH-01").ProductList[0].goods_common_id);
			App.Do("click Undo_Btn");
			Assert.Equal("(80x80)", Mesh("DPH-01")["_RedTex"]);
		}

		[Fact]
		public void MoveInOffsetModeSlidesThePatternByTheDistanceDragged()
		{
			App.OpenRoom();
			App.Do("drag ProductItem_0 " + Floor);
			// The expectation is computed before move mode starts: UV at the start point minus UV
			// 200 px to the right, so the offset tracks the pointer.
			Vector2 expected = UV(960, 100) - UV(1160, 100);

			App.Do("click Move_Btn");
			App.Do("move 960 100 1160 100");
			var floor = Mesh("DPH-01");
			Assert.Equal(expected.x, Pair(floor["_MaskTex.offset"]).x, 2);
			// The drag is horizontal, so y stays near zero. The mask and tile layers print the
			// same offset.
			Assert.Equal(0f, Pair(floor["_MaskTex.offset"]).y, 3);
			Assert.Equal(floor["_MaskTex.offset"], floor["_RedTex.offset"]);
		}

		[Fact]
		public void WheelInOffsetModeScalesThePattern()
		{
			App.OpenRoom();
			// A wall tile: its laying pattern loads when it is picked, so it is picked before the drag.
			App.Do("click ProductItem_4");
			App.Do("drag ProductItem_4 " + BackWall);
			// The tile scale is captured before the wheel. The wheel changes only _MaskTex.scale,
			// which becomes 0.95 after 0.5, and _RedTex.scale must stay at this value.
			string tileScale = Mesh("QQZ-01")["_RedTex.scale"];

			App.Do("click Move_Btn");
			App.Do("wheel 0.5");
			var wall = Mesh("QQZ-01");
			Assert.Equal("(0.95, 0.95)", wall["_MaskTex.scale"]);
			Assert.Equal(tileScale, wall["_RedTex.scale"]);
		}

		[Fact]
		public void TapInRotateModeTurnsThePatternBy45Degrees()
		{
			App.OpenRoom();
			App.Do("drag ProductItem_0 " + Floor);

			App.Do("click Rotate_Btn");
			App.Do("tap " + Floor);
			App.Do("tap " + Floor);
			var floor = Mesh("DPH-01");
			// Two taps at 45 degrees each give 90, and sin 90 prints as "1" on both layers. The
			// texture itself is unchanged.
			Assert.Equal("90", floor["_GlobalRotation"]);
			Assert.Equal("1", floor["_RedRotationSin"]);
			Assert.Equal("1", floor["_MaskRotationSin"]);
			Assert.Equal("(80x80)", floor["_RedTex"]);
		}

		[Fact]
		public void HomeSavesTheSchemeAndAScreenshotAndShowsTheList()
		{
			App.OpenRoom();
			// A sky area without a texture is left out of the saved reflections.
			UnityEngine.Object.Destroy(GameUtility.FindChild<UITexture>(AppConfig.RoomSceneMeshRoot.parent, "Sky"));
			App.Do("drag ProductItem_0 " + Floor);
			App.Do("click Home_Btn");

			// After Home the room is unloaded, and a tap with nothing open must log no exception.
			Assert.Equal("no room meshes", App.Do("room").Split('\n')[0]);
			// A tap beside the list, with no room open, fails nowhere.
			Assert.DoesNotContain("Exception", Log("tap 5 5"));
			// Card 3 now shows the 640x360 screenshot. The scheme file and the jpg are both named
			// after room id 1.
			Assert.Contains("Texture  texture=(640x360)", App.Do("show SceneItem_3"));
			string saved = File.ReadAllText(AppConfig.ClientRoomSceneDataDirectory + "1.json");
			Assert.Contains("\"AreaName\": \"DPH-01\"", saved);
			Assert.Contains("\"goods_common_id\": \"101\"", saved);
			Assert.True(File.Exists(AppConfig.ClientRoomSceneDataDirectory + "1.jpg"));
		}

		[Fact]
		public void ResetPutsBackTheDeliveredMaterialsAndForgetsTheScheme()
		{
			App.OpenRoom();
			App.Do("drag ProductItem_0 " + Floor);
			App.Do("click Setting_Btn");
			App.Do("click ResetButton");
			// Reset leaves the floor with no properties at all.
			Assert.Empty(Mesh("DPH-01"));

			// A hidden floor is reset too.
			App.Do("drag ProductItem_0 " + Floor);
			App.Do("click Setting_Btn");
			// The floor is hidden before the reset and shown again afterwards, so the check reads
			// a floor that was hidden while the reset ran. The scheme file is deleted as well.
			App.Do("click Prefab_HidePaveAreaToggle");
			App.Do("click ResetButton");
			App.Do("click Setting_Btn");
			App.Do("click Prefab_HidePaveAreaToggle");
			Assert.Empty(Mesh("DPH-01"));
			Assert.False(File.Exists(AppConfig.ClientRoomSceneDataDirectory + "1.json"));
		}

		[Fact]
		public void QuitSavesTheOpenRoomsScheme()
		{
			App.OpenRoom();
			App.Do("drag ProductItem_0 " + Floor);
			// Quitting writes the scheme without passing through Home.
			App.Do("quit");
			string saved = File.ReadAllText(AppConfig.ClientRoomSceneDataDirectory + "1.json");
			Assert.Contains("\"AreaName\": \"DPH-01\"", saved);
		}

		[Fact]
		public void OpeningAgainRestoresTheSavedScheme()
		{
			App.OpenRoom();
			App.Do("drag ProductItem_0 " + Floor);
			App.Do("click Rotate_Btn");
			App.Do("tap " + Floor);
			App.Do("click Rotate_Btn");
			// before is read after one 45-degree tap, so the restored scheme must carry the
			// rotation and its sine as well as the textures, scale and offset.
			var before = Mesh("DPH-01");
			App.Do("click Home_Btn");

			App.Do("click SceneItem_3");
			App.WaitFor("FixedRoot", "View_Main");
			var after = Mesh("DPH-01");
			foreach (string p in new[] { "_RedTex", "_MaskTex", "_GlobalRotation", "_RedRotationSin", "_MaskTex.scale", "_MaskTex.offset" }) {
				Assert.Equal(before[p], after[p]);
			}
		}

		// ---- rules ----

		[Fact]
		public void ChannelsBeyondThePatternsCountAreDroppedAndTheFirstIsKept()
		{
			App.OpenRoom();
			// The pattern and all four channel products are set directly on PavingManager instead
			// of through the product list.
			PavingManager.PavingTypeItem = PavingType("两色拼");
			PavingManager.ProductItem_Red = Product("101");
			PavingManager.ProductItem_Green = Product("102");
			PavingManager.ProductItem_Blue = Product("103");
			PavingManager.ProductItem_Black = Product("104");
			App.Do("tap " + Floor);
			var floor = Mesh("DPH-01");
			Assert.Equal("(80x80)", floor["_RedTex"]);
			// The green channel takes the second product's 60x60 texture.
			Assert.Equal("(60x60)", floor["_GreenTex"]);
			// The pattern shows two channels: the others repeat the first product.
			Assert.Equal("(80x80)", floor["_BlueTex"]);
			Assert.Equal("(80x80)", floor["_BlackTex"]);
			Assert.Equal("tq201(64x64)", floor["_MaskTex"]);
		}

		[Fact]
		public void APatternGoesOnlyOnTheAreasItsProductTypeAllows()
		{
			App.OpenRoom();
			// The first product, a floor tile, is picked when the list fills.
			App.Do("tap " + BackWall);
			// Only the floor tile is selected at this point, so taps on the back wall and on the
			// background wall leave both empty.
			App.Do("tap 1820 540");
			Assert.Empty(Mesh("QQZ-01"));
			Assert.Empty(Mesh("QBJQ-01"));

			App.Do("click ProductItem_5");
			App.Do("tap 1820 540");
			// ProductItem_5's 120x240 texture is allowed on QBJQ-01.
			Assert.Equal("(120x240)", Mesh("QBJQ-01")["_RedTex"]);

			// A pattern whose product type is unknown goes on no area, and a tap fails nowhere.
			PavingManager.PavingTypeItem.product_type_id = "0";
			Assert.DoesNotContain("Exception", Log("tap " + Floor));
			Assert.Empty(Mesh("DPH-01"));
		}

		[Fact]
		public void AreaListsFollowTheRoomsGroupNames()
		{
			App.OpenRoom();
			List<SceneAreaItemModel> areas = null, bricks = null;
			PavingAreaUtility.GetAreaList((List<SceneAreaItemModel> list) => areas = list);
			PavingAreaUtility.GetBrickAreaList(list => bricks = list);
			// AreaType is the mesh's group folder, for example QQZ/QQZ-01 gives QQZ. The brick
			// list holds only the QQZ walls.
			Assert.Equal(new[] { "DPH-01 DPH", "QQZ-01 QQZ", "QQZ-02 QQZ", "QBJQ-01 QBJQ" }, areas.Select(a => a.AreaName + " " + a.AreaType));
			Assert.Equal(new[] { "QQZ-01", "QQZ-02" }, bricks.Select(a => a.AreaName));
			Assert.Equal(new[] { SceneReflectionAreaType.BOX, SceneReflectionAreaType.FLOOR, SceneReflectionAreaType.WALL },
				AppConfig.CurrentRoomSceneInstance.GetSceneAreaTypeList().Select(kv => kv.Key));
		}

		[Fact]
		public void TilingFollowsTheProductsSizeAndAPortraitTileTurnsTheMask()
		{
			// A bare material, with no room, receives a portrait 300x600 tile, and QD turns the
			// mask by 90 degrees.
			Material mat = new Material(Shader.Find("AC/Diffuse/AlphaMask"));
			Texture2D tile = new Texture2D(2, 2), mask = new Texture2D(2, 2);
			PavingFactory.QD(mat, new TextureInfo(mask, Vector2.zero, new Vector2(1, 1), Vector2.zero, 0), null,
				new TextureInfo(tile, 300, 600), null, null, null);
			// 800 units of size tile once: a 300x600 tile repeats 2.67 times across and 1.33 times down.
			Assert.Equal(800f / 300, ShaderUtility.GetRedScale(mat).x, 4);
			Assert.Equal(800f / 600, ShaderUtility.GetRedScale(mat).y, 4);
			Assert.Equal(90f, mat.GetFloat("_MaskRotation"));

			// Part of a quarter-turn blends the tiling: 1.2 turns is nearly swapped, and 1.5 turns
			// is halfway under a culture with a decimal comma too.
			ShaderUtility.SetGlobalRotation(mat, 108);
			PavingFactory.QD(mat, null, null, new TextureInfo(tile, 300, 600), null, null, null);
			Assert.Equal(1.6f, ShaderUtility.GetRedScale(mat).x, 4);
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			ShaderUtility.SetGlobalRotation(mat, 135);
			PavingFactory.QD(mat, null, null, new TextureInfo(tile, 300, 600), null, null, null);
			// The culture is restored before the assert so that a failing assert does not leave
			// de-DE in place.
			System.Globalization.CultureInfo.CurrentCulture = culture;
			Assert.Equal(2f, ShaderUtility.GetRedScale(mat).x, 4);
		}

		[Fact]
		public void OffsetMovesEachLayerByItsTilingAndRotationAndScaleAreGlobal()
		{
			Material mat = new Material(Shader.Find("AC/Diffuse/AlphaMask"));
			ShaderUtility.SetRedScale(mat, new Vector2(2, 2));
			ShaderUtility.SetRedRotation(mat, 30);

			// Offsets add up: (0.1,-0.05) plus (0.1,0) gives a global offset of (0.2,-0.05). The
			// red layer multiplies this by its scale of 2, giving (0.4,-0.1).
			mat.SetGlobalOffset(new Vector2(0.1f, -0.05f));
			mat.SetGlobalOffset(new Vector2(0.1f, 0f));
			Assert.Equal(new Vector2(0.4f, -0.1f), ShaderUtility.GetRedOffset(mat));
			Assert.Equal(new Vector2(0.2f, -0.05f), mat.GetGlobalOffset());

			for (int i = 0; i < 9; i++) {
				mat.AddToGlobalRotation(45);
			}
			// Nine steps of 45 make 405, which wraps to 45. The red layer's own 30 degrees plus 45
			// gives the cos 75 checked next.
			Assert.Equal(45f, ShaderUtility.GetGlobalRotation(mat));
			Assert.Equal(Mathf.Cos(75 * Mathf.Deg2Rad), mat.GetFloat("_RedRotationCos"), 4);

			ShaderUtility.SetGlobalScale(mat, 0.5f);
			Assert.Equal(new Vector2(5.05f, 5.05f), ShaderUtility.GetMaskScale(mat));
			// Setting the global scale to 0.5 gives a mask scale of 5.05, and the global scale
			// reads back as 0.5.
			Assert.Equal(0.5f, ShaderUtility.GetGlobalScale(mat), 4);
		}

		class Step : IUndoCommand
		{
			/// <summary>
			/// A static counter, so the count survives even after the manager has dropped the
			/// command objects.
			/// </summary>
			public static int Undone;
			public void Undo() { Undone++; }
			public void Redo() { }
		}

		[Fact]
		public void UndoKeepsTheLastTenSteps()
		{
			App.Prepare();
			// Reset here because the static keeps its value between tests.
			Step.Undone = 0;
			UndoCommandManager undo = Singleton<UndoCommandManager>.Instance;
			for (int i = 0; i < 12; i++) {
				undo.RecordCommand(new Step());
			}
			for (int i = 0; i < 12; i++) {
				undo.Undo();
			}
			// Twelve steps are recorded but only ten are undone: the two oldest are dropped, and
			// the extra Undo calls do nothing.
			Assert.Equal(10, Step.Undone);
		}
	}
}
