/*
 * Works on the children of the room scene's mesh root (AppConfig.RoomSceneMeshRoot). Group
 * transforms sit directly under the root and hold area transforms, and names decide which
 * PavingAreaType each one belongs to. Show and IsShow switch or read one group's active state, and
 * Show also passes each child of the group it switched to RoomSceneInfo.RecordAreaScheme. The list
 * methods walk groups and their children by name prefix or exact name and deliver results through
 * a callback, passing null when the root is missing or has no children. Reset calls Reset on every
 * PavingAreaScheme under the root, inactive ones included.
 */
namespace com.quavalia.vroom
{
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class PavingAreaUtility
    {
        /// <summary>
        /// Sets the active state of the group named after the type. DBDX is special: it switches
        /// both the DBDX and DBDJ groups together. After each switch, every direct child of that
        /// group is handed to RoomSceneInfo.RecordAreaScheme, whether the group was shown or
        /// hidden.
        /// </summary>
        public static void Show(PavingAreaType type, bool isShow)
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            // With no root, or a root without groups, there is nothing to look up, so the call
            // does nothing and records nothing.
            if (root == null || root.childCount <= 0)
                return;

            if (type == PavingAreaType.DBDX)
            {
                var dbTrans = root.Find("DBDX");
                if (dbTrans != null)
                {
                    dbTrans.gameObject.SetActive(isShow);
                    // Enumerating a Transform yields its direct children as object, hence the
                    // cast; grandchildren are not visited.
                    foreach (var item in dbTrans)
                        RoomSceneInfo.RecordAreaScheme((item as Transform).gameObject);
                }

                // DBDJ follows the same isShow value as DBDX. Either group may be absent and the
                // other one is still handled.
                var djTrans = root.Find("DBDJ");
                if (djTrans != null)
                {
                    djTrans.gameObject.SetActive(isShow);
                    foreach (var item in djTrans)
                        RoomSceneInfo.RecordAreaScheme((item as Transform).gameObject);
                }
            }
            else
            {
                // Other types look up the group whose name is the enum name, so PavingAreaType.QHP
                // finds a child named QHP.
                var trans = root.Find(type.ToString());
                if (trans != null)
                {
                    trans.gameObject.SetActive(isShow);
                    foreach (var item in trans)
                        RoomSceneInfo.RecordAreaScheme((item as Transform).gameObject);
                }
            }
        }

        /// <summary>
        /// 区域分类是否显示
        /// </summary>
        /// <param name="type">铺贴区域</param>
        /// <returns></returns>
        public static bool IsShow(PavingAreaType type)
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (root == null || root.childCount <= 0)
                return false;

            Transform trans;
            // For DBDX only the DBDX group is read; the DBDJ group that Show switches alongside it
            // is not consulted here.
            if (type == PavingAreaType.DBDX)
                trans = root.Find("DBDX");
            else
                trans = root.Find(type.ToString());

            // activeInHierarchy is used, so a group that is switched on under an inactive parent
            // still reads as hidden, and a missing group reads as hidden too.
            return trans != null && trans.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// 砖区域性质:室内地面和墙面
        /// </summary>
        /// <param name="callback"></param>
        public static void GetBrickAreaList(System.Action<List<SceneAreaItemModel>> callback)
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (root == null || root.childCount <= 0)
            {
                callback(null);
                return;
            }

            List<SceneAreaItemModel> saiList = new List<SceneAreaItemModel>();
            foreach (Transform item in root)
            {
                // Groups without children are skipped, as is any group named ignore in any letter
                // case, because ToLower makes Ignore and IGNORE match.
                if (item.childCount <= 0 || item.name.ToLower() == "ignore")
                    continue;

                foreach (Transform target in item)
                {
                    // Only children that carry a Renderer are listed.
                    if (target.GetComponent<Renderer>() == null)
                        continue;

                    // The type comes from the child's name prefix, not from its group, so a child
                    // whose name starts with QQZ is listed as QQZ under any group. Here only the
                    // QQZ and DDZ prefixes are collected; other names are dropped.
                    if (target.name.StartsWith(PavingAreaType.QQZ.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.QQZ));
                    else if (target.name.StartsWith(PavingAreaType.DDZ.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.DDZ));
                }
            }

