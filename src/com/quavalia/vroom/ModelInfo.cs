/*
 * Fetches server configuration and catalog data and caches each result in a static field as a
 * success flag paired with the response. A getter answers from its field unless isUpdate is true.
 * Otherwise _Post resolves the endpoint list through GetInterfaces and reads the company info,
 * then _Request either loads a JSON file named after the response type or sends the request. The
 * response callback stores the result, sorts or filters some lists, and then calls the caller's
 * callback. Every URL comes from the interface list, so that list must load first; Clear empties
 * all caches.
 */
using System;
using System.Collections.Generic;

namespace com.quavalia.vroom
{
    public sealed class ModelInfo
    {
        /// <summary>
        /// Each cache field pairs a success flag (Key) with the response (Value). The default pair,
        /// false and null, means nothing is cached yet, and that is also what Clear restores.
        /// </summary>
        private static KeyValuePair<bool, InterfacesResponseModel> _interfaces;

        private static KeyValuePair<bool, OfficialResourceDirResponseModel> _officialResourceDir;

        private static KeyValuePair<bool, RoomSceneResponseModel> _roomScene;

        private static KeyValuePair<bool, GoodsClassResponseModel> _goodsClass;

        private static KeyValuePair<bool, GoodsCommonResponseModel> _goodsCommon;

        private static KeyValuePair<bool, PavingCategoryResponseModel> _pavingCategory;

        private static KeyValuePair<bool, PavingTypeResponseModel> _pavingType;

        private static KeyValuePair<bool, StyleTypeResponseModel> _styleType;

        private static KeyValuePair<bool, RoomTypeResponseModel> _roomType;

        private static KeyValuePair<bool, ProductTypeResponseModel> _productType;

        private static KeyValuePair<bool, PanoramaResponseModel> _panorama;

        /// <summary>
        /// Scene ID that the cached _panorama belongs to. It is compared with the requested ID
        /// before the cache is reused.
        /// </summary>
        private static string _panoramaSceneId;

        /// <summary>
        /// Resetting to default pairs sets every Key to false, so each getter's next call skips its
        /// memory cache. _panoramaSceneId is left as is, but a false Key already makes GetPanorama
        /// fetch.
        /// </summary>
        public static void Clear()
        {
            _interfaces = new KeyValuePair<bool, InterfacesResponseModel>();
            _officialResourceDir = new KeyValuePair<bool, OfficialResourceDirResponseModel>();
            _roomScene = new KeyValuePair<bool, RoomSceneResponseModel>();

            _goodsClass = new KeyValuePair<bool, GoodsClassResponseModel>();

            _goodsCommon = new KeyValuePair<bool, GoodsCommonResponseModel>();

            _pavingCategory = new KeyValuePair<bool, PavingCategoryResponseModel>();

            _pavingType = new KeyValuePair<bool, PavingTypeResponseModel>();

            _styleType = new KeyValuePair<bool, StyleTypeResponseModel>();

            _roomType = new KeyValuePair<bool, RoomTypeResponseModel>();

            _productType = new KeyValuePair<bool, ProductTypeResponseModel>();

            _panorama = new KeyValuePair<bool, PanoramaResponseModel>();
        }

        /// <summary>
        /// Root of every other request: _Post calls this with isUpdate false, so the endpoint list
        /// is fetched once and then served from _interfaces.
        /// </summary>
        public static void GetInterfaces(Action<KeyValuePair<bool, InterfacesResponseModel>> callback, bool isUpdate = false)
        {
            #region
            // On a cache hit the callback runs synchronously, before this method returns; on a
            // miss it runs from the _Request callback. Every getter below follows this same
            // pattern.
            if (_interfaces.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_interfaces);
                }
                return;
            }

