/*
 * Bootstraps the UI: keeps this object across scene loads, stores it as Global.UIRoot, sets
 * auto-login, opens the home view and removes the splash.
 */
using UnityEngine;
using ViewFrame;
using com.quavalia.vroom;

public class ViewRoot : MonoBehaviour
{
    void Start ()
    {
        DontDestroyOnLoad (this);
        Global.UIRoot = transform;
        Global.sAutoLogin = true;
        AutoLogin ();
    }

    static void AutoLogin ()
    {
        if (!CompanyInfo.ExsitCompanyFile ()) {
        }
        Singleton<ViewManager>.Instance.CreateView (ViewID.ViewID_Home);
        Global.DestorySplash ();
    }

}
