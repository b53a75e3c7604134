using UnityEngine;
using com.quavalia.vroom;

/// <summary>
/// Application-wide state: the UI root (set by ViewRoot) and its layer roots, the splash, the placeholder
/// thumbnail and the panorama handed to ViewPanorama.
/// </summary>
public static class Global
{
	/// <summary>
	/// The start scene's UI root; it holds "FixedRoot", "NormalRoot", "PopupRoot" and the "Splash".
	/// </summary>
	public static Transform UIRoot;

	public static bool sAutoLogin;

	/// <summary>
	/// Set before ViewPanorama is created, cleared when it goes back.
	/// </summary>
	public static PanoramaItemModel sCurrentPanorama;

	private static Texture2D _thumbnail;

	public static Transform FixedWindowRoot
	{
		get { return FindUIRootChild("FixedRoot"); }
	}

	public static Transform NormalWindowRoot
	{
		get { return FindUIRootChild("NormalRoot"); }
	}

	public static Transform PopUpWindowRoot
	{
		get { return FindUIRootChild("PopupRoot"); }
	}

	/// <summary>
	/// Placeholder shown until a thumbnail has loaded.
	/// </summary>
	public static Texture2D Thumbnail
	{
		get
		{
			if (_thumbnail == null)
				_thumbnail = Resources.Load<Texture2D>("Textures/Thumbnail");
			return _thumbnail;
		}
	}

	/// <summary>
	/// Removes the start-up splash once the home view is up.
	/// </summary>
	public static void DestorySplash()
	{
		Transform splash = FindUIRootChild("Splash");
		if (splash != null)
			Object.Destroy(splash.gameObject);
	}

	// Null while no UI root is set or it has no such child.
	private static Transform FindUIRootChild(string name)
	{
		if (UIRoot == null)
			return null;
		return UIRoot.Find(name);
	}
}
