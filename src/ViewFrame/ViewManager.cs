/*
 * Creates, shows, hides and destroys UI views, keeping one live instance per ViewID in
 * ExistViewDic. CreateView loads the prefab named in ViewResourceDefine from Resources,
 * instantiates it, parents it under the root chosen by the view's ViewType and registers it. A
 * second call for the same id only reactivates the registered view. HideView deactivates a view
 * without removing it, so a later CreateView shows the same instance. CloseView destroys the view
 * and drops its entry, so the next CreateView loads a fresh copy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



namespace ViewFrame
{
    public class ViewManager : Singleton<ViewManager> 
    {

        //存在的View
        protected Dictionary<int, BaseView> ExistViewDic = new Dictionary<int, BaseView>();


        public BaseView GetGameView(ViewID id)
        {
            // Returns null for ids that were never created or have been closed.
            if (ExistViewDic.ContainsKey((int)id))
            {
                return ExistViewDic[(int)id];
            }
            return null;
        }


        public void CreateView(ViewID id)
        {
            BaseView currentView = GetGameView(id);
            if (currentView == null)
            {
                if (ViewResourceDefine.viewPath.ContainsKey((int)id))
                {
                    // Example: ViewID_Main maps to View_Main, which gives the Resources path
                    // Views/View_Main.
                    string viewPath = ViewResourceDefine.ViewDir + ViewResourceDefine.viewPath[(int)id];
                    GameObject go = Resources.Load<GameObject>(viewPath);
                    if (go != null)
                    {
                        GameObject window = (GameObject)(MonoBehaviour.Instantiate(go));
						NGUITools.SetActive(window,true);
                        currentView = window.GetComponent<BaseView>();
                        // Only prefabs that carry a BaseView component are parented and
                        // registered.
                        if (currentView != null)
						{
                            Transform root = GetTargetRoot(currentView.Type);
                            GameUtility.AddChildToTarget(root, currentView.gameObject.transform);
                            ExistViewDic[(int)id] = currentView;
                       }
                    }
                }



            }
            else
            {
                currentView.gameObject.SetActive(true);
            }
        }
        



 

        public Transform GetTargetRoot(ViewType type)
        {
			 
            switch (type)
            {

                case ViewType.Fixed:
                        {
                            return Global.FixedWindowRoot;
                        }
                case ViewType.Normal:
                        {
                            return Global.NormalWindowRoot;
                        }
                case ViewType.Popup:
                        {
                            return Global.PopUpWindowRoot;
                        }
                // Any other ViewType value falls back to the top UI root.
                default:
                      
                        {
                            return Global.UIRoot;
                        }

            }
           
           

        }


        /// <summary>
        /// Shows the view delay.
        /// </summary>
        /// <param name="delayTime">Delay time.</param>
        public virtual void ShowViewDelay(float delayTime,ViewID id)
        {
     
            StopAllCoroutines();
        }





        public void HideView(ViewID id,Action onCompleted =null)
        {
            // The id must already be registered, because the dictionary indexer throws
            // KeyNotFoundException otherwise. CloseView instead logs and still runs its callback.
            BaseView view = ExistViewDic[(int)id];
            view.gameObject.SetActive(false);
			if(onCompleted != null)
				{
					onCompleted();
				}
        }

        public void CloseView(ViewID id,Action onCompleted =null)
        {
            if (ExistViewDic.ContainsKey((int)id))
            {
                BaseView view = ExistViewDic[(int)id];
                GameUtility.SaveDestory(view.gameObject);
                ExistViewDic.Remove((int)id);
            }
            else
            {
                DebugLog.Log("ExistViewDic  not contain key " + (int)id);
            }
            // onCompleted runs whether or not a view was found.
            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        public void CloseView(ViewID id, float delay, Action callback = null)
        {
           
 
        }





    }
}