            // Once the root has children the list is non-null, though it may be empty.
            callback(saiList);
        }

        /// <summary>
        /// 获取区域列表
        /// </summary>
        /// <param name="callback"></param>
        public static void GetAreaList(System.Action<List<SceneAreaItemModel>> callback)
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (root == null || root.childCount <= 0)
            {
                callback(null);
                return;
            }

            List<SceneAreaItemModel> saiList = new List<SceneAreaItemModel>();
            foreach (Transform item in root)
            {
                if (item.childCount <= 0 || item.name.ToLower() == "ignore")
                    continue;

                foreach (Transform target in item)
                {
                    // Unlike GetBrickAreaList, this skips children whose group has activeSelf
                    // false, so a group hidden by Show adds nothing. activeSelf ignores the state
                    // of the root itself.
                    if (target.GetComponent<Renderer>() == null || !target.parent.gameObject.activeSelf)
                        continue;

                    // Prefixes are tested in this order and the first match decides the type.
                    // Children whose names start with none of them are left out.
                    if (target.name.StartsWith(PavingAreaType.QQZ.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.QQZ));
                    else if (target.name.StartsWith(PavingAreaType.DDZ.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.DDZ));
                    else if (target.name.StartsWith(PavingAreaType.DBDX.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.DBDX));
                    else if (target.name.StartsWith(PavingAreaType.DDX.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.DDX));
                    else if (target.name.StartsWith(PavingAreaType.DPH.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.DPH));
                    else if (target.name.StartsWith(PavingAreaType.QLMZ.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.QLMZ));
                    else if (target.name.StartsWith(PavingAreaType.QBJQ.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.QBJQ));
                    else if (target.name.StartsWith(PavingAreaType.QHP.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.QHP));
                    else if (target.name.StartsWith(PavingAreaType.QYX.ToString()))
                        saiList.Add(new SceneAreaItemModel(target.name, target, PavingAreaType.QYX));
                }
            }

            callback(saiList);
        }

        /// <summary>
        /// Builds (display name, type) pairs for the groups present under the root. The display
        /// name comes from the product types returned by ModelInfo.GetProductType, and the list is
        /// delivered from inside that call's callback.
        /// </summary>
        public static void GetAreaList(System.Action<List<KeyValuePair<string, PavingAreaType>>> callback)
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (root == null || root.childCount <= 0)
            {
                callback(null);
                return;
            }

            ModelInfo.GetProductType((kvp) =>
            {
                // A response without a body yields null, the same as a missing root.
                if (kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                List<KeyValuePair<string, PavingAreaType>> list = new List<KeyValuePair<string, PavingAreaType>>();
                var types = new List<ProductTypeItemModel>(kvp.Value.body);
                // The outer loop walks groups and the inner loop walks product types. Each group
                // name is tied to one fixed product code. For example, a group named QHP matches
                // the type whose code is HP, and that type's name becomes the pair's key.
                foreach (Transform trans in root)
                {
                    foreach (var dti in types)
                    {
                        if (trans.name == PavingAreaType.DBDX.ToString() && "BDX" == dti.code)
                            list.Add(new KeyValuePair<string, PavingAreaType>(dti.name, PavingAreaType.DBDX));
                        else if (trans.name == PavingAreaType.DPH.ToString() && "PHZ" == dti.code)
                            list.Add(new KeyValuePair<string, PavingAreaType>(dti.name, PavingAreaType.DPH));
                        else if (trans.name == PavingAreaType.LDD.ToString() && "DD" == dti.code)
                            list.Add(new KeyValuePair<string, PavingAreaType>(dti.name, PavingAreaType.LDD));
                        else if (trans.name == PavingAreaType.QBJQ.ToString() && "BJQ" == dti.code)
                            list.Add(new KeyValuePair<string, PavingAreaType>(dti.name, PavingAreaType.QBJQ));
                        else if (trans.name == PavingAreaType.QHP.ToString() && "HP" == dti.code)
                            list.Add(new KeyValuePair<string, PavingAreaType>(dti.name, PavingAreaType.QHP));
                        else if (trans.name == PavingAreaType.QLMZ.ToString() && "LMZ" == dti.code)
                            list.Add(new KeyValuePair<string, PavingAreaType>(dti.name, PavingAreaType.QLMZ));
                        else if (trans.name == PavingAreaType.QYX.ToString() && "YX" == dti.code)
                            list.Add(new KeyValuePair<string, PavingAreaType>(dti.name, PavingAreaType.QYX));
                        else if (trans.name == PavingAreaType.TPH.ToString() && "TPH" == dti.code)
                            list.Add(new KeyValuePair<string, PavingAreaType>(dti.name, PavingAreaType.TPH));
                        else
                            continue;

                        // Only reached on a match. The break stops at the first matching product
                        // type, so each group adds at most one pair, and a group with no matching
                        // code or no listed name adds none.
                        break;
                    }
                }

                callback(list);
            }, false);
        }

        /// <summary>
        /// 还原为空白方案
        /// </summary>
        public static void Reset()
        {
            Transform root = AppConfig.RoomSceneMeshRoot;
            if (null == root || root.childCount <= 0)
                return;

            // Passing true includes schemes on inactive objects, so areas in hidden groups are
            // reset as well.
            var psList = root.GetComponentsInChildren<PavingAreaScheme>(true);
            if (psList != null)
                foreach (var item in psList)
                    item.Reset();
        }
    }
}
