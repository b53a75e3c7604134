/*
 * Keeps the current room scene's light intensity, reflection values and one scheme entry per area
 * in a lazily loaded static instance. That instance is stored as JSON named by the current scene's
 * ID. Read loads or creates it, RecordAreaScheme adds or replaces entries by area name, and
 * RestoreAreaScheme applies the entries back to the scene's meshes and shaders. Save refreshes
 * entries from the live objects, writes the file and a 640-pixel-wide screenshot, then calls Clean
 * so the next Read reloads from disk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.vroom
{
    public class RoomSceneInfo
    {
        public RoomSceneInfo()
        {
        }

        /// <summary>
        /// Shared instance returned by Read; Clean sets it to null so the next Read loads again.
        /// </summary>
        private static RoomSceneInfo _instance;

        public string ID { get; private set; }

        public double Light { get; private set; }

        public List<RoomSceneReflectionItemModel> Reflection { get; private set; }

        /// <summary>
        /// RecordAreaScheme adds an entry only when no entry with the same AreaName exists;
        /// otherwise it replaces that entry.
        /// </summary>
        public List<RoomSceneSchemeModel> List { get; private set; }

        /// <summary>
        /// Rebuilds the entry for area from its GameObject while keeping the paving type and
        /// product list already recorded. A new area gets null for both, and a null area is
        /// ignored.
        /// </summary>
        public static void RecordAreaScheme(GameObject area)
        {
            if (null == area)
            {
                return;
            }

            var roomScene = Read();
            if (roomScene.List == null)
            {
                roomScene.List = new List<RoomSceneSchemeModel>();
            }

            int index = roomScene.List.FindIndex(i => i.AreaName == area.name);
            if (index >= 0)
            {
                var originalItem = roomScene.List[index];
                var newItem = new RoomSceneSchemeModel(area, originalItem.PavingType, originalItem.ProductList);
                roomScene.List[index] = newItem;
            }
            else
            {
                var item = new RoomSceneSchemeModel(area, null, null);
                roomScene.List.Add(item);
            }
        }

        /// <summary>
        /// Stores model as is, replacing any entry with the same AreaName.
        /// </summary>
        public static void RecordAreaScheme(RoomSceneSchemeModel model)
        {
            var roomScene = Read();
            if (roomScene.List == null)
            {
                roomScene.List = new List<RoomSceneSchemeModel>();
            }

            int index = roomScene.List.FindIndex(i => i.AreaName == model.AreaName);
            if (index >= 0)
            {
                roomScene.List[index] = model;
            }
            else
            {
                roomScene.List.Add(model);
            }
        }

        public static void RestoreAreaScheme()
        {
            var roomScene = RoomSceneInfo.Read();
            if (roomScene.List != null && null != AppConfig.RoomSceneMeshRoot)
            {
                // A copy is walked, so changes made to roomScene.List while restoring don't touch
                // this loop.
                new List<RoomSceneSchemeModel>(roomScene.List).ForEach(item =>
                    {
                        // Example: "Floor-2" is looked up as group "Floor", then as child
                        // "Floor-2" inside it; a name without '-' uses the whole name as the
                        // group. The group's visibility is set even when the area child is
                        // missing.
                        var groupAreaName = item.AreaName.Split('-')[0];
                        var groupArea = AppConfig.RoomSceneMeshRoot.Find(groupAreaName);
                        Transform area = null;
                        if (null != groupArea)
                        {
                            groupArea.gameObject.SetActive(item.IsShow);
                            area = groupArea.Find(item.AreaName);
                        }
                        if (null == area)
                        {
                            // Ends only this item; ForEach goes on with the next.
                            return;
                        }
                        if (item.ProductList != null)
                        {
                            var list = item.ProductList;
                            // One to four products fill the first arguments and the rest are null.
                            // Any other count, including zero, skips paving, but the shader state
                            // below is still restored.
                            switch (list.Count)
                            {
                                case 1:
                                {
                                    Singleton<PavingManager>.Instance.OnPavingTile(item.PavingType, area, list[0], null, null, null, false);
                                    break;
                                }
                                case 2:
                                {
                                    Singleton<PavingManager>.Instance.OnPavingTile(item.PavingType, area, list[0], list[1], null, null, false);
                                    break;
                                }
                                case 3:
                                {
                                    Singleton<PavingManager>.Instance.OnPavingTile(item.PavingType, area, list[0], list[1], list[2], null, false);
                                    break;
                                }
                                case 4:
                                {
                                    Singleton<PavingManager>.Instance.OnPavingTile(item.PavingType, area, list[0], list[1], list[2], list[3], false);
                                    break;
                                }
                            }
                        }

                        // Restore scale, rotation and offset for each scene area.
                        Material mat = area.GetComponent<Renderer>().sharedMaterial;
                        ShaderUtility.SetGlobalScale(mat, (float)item.Scale);
                        ShaderUtility.SetGlobalRotation(mat, (float)item.Rotation);
                        ShaderUtility.SetGlobalOffset(mat, new Vector2((float)item.OffsetX, (float)item.OffsetY));
                        // The area must carry a Renderer. showBrick 1 turns bricks on and any
                        // other value off; brickColor is a hex string passed to HexToColor.
                        ShaderUtility.SetShowBrick(item.showBrick == 1, area);
                        ShaderUtility.SetBrickColor(area, ShaderUtility.HexToColor(item.brickColor));

                        // Restore data.
                        var areaScheme = area.GetComponent<PavingAreaScheme>();
                        if (null != areaScheme)
                        {
                            areaScheme.Set(item.PavingType, item.ProductList);
                        }
                    });
            }
            // Restore light intensity.
            ShaderUtility.GlobalLightIntensity = !FileUtility.IsCached(_GetPath()) ? 1f : (float)roomScene.Light;
            // Light comes from the file only when FileUtility.IsCached reports the scene's path;
            // otherwise intensity is 1. Each reflection code is then looked up, and its area's
            // alpha is set to the saved value; codes with no area are skipped.
            if (roomScene.Reflection != null)
            {
                foreach (var reflection in roomScene.Reflection)
                {
                    SkyBoxAreaUtility.GetSkyBoxReflectAreaByCode(reflection.code, kvp =>
                        {
                            if (kvp.Value != null)
                            {
                                SkyBoxAreaUtility.ChangeReflectionAreaColorAlpha(kvp.Value, (float)reflection.value);
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Empties the list and drops the instance, so the next Read starts from the file of
        /// whichever scene is current then.
        /// </summary>
        public static void Clean()
        {
            if (_instance != null)
            {
                if (_instance.List != null)
                {
                    _instance.List.Clear();
                    _instance.List = null;
                }
                _instance = null;
            }
        }

        /// <summary>
        /// Loads once per Clean. A missing file, or one that loads as null, yields an empty
        /// instance. With no current scene the path is empty and File.Exists returns false, so a
        /// fresh instance results.
        /// </summary>
        public static RoomSceneInfo Read()
        {
            if (_instance != null)
            {
                return _instance;
            }

            if (System.IO.File.Exists(_GetPath()))
            {
                _instance = FileUtility.LoadObjectFromJsonFile<RoomSceneInfo>(_GetPath());
                if (_instance == null)
                {
                    _instance = new RoomSceneInfo();
                }
                return _instance;
            }

            _instance = new RoomSceneInfo();
            return _instance;
        }

        public static void Save(Action<Texture2D> onSaveImageFinished = null)
        {
            RoomSceneInfo roomScene = RoomSceneInfo.Read();
            roomScene.Light = ShaderUtility.GlobalLightIntensity;
            // Reflection is replaced only by a non-empty list; otherwise the loaded values stay.
            SkyBoxAreaUtility.GetSkyBoxReflectItemModelList(list =>
                {
                    if (list != null && list.Count > 0)
                    {
                        roomScene.Reflection = list;
                    }
                });
            if (AppConfig.CurrentRoomSceneInstance != null)
            {
                roomScene.ID = AppConfig.CurrentRoomSceneInstance.id;
            }
            // Only areas already listed are refreshed from their live objects, and entries whose
            // objects are missing keep their old values. RecordAreaScheme writes into
            // roomScene.List, so the loop walks a copy.
            if (roomScene.List != null && null != AppConfig.RoomSceneMeshRoot)
            {
                new List<RoomSceneSchemeModel>(roomScene.List).ForEach(item =>
                    {
                        var groupAreaName = item.AreaName.Split('-')[0];
                        var groupArea = AppConfig.RoomSceneMeshRoot.Find(groupAreaName);
                        var area = null == groupArea ? null : groupArea.Find(item.AreaName);
                        if (area != null)
                        {
                            RecordAreaScheme(area.gameObject);
                        }
                    });
            }
            // Save scene to file.
            FileUtility.SaveObjectToJsonFile(_GetPath(), roomScene);

            // Take screenshot and save it to file. Then clear memory.
            ScreenshotUtility.CaptureScreenWithoutUI(tex2D =>
                {
                    // Scales to 640 wide while keeping the aspect ratio, using integer math:
                    // 1920x1080 gives 1080*640/1920 = 360.
                    int height = tex2D.height * 640 / tex2D.width;
                    TextureScale.Bilinear(tex2D, 640, height);
                    // The image sits beside the JSON under the same scene ID, with the .jpg
                    // extension.
                    FileUtility.SaveImageToCache(_GetPath(true), tex2D);
                    if (onSaveImageFinished != null)
                    {
                        onSaveImageFinished(tex2D);
                    }
                }, true);

            // Drops the instance so the next Read reloads the file just written.
            RoomSceneInfo.Clean();
        }

        #region Get Path

        /// <summary>
        /// Builds the scene's .json or .jpg path from the current scene ID, or returns an empty
        /// string when no scene is current.
        /// </summary>
        private static string _GetPath(bool isImage = false)
        {
            if (AppConfig.CurrentRoomSceneInstance != null)
            {
                const string ext = ".json";
                const string extImage = ".jpg";
                return AppConfig.ClientRoomSceneDataDirectory + AppConfig.CurrentRoomSceneInstance.id + (isImage ? extImage : ext);
            }

            return string.Empty;
        }

        #endregion
    }
}
