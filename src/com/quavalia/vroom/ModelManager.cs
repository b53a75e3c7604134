/*
 * Serves catalog data for products, room scenes and paving through static, callback-based queries,
 * and also handles sync, logout and panorama upload. Most queries ask ModelInfo for a response
 * with false for its update flag, check the success key, then filter, merge or sort the body
 * before passing a list, or null, to the caller's callback. OnLogout and OnSync both run Clear,
 * which wipes the local data directory, ModelInfo, assets and any open room scene. OnSync then
 * refetches nine response types with the flag set to true and counts the replies down.
 * OnGeneratePanorama captures the screen and six cube faces, encodes them, and posts them with the
 * product ids of the visible schemes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;

namespace com.quavalia.vroom {
    public sealed class ModelManager {

        static public event Action onLogoutEvent;
        /// <summary>
        /// Nothing happens unless isForceQuit is true, so a call with the default argument is a
        /// no-op. Subscribers to onLogoutEvent run before Clear, while cached data is still in
        /// place, and IsLogined is reset last.
        /// </summary>
        static public void OnLogout(bool isForceQuit = false) {
            if (isForceQuit) {
                if (onLogoutEvent != null) {
                    onLogoutEvent();
                }

                Clear();

                AppConfig.IsLogined = false;
            }
        }

        /// <summary>
        /// The steps run in order: delete the server data directory, clear ModelInfo, the
        /// AssetManager singleton and the web client list, then close the current room scene if one
        /// is open.
        /// </summary>
        static public void Clear() {
            // The ServerDataDirectory getter creates the directory, so the delete always finds one.
            Directory.Delete(AppConfig.ServerDataDirectory, recursive: true);
            ModelInfo.Clear();

            Singleton<AssetManager>.Instance.Clear();
            AssetUtility.ClearWebClientList();

            if (AppConfig.CurrentRoomSceneInstance != null) {
                AppConfig.CurrentRoomSceneInstance.Close(null);
            }
        }

        /// <summary>
        /// The connection check runs as a coroutine through CoroutineManager.Excute, and its result
        /// decides the branch. With a connection, local data is wiped and refetched. Without one,
        /// the caller's callback runs at once and an alert is shown.
        /// </summary>
        static public void OnSync(Action onSyncFinished) {
            CoroutineManager.Excute(NetworkUtility.CheckConnectionToMasterServer((bool hasNetwork) => {
                if (hasNetwork) {
                    // IsSyncing and OnSyncFinished are stored on AppConfig before Clear, so other
                    // code can see that a sync is in progress while the data is gone.
                    AppConfig.IsSyncing = true;
                    AppConfig.OnSyncFinished = onSyncFinished;

                    // Clear deletes the cached data here, so every request below passes true for
                    // its update flag to fetch fresh copies.
                    Clear();

                    CompanyInfo companyInfo = CompanyInfo.Read();
                    // Without a company id nothing is fetched and the sync ends here.
                    if (string.IsNullOrEmpty(companyInfo.company_id)) {
                        AppConfig.IsSyncing = false;
                        if (onSyncFinished != null) {
                            onSyncFinished();
                        }
                        return;
                    }

                    // This is one count for each of the nine requests below. All nine lambdas
                    // capture this same local, and each reply decrements it through _SyncCallBack,
                    // whether the request succeeded or failed. After the ninth reply, in any
                    // order, the finish callback runs.
                    int count = 9;
                    bool isForce = true;
                    ModelInfo.GetGoodsClass((KeyValuePair<bool, GoodsClassResponseModel> result) => {
                        // A failed request may deliver a null Value, so the type name comes from
                        // the declared type.
                        _SyncCallBack(ref count, onSyncFinished, typeof(GoodsClassResponseModel).Name);
                    }, isForce);
                    ModelInfo.GetGoodsCommon((KeyValuePair<bool, GoodsCommonResponseModel> result) => {
                        _SyncCallBack(ref count, onSyncFinished, typeof(GoodsCommonResponseModel).Name);
                    }, isForce);
                    ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> result) => {
                        _SyncCallBack(ref count, onSyncFinished, typeof(OfficialResourceDirResponseModel).Name);
                    }, isForce);
                    ModelInfo.GetPavingCategory((KeyValuePair<bool, PavingCategoryResponseModel> result) => {
                        _SyncCallBack(ref count, onSyncFinished, typeof(PavingCategoryResponseModel).Name);
                    }, isForce);
                    ModelInfo.GetPavingType((KeyValuePair<bool, PavingTypeResponseModel> result) => {
                        _SyncCallBack(ref count, onSyncFinished, typeof(PavingTypeResponseModel).Name);
                    }, isForce);
                    ModelInfo.GetProductType((KeyValuePair<bool, ProductTypeResponseModel> result) => {
                        _SyncCallBack(ref count, onSyncFinished, typeof(ProductTypeResponseModel).Name);
                    }, isForce);
                    ModelInfo.GetStyleType((KeyValuePair<bool, StyleTypeResponseModel> result) => {
                        _SyncCallBack(ref count, onSyncFinished, typeof(StyleTypeResponseModel).Name);
                    }, isForce);
                    ModelInfo.GetRoomType((KeyValuePair<bool, RoomTypeResponseModel> result) => {
                        _SyncCallBack(ref count, onSyncFinished, typeof(RoomTypeResponseModel).Name);
                    }, isForce);
                    ModelInfo.GetRoomScene((KeyValuePair<bool, RoomSceneResponseModel> result) => {
                        _SyncCallBack(ref count, onSyncFinished, typeof(RoomSceneResponseModel).Name);
                    }, isForce);
                } else {
                    // On this path IsSyncing and OnSyncFinished are left unchanged, and the finish
                    // callback runs before the alert is shown.
                    if (onSyncFinished != null) {
                        onSyncFinished();
                    }
                    PopupsManager.ShowAlert("无法更新数据，请检查网络连接是否正常...", "知道了", null);
                }
            }, 30f));
        }

        /// <summary>
        /// The ref points at the local that all nine sync lambdas share, so each decrement is seen
        /// by the others. typeName is passed in but not read.
        /// </summary>
        static void _SyncCallBack(ref int value, Action onSyncFinished, string typeName) {
            value--;
            // The test is <= rather than ==, so any reply after the count reaches zero runs
            // onSyncFinished again. For example, a tenth reply would take the count from 0 to -1
            // and fire it a second time.
            if (value <= 0) {
                if (onSyncFinished != null) {
                    onSyncFinished();
                }
                AppConfig.IsSyncing = false;
            }
        }

        /// <summary>
        /// A null callback or product returns without calling back. Otherwise the callback gets
        /// null when the response, its body or a matching entry is missing.
        /// </summary>
        static public void GetPavingCategory(GoodsCommonItemModel product, Action<List<PavingCategoryItemModel>> callback) {
            if (callback == null || product == null) {
                return;
            }

            ModelInfo.GetPavingCategory((KeyValuePair<bool, PavingCategoryResponseModel> kvp) => {
                if (kvp.Value == null || kvp.Value.body == null) {
                    callback(null);
                    return;
                }

                // Find returns the first entry whose product_type_id equals the product's
                // goods_common_use. Later entries with the same id are ignored.
                PavingCategoryDictItemModel item = kvp.Value.body.Find((PavingCategoryDictItemModel obj) => {
                    return obj.product_type_id == product.goods_common_use;
                });

                if (item == null) {
                    callback(null);
                    return;
                }

                callback(item.category_list);
            }, false);
        }

        /// <summary>
        /// Only the success key is checked before the body is searched. The first entry whose
        /// paving_category_id matches gives its type_list, and no match gives null.
        /// </summary>
        static public void GetPavingTypes(PavingCategoryItemModel pavingCategoryItem, Action<List<PavingTypeItemModel>> callback) {
            if (callback == null || pavingCategoryItem == null) {
                return;
            }

            ModelInfo.GetPavingType((KeyValuePair<bool, PavingTypeResponseModel> kvp) => {
                if (!kvp.Key) {
                    callback(null);
                    return;
                }

                PavingTypeDictItemModel item = kvp.Value.body.Find((PavingTypeDictItemModel obj) => {
                    return obj.paving_category_id == pavingCategoryItem.paving_category_id;
                });

                if (item == null) {
                    callback(null);
                    return;
                }

                callback(item.type_list);
            }, false);
        }

        /// <summary>
        /// A failed request or a null body yields an empty list rather than null. Null entries are
        /// dropped, and the result is a new list each call.
        /// </summary>
        static public void GetAllRoomScenes(Action<List<RoomSceneItemModel>> callback) {
            if (callback == null) {
                return;
            }

            List<RoomSceneItemModel> list = new List<RoomSceneItemModel>();

            ModelInfo.GetRoomScene((KeyValuePair<bool, RoomSceneResponseModel> kvp) => {
                if (!kvp.Key || kvp.Value.body == null) {
                    callback(list);
                    return;
                }

                foreach (RoomSceneItemModel item in kvp.Value.body) {
                    if (item == null) {
                        continue;
                    }
                    list.Add(item);
                }

                callback(list);
            }, false);
        }

        /// <summary>
        /// The filters run in order: search text, then room type, then style, then download state,
        /// then sort. "quavalia" or an empty id skips that filter.
        /// </summary>
        static public void GetRoomScenes(Action<List<RoomSceneItemModel>> callback, string roomTypeId, string styleId, CacheType cacheType = CacheType.All, SortType sortType = SortType.Recent, string searchText = "", SceneSearchType searchType = SceneSearchType.SceneName) {
            if (callback == null) {
                return;
            }

            GetAllRoomScenes((List<RoomSceneItemModel> models) => {
                if (models == null) {
                    callback(null);
                    return;
                }

                List<RoomSceneItemModel> list = models;

                if (!string.IsNullOrEmpty(searchText)) {
                    string lowerCaseSearchText = searchText.ToLower();
                    list = list.FindAll((RoomSceneItemModel item) => {
                        return item.scene_name.ToLower().Contains(lowerCaseSearchText);
                    });
                }

                // roomTypeId and styleId must be non-null, because Equals is called on them before
                // the empty check. Each filter narrows the output of the one before, so all
                // conditions must hold together.
                if (!roomTypeId.Equals("quavalia") && !string.IsNullOrEmpty(roomTypeId)) {
                    list = list.FindAll((RoomSceneItemModel item) => {
                        return item.scene_space_id == roomTypeId;
                    });
                }

                if (!styleId.Equals("quavalia") && !string.IsNullOrEmpty(styleId)) {
                    list = list.FindAll((RoomSceneItemModel item) => {
                        return item.scene_style_id == styleId;
                    });
                }

                // CacheType.All matches no case and leaves the list unfiltered.
                switch (cacheType) {
                    case CacheType.Cached:
                        list = list.FindAll((RoomSceneItemModel item) => {
                            return item.IsDownloaded();
                        });
                        break;
                    case CacheType.Not_Download:
                        list = list.FindAll((RoomSceneItemModel item) => {
                            return !item.IsDownloaded();
                        });
                        break;
                }

                callback(_SortScene(list, sortType));
            });
        }

        /// <summary>
        /// Each case sorts the list in place in ascending order, then the shared Reverse turns it
        /// into descending order. For example, timestamps 5, 9, 7 sort to 5, 7, 9 and reverse to 9,
        /// 7, 5. long.Parse throws if update_time or use_num is not an integer string.
        /// </summary>
        static List<RoomSceneItemModel> _SortScene(List<RoomSceneItemModel> list, SortType sortType) {
            switch (sortType) {
                case SortType.None:
                case SortType.Recent:
                    // Scenes opened most recently come first, and ties on the open timestamp fall
                    // back to the newest update_time. None is treated the same as Recent.
                    list.Sort((RoomSceneItemModel x, RoomSceneItemModel y) => {
                        int ret = x.GetRecentOpenTimestamp().CompareTo(y.GetRecentOpenTimestamp());
                        return (ret != 0) ? ret : long.Parse(x.update_time).CompareTo(long.Parse(y.update_time));
                    });
                    break;
                case SortType.Newest:
                    list.Sort((RoomSceneItemModel x, RoomSceneItemModel y) => {
                        return long.Parse(x.update_time).CompareTo(long.Parse(y.update_time));
                    });
                    break;
                case SortType.Popularity:
                    list.Sort((RoomSceneItemModel x, RoomSceneItemModel y) => {
                        return long.Parse(x.use_num).CompareTo(long.Parse(y.use_num));
                    });
                    break;
                // Any other sort value returns the filtered list in its current order, without
                // sorting or reversing it.
                default:
                    return list;
            }
            list.Reverse();
            return list;
        }

        /// <summary>
        /// The match is case-insensitive because both sides are lowercased: "sofa" finds "Corner
        /// Sofa".
        /// </summary>
        static public void GetSearchInAllProducts(string condition, Action<List<GoodsCommonItemModel>> callback) {
            if (callback == null) {
                return;
            }

            GetAllProducts((List<GoodsCommonItemModel> list) => {
                // An empty condition returns every product unchanged, and a null list is passed on
                // as null.
                if (list == null || string.IsNullOrEmpty(condition)) {
                    callback(list);
                    return;
                }

                List<GoodsCommonItemModel> searchList = list.FindAll((GoodsCommonItemModel item) => {
                    return item.goods_name.ToLower().Contains(condition.ToLower());
                });
                callback(searchList);
            });
        }

        static public void GetFavoriteProducts(Action<List<GoodsCommonItemModel>> callback) {
            if (callback == null) {
                return;
            }

            GetAllProducts((List<GoodsCommonItemModel> list) => {
                if (list == null) {
                    callback(null);
                    return;
                }
            });
        }

        /// <summary>
        /// Collects products from every top-level class, including its subclasses, and calls back
        /// once all classes have answered; with zero classes at once, with an empty list.
        /// </summary>
        static public void GetAllProducts(Action<List<GoodsCommonItemModel>> callback) {
            if (callback == null) {
                return;
            }

            ModelInfo.GetGoodsCommon((KeyValuePair<bool, GoodsCommonResponseModel> kvp) => {
                if (!kvp.Key) {
                    callback(null);
                    return;
                }

                // The goods class request is nested inside the goods common one, so the class list
                // is read only after product data loaded successfully.
                ModelInfo.GetGoodsClass((KeyValuePair<bool, GoodsClassResponseModel> kvpCategory) => {
                    if (!kvpCategory.Key || kvpCategory.Value.body == null) {
                        callback(null);
                        return;
                    }
                    List<GoodsClassItemModel> categorys = kvpCategory.Value.body;

                    List<GoodsCommonItemModel> list = new List<GoodsCommonItemModel>();

                    // Without this check, an empty class list would never reach the count test
                    // below, and the callback would never run.
                    if (categorys.Count == 0) {
                        callback(list);
                        return;
                    }

                    // count tallies the answered classes, and the callback fires when it equals
                    // categorys.Count. Products are appended in the order the replies arrive, not
                    // in class order.
                    int count = 0;
                    for (int i = 0; i < categorys.Count; i++) {
                        GetCategoryProducts(categorys[i], (List<GoodsCommonItemModel> result) => {
                            count++;
                            // A null result, after a failed GetGoodsCommon, adds nothing. A product
                            // whose class sits under two top-level classes is added twice.
                            if (result != null) {
                                list.AddRange(result);
                            }
                            if (count == categorys.Count) {
                                callback(list);
                            }
                        });
                    }
                }, isUpdate: false);
            }, isUpdate: false);
        }

        /// <summary>
        /// Each call fetches goods common data again. A failed fetch gives null, and a class with
        /// no matching products gives an empty list.
        /// </summary>
        static public void GetCategoryProducts(GoodsClassItemModel category, Action<List<GoodsCommonItemModel>> callback) {
            if (callback == null) {
                return;
            }

            ModelInfo.GetGoodsCommon((KeyValuePair<bool, GoodsCommonResponseModel> kvp) => {
                if (!kvp.Key) {
                    callback(null);
                    return;
                }

                List<string> categoryIds = new List<string>();
                // This collects the class's own stc_id and those of all its descendants. For
                // example, class A with child B, whose child is C, gives A, B, C.
                _GetAllSubchildId(category, categoryIds);

                List<GoodsCommonItemModel> list = new List<GoodsCommonItemModel>();
                // A dictionary entry adds its whole goods_list only when its goods_class is one of
                // the collected ids and the list is non-null.
                foreach (GoodsCommonDictItemModel item in kvp.Value.body) {
                    if (categoryIds.Contains(item.goods_class) && item.goods_list != null) {
                        list.AddRange(item.goods_list);
                    }
                }
                callback(list);
            }, false);
        }

        /// <summary>
        /// The pair of empty condition and null category picks one of four paths. An empty
        /// condition lists either every product or one class's products, while a non-empty one
        /// searches all products or one class, case-insensitively.
        /// </summary>
        static public void GetFilterProducts(string condition, GoodsClassItemModel category, Action<List<GoodsCommonItemModel>> callback) {
            if (callback == null) {
                return;
            }

            if (string.IsNullOrEmpty(condition)) {
                if (category == null) {
                    GetAllProducts(callback);
                } else {
                    GetCategoryProducts(category, callback);
                }
            } else {
                if (category == null) {
                    GetSearchInAllProducts(condition, callback);
                } else {
                    GetCategoryProducts(category, (List<GoodsCommonItemModel> list) => {
                        if (list == null) {
                            callback(list);
                            return;
                        }

                        List<GoodsCommonItemModel> searchList = list.FindAll((GoodsCommonItemModel item) => {
                            return item.goods_name.ToLower().Contains(condition.ToLower());
                        });
                        callback(searchList);
                    });
                }
            }
        }

        /// <summary>
        /// Reads the stored room scene info synchronously and passes its List as it is, or null
        /// when there is none.
        /// </summary>
        static public void GetFilterRoomSceneSchemeModelData(Action<List<RoomSceneSchemeModel>> callback) {
            if (callback == null) {
                return;
            }

            RoomSceneInfo roomSceneInfo = RoomSceneInfo.Read();
            if (roomSceneInfo.List != null) {
                callback(roomSceneInfo.List);
                return;
            }

            callback(null);
        }

        /// <summary>
        /// Walks the tree depth-first, adding each node's id before its children's. A null
        /// stc_children list ends that branch.
        /// </summary>
        static void _GetAllSubchildId(GoodsClassItemModel model, List<string> ids) {
            ids.Add(model.stc_id);
            if (model.stc_children == null) {
                return;
            }

            foreach (GoodsClassItemModel subModel in model.stc_children) {
                _GetAllSubchildId(subModel, ids);
            }
        }

        /// <summary>
        /// A true body.result yields false here, so the caller is allowed to create only when the
        /// server reports false. Any failure or null body also yields false.
        /// </summary>
        static public void IsAllowCreatePanorama(string scene_id, Action<bool> callback) {
            if (callback == null) {
                return;
            }

            // A null callback returns before any request is made.
            ModelInfo.OnPanoramaUnIsUsed(scene_id, (KeyValuePair<bool, PanoramaIsUsedResponseModel> kvp) => {
                if (kvp.Key && kvp.Value.body != null) {
                    callback(!kvp.Value.body.result);
                    return;
                }
                callback(false);
            });
        }

        /// <summary>
        /// onScreenshot receives the full capture before the cubemap work starts. onProgress is
        /// relayed from the cubemap coroutine, and callback gets the saved panorama item or null.
        /// </summary>
        static public void OnGeneratePanorama(string name, Action<Texture2D> onScreenshot, Action<float> onProgress, Action<PanoramaItemModel> callback) {
            ScreenshotUtility.CaptureScreenWithoutUI((Texture2D screenshot) => {
                if (onScreenshot != null) {
                    onScreenshot(screenshot);
                }

                CoroutineManager.Excute(ScreenshotUtility.CubmapGenerator((List<KeyValuePair<string, Texture2D>> list) => {
                    // Each face is picked as the first generated texture whose key starts with its
                    // direction name, then encoded as JPG at quality 100 and prefixed with
                    // Constants.sBase64Prefix.
                    byte[] frontBytes = list.Find((KeyValuePair<string, Texture2D> kvp) => {
                        return kvp.Key.StartsWith("Front");
                    }).Value.EncodeToJPG(100);
                    string frontBase64 = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(frontBytes);

                    byte[] backBytes = list.Find((KeyValuePair<string, Texture2D> kvp) => {
                        return kvp.Key.StartsWith("Back");
                    }).Value.EncodeToJPG(100);
                    string backBase64 = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(backBytes);

                    byte[] leftBytes = list.Find((KeyValuePair<string, Texture2D> kvp) => {
                        return kvp.Key.StartsWith("Left");
                    }).Value.EncodeToJPG(100);
                    string leftBase64 = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(leftBytes);

                    byte[] rightBytes = list.Find((KeyValuePair<string, Texture2D> kvp) => {
                        return kvp.Key.StartsWith("Right");
                    }).Value.EncodeToJPG(100);
                    string rightBase64 = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(rightBytes);

                    byte[] upBytes = list.Find((KeyValuePair<string, Texture2D> kvp) => {
                        return kvp.Key.StartsWith("Up");
                    }).Value.EncodeToJPG(100);
                    string upBase64 = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(upBytes);

                    byte[] downBytes = list.Find((KeyValuePair<string, Texture2D> kvp) => {
                        return kvp.Key.StartsWith("Down");
                    }).Value.EncodeToJPG(100);
                    string downBase64 = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(downBytes);

                    // The thumbnail width is fixed at 512 and the height keeps the aspect ratio,
                    // with integer division truncating. For example, a 1920x1080 capture gives
                    // 1080*512/1920 = 288.
                    int height = screenshot.height * 512 / screenshot.width;
                    TextureScale.Bilinear(screenshot, 512, height);
                    byte[] thumbnailBytes = screenshot.EncodeToJPG(100);
                    string thumbnailBase64 = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(thumbnailBytes);

                    string scene_id = AppConfig.CurrentRoomSceneInstance.id;

                    // Products come only from stored schemes that have a ProductList and whose
                    // IsShow is true.
                    List<PanoramaProductInfo> products = new List<PanoramaProductInfo>();
                    List<string> addedProductIds = new List<string>();
                    RoomSceneInfo roomSceneInfo = RoomSceneInfo.Read();
                    if (roomSceneInfo.List != null) {
                        foreach (RoomSceneSchemeModel roomSceneSchemeModel in roomSceneInfo.List) {
                            if (roomSceneSchemeModel.ProductList == null) {
                                continue;
                            }

                            if (!roomSceneSchemeModel.IsShow) {
                                continue;
                            }

                            foreach (GoodsCommonItemModel goodsCommonItemModel in roomSceneSchemeModel.ProductList) {
                                // addedProductIds keeps each goods_common_id once, so a product
                                // placed in several schemes is sent a single time.
                                if (goodsCommonItemModel != null && !addedProductIds.Contains(goodsCommonItemModel.goods_common_id)) {
                                    addedProductIds.Add(goodsCommonItemModel.goods_common_id);
                                    products.Add(new PanoramaProductInfo(goodsCommonItemModel.goods_common_id, goodsCommonItemModel.goods_common_use));
                                }
                            }
                        }
                    }
                    string products_str = FileUtility.ObjectToJSONString(products);

                    // The scene id is taken from AppConfig.CurrentRoomSceneInstance, together with
                    // the products JSON, the name and seven base64 images.
                    ModelInfo.OnPanoramaAdded(products_str, scene_id, name, thumbnailBase64, frontBase64, backBase64, leftBase64, rightBase64, upBase64, downBase64, (KeyValuePair<bool, PanoramaAddResponseModel> kvp) => {
                        if (callback != null) {
                            if (kvp.Key) {
                                PanoramaItemModel item = kvp.Value.body;
                                callback(item);
                                // The caller gets the item before its thumbnail and six face
                                // images are written to the cache through SaveAssetToCache.
                                item.SaveAssetToCache(thumbnailBytes, frontBytes, backBytes, leftBytes, rightBytes, upBytes, downBytes);
                            } else {
                                callback(null);
                            }
                        }
                    });
                }, (float progress) => {
                    if (onProgress != null) {
                        onProgress(progress);
                    }
                }, true, 1024));
            }, false);
        }
    }
}
