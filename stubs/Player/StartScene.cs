// Stand-in for the app's start scene (Unity player): the scene's objects, built in code.
using com.quavalia.vroom;
using Lean;
using UnityEngine;

public static class StartScene
{
    const int UILayer = 5;

    // "UI Root" (UIRoot, ViewRoot) with "Camera" (Camera, UICamera), "FixedRoot", "NormalRoot",
    // "PopupRoot" and "Splash"; "Main Camera" (Camera, PanoramaCameraController); "LeanTouch"; "AppManager"; "PavingManager".
    public static void Build()
    {
        // Lean Touch reads the mouse first in each frame, as its script order puts it.
        new GameObject("LeanTouch").AddComponent<LeanTouch>();

        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.layer = UILayer;
        UIRoot root = uiRoot.AddComponent<UIRoot>();
        root.manualHeight = Screen.height;

        // Orthographic, one UI unit per screen pixel, origin at the screen's centre.
        GameObject camObj = new GameObject("Camera");
        camObj.layer = UILayer;
        camObj.transform.parent = uiRoot.transform;
        Camera uiCam = camObj.AddComponent<Camera>();
        uiCam.orthographic = true;
        uiCam.orthographicSize = Screen.height / 2f;
        uiCam.nearClipPlane = -10f;
        uiCam.farClipPlane = 10f;
        uiCam.clearFlags = CameraClearFlags.Depth;
        uiCam.cullingMask = 1 << UILayer;
        uiCam.depth = 1f;
        camObj.AddComponent<UICamera>();

        foreach (string name in new[] { "FixedRoot", "NormalRoot", "PopupRoot" })
        {
            GameObject child = new GameObject(name);
            child.layer = UILayer;
            child.transform.parent = uiRoot.transform;
        }

        GameObject splash = new GameObject("Splash");
        splash.layer = UILayer;
        splash.transform.parent = uiRoot.transform;
        UITexture splashTexture = splash.AddComponent<UITexture>();
        splashTexture.width = Screen.width;
        splashTexture.height = Screen.height;

        GameObject mainCamObj = new GameObject("Main Camera");
        mainCamObj.tag = "MainCamera";
        mainCamObj.transform.position = new Vector3(0f, 1.5f, -5f);
        Camera mainCam = mainCamObj.AddComponent<Camera>();
        mainCam.cullingMask = ~(1 << UILayer);
        // The room's look-around control: drag to turn, wheel to zoom, turns by itself in full screen.
        mainCamObj.AddComponent<PanoramaCameraController>();

        new GameObject("AppManager").AddComponent<AppManager>();
        // Lays products on the room's surfaces where the user taps.
        new GameObject("PavingManager").AddComponent<PavingManager>();

        uiRoot.AddComponent<ViewRoot>();
    }
}