            // kIsEnableTest chooses between the two configured interface URLs.
            string url = AppConfig.kIsEnableTest ? AppConfig.kInterfaceURLTest : AppConfig.kInterfaceURL;
            _Request<InterfacesRequestModel, InterfacesResponseModel>(url, new InterfacesRequestModel(), (kvp) =>
                {
                    // A failed result is stored too, but its false Key means the next call fetches
                    // again instead of reusing it.
                    _interfaces = kvp;
                    if (null != callback)
                    {
                        callback(_interfaces);
                    }
                }, isUpdate);
            #endregion
        }

        public static void GetGoodsClass(Action<KeyValuePair<bool, GoodsClassResponseModel>> callback, bool isUpdate = false)
        {
            if (_goodsClass.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_goodsClass);
                }
                return;
            }

            // companyInfo is the stored company record when it has a company_id, otherwise an
            // empty CompanyInfo (see _Post).
            _Post((interfaces, companyInfo) =>
                {
                    _Request<GoodsClassRequestModel, GoodsClassResponseModel>(interfaces.body.goods_class,
                        new GoodsClassRequestModel(companyInfo), (kvp) =>
                        {
                            _goodsClass = kvp;

                            // A failed response may carry a null value; it goes to the callback
                            // unsorted.
                            if (_goodsClass.Value != null && _goodsClass.Value.body != null)
                            {
                                // Children are ordered first, at every depth, and then the top
                                // level below. Both orders treat stc_sort as an integer.
                                foreach (var item in _goodsClass.Value.body)
                                {
                                    _ProductCategorySort(item);
                                }

                                _goodsClass.Value.body.Sort(delegate(GoodsClassItemModel leftItem, GoodsClassItemModel rightItem)
                                    {
                                        // Numeric compare: stc_sort values "9" and "10" order as 9
                                        // then 10, where a string compare would put "10" first. A
                                        // value that isn't integer text makes int.Parse throw.
                                        return int.Parse(leftItem.stc_sort).CompareTo(int.Parse(rightItem.stc_sort));
                                    });
                            }

                            if (null != callback)
                            {
                                callback(_goodsClass);
                            }
                        }, isUpdate);
                });
        }

        /// <summary>
        /// Sorts model's children by integer stc_sort and recurses into each child, so the whole
        /// subtree below model ends up ordered. A null model or a null child list ends that branch.
        /// </summary>
        private static void _ProductCategorySort(GoodsClassItemModel model)
        {
            if (model == null)
            {
                return;
            }

            if (model.stc_children != null)
            {
                model.stc_children.Sort(delegate(GoodsClassItemModel leftItem, GoodsClassItemModel rightItem)
                    {
                        return int.Parse(leftItem.stc_sort).CompareTo(int.Parse(rightItem.stc_sort));
                    });

                foreach (GoodsClassItemModel item in model.stc_children)
                {
                    _ProductCategorySort(item);
                }
            }
        }

        public static void GetGoodsCommon(Action<KeyValuePair<bool, GoodsCommonResponseModel>> callback, bool isUpdate = false)
        {
            #region
            if (_goodsCommon.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_goodsCommon);
                }
                return;
            }

            // The memory cache is filled as is, with no sorting or filtering.
            _Post((interfaces, companyInfo) =>
            {
                _Request<GoodsCommonRequestModel, GoodsCommonResponseModel>(interfaces.body.goods_common,
                    new GoodsCommonRequestModel(companyInfo), (kvp) =>
                    {
                        _goodsCommon = kvp;
                        if (null != callback)
                        {
                            callback(_goodsCommon);
                        }
                    }, isUpdate);
            });
            #endregion
        }

        public static void GetOfficialResourceDir(Action<KeyValuePair<bool, OfficialResourceDirResponseModel>> callback, bool isUpdate = false)
        {
            if (_officialResourceDir.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_officialResourceDir);
                }
                return;
            }

            // Passes false to _Post, which then hands over an empty CompanyInfo; the request model
            // here takes none.
            _Post((interfaces, companyInfo) =>
                {
                    _Request<OfficialResourceDirRequestModel, OfficialResourceDirResponseModel>(interfaces.body.offcial_resource_dir,
                        new OfficialResourceDirRequestModel(), (kvp) =>
                        {
                            _officialResourceDir = kvp;
                            if (null != callback)
                            {
                                callback(_officialResourceDir);
                            }
                        }
                        , isUpdate);
                }, false);
        }

        public static void GetPavingCategory(Action<KeyValuePair<bool, PavingCategoryResponseModel>> callback, bool isUpdate = false)
        {
            if (_pavingCategory.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_pavingCategory);
                }
                return;
            }

            _Post((interfaces, companyInfo) =>
                {
                    _Request<PavingCategoryRequestModel, PavingCategoryResponseModel>(interfaces.body.paving_category,
                        new PavingCategoryRequestModel(companyInfo), (kvp) =>
                        {
                            // Sorting runs only on success with a body. Each item's category_list
                            // must be non-null and every order must be integer text.
                            if (kvp.Key && kvp.Value != null && kvp.Value.body != null)
                            {
                                foreach (var item in kvp.Value.body)
                                {
                                    item.category_list.Sort(delegate(PavingCategoryItemModel leftItem, PavingCategoryItemModel rightItem)
                                        {
                                            return int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
                                        });
                                }
                            }
                            // Stored after sorting, so later cache hits return the already sorted
                            // lists.
                            _pavingCategory = kvp;
                            if (null != callback)
                            {
                                callback(_pavingCategory);
                            }
                        }, isUpdate);
                });
        }

        public static void GetPavingType(Action<KeyValuePair<bool, PavingTypeResponseModel>> callback, bool isUpdate = false)
        {
            if (_pavingType.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_pavingType);
                }
                return;
            }

            // _Post still reads the company record here, because requestCompanyInfo defaults to
            // true, though the request model takes none.
            _Post(delegate(InterfacesResponseModel interfaces, CompanyInfo info)
                {
                    _Request<PavingTypeRequestModel, PavingTypeResponseModel>(interfaces.body.paving_type,
                        new PavingTypeRequestModel(), (kvp) =>
                        {
                            _pavingType = kvp;
                            if (null != callback)
                            {
                                callback(_pavingType);
                            }
                        }, isUpdate);
                });
        }

        public static void GetProductType(Action<KeyValuePair<bool, ProductTypeResponseModel>> callback, bool isUpdate = false)
        {
            if (_productType.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_productType);
                }
                return;
            }

            // Like GetStyleType and GetRoomType, passes false to _Post, so an empty CompanyInfo is
            // handed over.
            _Post((interfaces, company) =>
                {
                    _Request<ProductTypeRequestModel, ProductTypeResponseModel>(interfaces.body.product_type,
                        new ProductTypeRequestModel(), (kvp) =>
                        {
                            _productType = kvp;
                            if (null != callback)
                            {
                                callback(_productType);
                            }
                        }, isUpdate);
                }
                , false);
        }

        public static void GetStyleType(Action<KeyValuePair<bool, StyleTypeResponseModel>> callback, bool isUpdate = false)
        {
            if (_styleType.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_styleType);
                }
                return;
            }

            _Post((interfaces, company) =>
                {
                    _Request<StyleTypeRequestModel, StyleTypeResponseModel>(interfaces.body.style_type,
                        new StyleTypeRequestModel(), (kvp) =>
                        {
                            // On success only items with visible == 1 survive; for example,
                            // entries with visible 0 or 2 are dropped. The rest are then ordered
                            // by integer order ascending. This happens before the store, so cached
                            // results are already filtered. A true Key assumes Value.body is
                            // non-null.
                            if (kvp.Key == true)
                            {
                                kvp.Value.body.RemoveAll(item => item.visible != 1);
                                kvp.Value.body.Sort(delegate(StyleTypeItemModel leftItem, StyleTypeItemModel rightItem)
                                    {
                                        return int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
                                    });
                            }
                            _styleType = kvp;
                            if (null != callback)
                            {
                                callback(_styleType);
                            }
                        }, isUpdate);
                }, false);
        }

        public static void GetRoomScene(Action<KeyValuePair<bool, RoomSceneResponseModel>> callback, bool isUpdate = false)
        {
            if (_roomScene.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_roomScene);
                }
                return;
            }

            _Post((interfaces, company) =>
                {
                    _Request<RoomSceneRequestModel, RoomSceneResponseModel>(interfaces.body.room_scene,
                        new RoomSceneRequestModel(company), (kvp) =>
                        {
                            _roomScene = kvp;
                            if (_roomScene.Key == true && _roomScene.Value.body != null)
                            {
                                List<RoomSceneItemModel> list = _roomScene.Value.body;
                                if (list != null)
                                {
                                    // Sorts ascending by recent-open time, breaking ties by
                                    // update_time, then reverses so the newest scene comes first.
                                    // Example: (open 5), (open 9, update 1), (open 9, update 3)
                                    // sort to 5, 9/1, 9/3 and reverse to 9/3, 9/1, 5. update_time
                                    // must parse as a long.
                                    list.Sort((x, y) =>
                                        {
                                            int ret = x.GetRecentOpenTimestamp().CompareTo(y.GetRecentOpenTimestamp());
                                            return ret == 0 ? long.Parse(x.update_time).CompareTo(long.Parse(y.update_time)) : ret;
                                        });
                                    list.Reverse();
                                }
                            }
                            if (null != callback)
                            {
                                callback(_roomScene);
                            }
                        }, isUpdate);
                });
        }

        public static void GetRoomType(Action<KeyValuePair<bool, RoomTypeResponseModel>> callback, bool isUpdate = false)
        {
            if (_roomType.Key && isUpdate == false)
            {
                if (null != callback)
                {
                    callback(_roomType);
                }
                return;
            }

            _Post((interfaces, companyInfo) =>
                {
                    _Request<RoomTypeRequestModel, RoomTypeResponseModel>(interfaces.body.room_type,
                        new RoomTypeRequestModel(), (kvp) =>
                        {
                            // Same filter and sort as GetStyleType: keep visible == 1 and order by
                            // integer order.
                            if (kvp.Key)
                            {
                                kvp.Value.body.RemoveAll(item => item.visible != 1);
                                kvp.Value.body.Sort(delegate(RoomTypeItemModel leftItem, RoomTypeItemModel rightItem)
                                    {
                                        return int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
                                    });
                            }
                            _roomType = kvp;
                            if (null != callback)
                            {
                                callback(_roomType);
                            }
                        }, isUpdate);
                }, false);
        }

        /// <summary>
        /// The cache holds the panorama of the last scene asked for; another scene, or isUpdate,
        /// fetches again. The response file on disk is not read, as it may be another scene's.
        /// </summary>
        public static void GetPanorama(string sceneId, Action<KeyValuePair<bool, PanoramaResponseModel>> callback, bool isUpdate = false)
        {
            // All three must hold for a cache hit; a different sceneId fetches even when the cache
            // holds a success.
            if (_panorama.Key && isUpdate == false && _panoramaSceneId == sceneId)
            {
                if (null != callback)
                {
                    callback(_panorama);
                }
                return;
            }

            _Post((interfaces, companyInfo) =>
                {
                    _Request<PanoramaRequestModel, PanoramaResponseModel>(interfaces.body.panorama,
                        new PanoramaRequestModel(companyInfo, sceneId), (kvp) =>
                        {
                            // The scene ID is recorded even on failure; the false Key still makes
                            // the next call fetch.
                            _panorama = kvp;
                            _panoramaSceneId = sceneId;
                            if (null != callback)
                            {
                                callback(_panorama);
                            }
                        }, true);
                });
        }

        /// <summary>
        /// Uploads a new panorama for sceneId from a name, a thumbnail and six view strings. On
        /// success it refetches that scene's panorama and writes it to a per-scene file. Only then
        /// does it call callback, and callback gets the add response, not the panorama.
        /// </summary>
        public static void OnPanoramaAdded(string productIDs, string sceneId, string name, string thumbnailBase64, string frontBase64, string backBase64, string leftBase64, string rightBase64, string upBase64, string downBase64, Action<KeyValuePair<bool, PanoramaAddResponseModel>> callback)
        {
            _Post(
                (interfaces, companyInfo) =>
                {
                    _Request<PanoramaAddRequestModel, PanoramaAddResponseModel>(interfaces.body.panorama_add,
                        new PanoramaAddRequestModel(companyInfo, productIDs,
                            sceneId, name, thumbnailBase64, frontBase64, backBase64, leftBase64, rightBase64, upBase64, downBase64),
                        (kvp) =>
                        {
                            // Success needs a true Key and a non-empty body.url. Anything else,
                            // including a reply without a url, takes the toast branch.
                            if (kvp.Key && kvp.Value != null && kvp.Value.body != null && string.IsNullOrEmpty(kvp.Value.body.url) == false)
                            {
                                // Passes true, so the panorama just added is fetched, not a cached
                                // one.
                                GetPanorama(sceneId, (kvpPano) =>
                                    {
                                        if (kvpPano.Key)
                                        {
                                            // Value is the same object now held in _panorama, so
                                            // filling in an empty body here also changes the
                                            // cached response. The file written below always has a
                                            // body.
                                            if (kvpPano.Value.body == null)
                                            {
                                                kvpPano.Value.body = new PanoramaItemModel();
                                            }
                                            // Example: scene "abc" is written to
                                            // ServerPanoramaDataDirectory +
                                            // "PanoramaResponseModel_abc.json", one file per
                                            // scene. This differs from the single type-named file
                                            // that _Request reads.
                                            string path = AppConfig.ServerPanoramaDataDirectory + typeof(PanoramaResponseModel).Name + "_" + sceneId + ".json";
                                            FileUtility.SaveObjectToJsonFile(path, kvpPano.Value);
                                        }
                                        // callback runs whether or not the refetch succeeded.
                                        if (null != callback)
                                        {
                                            callback(kvp);
                                        }
                                    }, true);
                            }
                            else
                            {
                                // Shown both for a failed request and for a reply without a url,
                                // before callback gets the add result.
                                PopupsManager.ShowToastShortTime("全景创建失败！");
                                if (null != callback)
                                {
                                    callback(kvp);
                                }
                            }
                        }, true); 
                }, true);
        }

        /// <summary>
        /// No cache: sends company_id and scene_id each time and passes the raw result straight to
        /// callback. isUpdate true keeps _Request from answering with a stored
        /// PanoramaIsUsedResponseModel file.
        /// </summary>
        public static void OnPanoramaUnIsUsed(string scene_id, Action<KeyValuePair<bool, PanoramaIsUsedResponseModel>> callback)
        {
            _Post((interfaces, companyInfo) =>
                {
                    _Request<PanoramaIsUsedRequestModel, PanoramaIsUsedResponseModel>(interfaces.body.is_use_panorama, new PanoramaIsUsedRequestModel(companyInfo.company_id, scene_id), callback, true);
                });
        }

        /// <summary>
        /// Also uncached and always sent; true stops a stored StatisticsSceneResponseModel file
        /// from answering instead.
        /// </summary>
        public static void OnStatisticsScene(string roomSceneID, Action<KeyValuePair<bool, StatisticsSceneResponseModel>> callback)
        {
            _Post((interfaces, info) =>
                {
                    _Request<StatisticsSceneRequestModel, StatisticsSceneResponseModel>(interfaces.body.statistics_scene, new StatisticsSceneRequestModel(info, roomSceneID), callback, true);
                });
        }

        /// <summary>
        /// An empty url forces a fresh GetInterfaces and reports (false, null) to callback either
        /// way. Otherwise a type-named file answers when isUpdate is false. Send runs only when
        /// that file is missing or isUpdate is true.
        /// </summary>
        private static void _Request<T, R>(string url, T request, Action<KeyValuePair<bool, R>> callback, bool isUpdate = false, string urlField = null)
            where T : RequestModel
            where R : ResponseModel, new()
        {
            if (string.IsNullOrEmpty(url))
            {
                // Passing true refetches the endpoint list, so a later call may find this URL;
                // this call still fails.
                GetInterfaces(kvp =>
                    {
                        if (kvp.Key && request != null)
                        {
                            if (callback != null)
                            {
                                callback(new KeyValuePair<bool, R>(false, null));
                            }
                        }
                        else
                        {
                            if (callback != null)
                            {
                                callback(new KeyValuePair<bool, R>(false, null));
                            }
                        }
                    }, true);
                return;
            }

            // Example: for GoodsClassResponseModel the file is ServerDataDirectory +
            // "GoodsClassResponseModel.json". There is one file per response type, whatever the
            // request's parameters.
            string path = AppConfig.ServerDataDirectory + typeof(R).Name + ".json";
            if (System.IO.File.Exists(path) && isUpdate == false)
            {
                var obj = FileUtility.LoadObjectFromJsonFile<R>(path);
                // The disk copy counts as success (Key true) although nothing was sent. Each load
                // yields a fresh object, which GetGoodsClass and similar getters sort again.
                var kvp = new KeyValuePair<bool, R>(true, obj);
                if (null != callback)
                {
                    callback(kvp);
                }
            }
            else if (request != null)
            {
                // With no file and a null request, nothing happens and callback is never called.
                request.Send<T, R>(url, request, callback);
            }
        }

        /// <summary>
        /// Runs onRequest once the endpoint list is known, handing it the interface body and a
        /// CompanyInfo. A null onRequest returns before anything is fetched.
        /// </summary>
        private static void _Post(Action<InterfacesResponseModel, CompanyInfo> onRequest, bool requestCompanyInfo = true)
        {
            if (null == onRequest)
            {
                return;
            }

            // false reuses the cached endpoint list when present and fetches it only the first
            // time.
            GetInterfaces(kvpInterfaces =>
                {
                    if (kvpInterfaces.Key)
                    {
                        var companyInfo = CompanyInfo.Read();
                        // The stored company record is used only when it is asked for and has a
                        // company_id. Otherwise an empty CompanyInfo goes in, for example before
                        // any company is stored.
                        if (requestCompanyInfo && string.IsNullOrEmpty(companyInfo.company_id) == false)
                        {
                            var info = CompanyInfo.Read();
                            onRequest(kvpInterfaces.Value, info);
                        }
                        else
                        {
                            onRequest(kvpInterfaces.Value, new CompanyInfo());
                        }
                    }
                    else
                    {
                        // On failure no endpoint is known: with an empty list every request reports
                        // its failure to its callback.
                        onRequest(new InterfacesResponseModel { body = new InterfacesItemModel() }, new CompanyInfo());
                    }
                }, false);
        }
    }
}
