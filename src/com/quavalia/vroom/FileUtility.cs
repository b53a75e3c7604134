using System;
using System.IO;
using UnityEngine;
using LitJson;

namespace com.quavalia.vroom
{
	/// <summary>
	/// IO utility.
	/// </summary>
	public sealed class FileUtility
	{
		public static void SaveToFile (string path, string text)
		{
			TextWriter writer = new StreamWriter (path);
			if (writer == null) {
				DebugLog.LogError ("Cannot write to: " + path);
				return;
			}
			writer.Write (text);
			writer.Flush ();
			writer.Close ();
		}

		public static string LoadFromFile (string path)
		{
			TextReader reader = new StreamReader (path);
			if (reader == null) {
				DebugLog.LogError ("Cannot find: " + path);
				return null;
			}
			var text = reader.ReadToEnd ();
			if (text == null) {
				DebugLog.LogError ("Cannot read data from: " + path);
			}
			reader.Close ();
			return text;
		}

		public static T LoadObjectFromJsonFile<T> (string path)
		{
			// An empty path yields default(T) without touching the disk.
			if (string.IsNullOrEmpty (path)) {
				return default(T);
			}
			TextReader reader = new StreamReader (path);
			if (reader == null) {
				DebugLog.LogError ("Cannot find: " + path);
				return default(T);
			}
			var text = reader.ReadToEnd ();
			reader.Close ();
			var o = JsonMapper.ToObject<T> (text);
			if (o == null) {
				DebugLog.LogError ("Cannot read data from: " + path);
			}
			return o;
		}

		public static void SaveObjectToJsonFile<T> (string path, T obj)
		{
			if (string.IsNullOrEmpty (path)) {
				return;
			}
			// Pretty printed so cached files stay readable. The loader parses indented and compact
			// JSON alike. Serialized before the file is opened, so a failure leaves the file as it was.
			string text = JsonFormatter.PrettyPrint(JsonMapper.ToJson (obj));
			TextWriter writer = new StreamWriter (path);
			if (writer == null) {
				DebugLog.LogError ("Cannot write to: " + path);
				return;
			}
			writer.Write (text);
			writer.Flush ();
			writer.Close ();
		}

		/// <summary>
		/// Adds the file protoco prefix.
		/// </summary>
		/// <returns>The file protoco prefix.</returns>
		/// <param name="path">Path.</param>
		public static string AddFileProtocoPrefixTo (string path)
		{

			if (Application.platform == RuntimePlatform.OSXPlayer ||
			    Application.platform == RuntimePlatform.WindowsPlayer ||
			    Application.isEditor) {
				if (!path.StartsWith ("file://")) {
					path = "file://" + "/" + path;
				}
			} else if (Application.isMobilePlatform && !path.StartsWith ("file://")) {
				path = "file://" + path;
			}

			return path;
		}

		/// <summary>
		/// Deletes the file protoco prefix.
		/// </summary>
		/// <returns>The file protoco prefix.</returns>
		/// <param name="path">Path.</param>
		public static string DeleteFileProtocoPrefixFrom (string path)
		{
			if (Application.platform == RuntimePlatform.OSXPlayer ||
			    Application.platform == RuntimePlatform.WindowsPlayer ||
			    Application.isEditor) {
				if (path.StartsWith ("file://" + "/")) {
					path = path.Remove (0, ("file://" + "/").Length);
				}
			} else if (Application.isMobilePlatform && path.StartsWith ("file://")) {
				path = path.Remove (0, "file://".Length);
			}
			return path;
		}

		/// <summary>
		/// Delete the specified path.
		/// </summary>
		/// <param name="path">Path.</param>
		public static void Delete (string path)
		{
			if (IsCached (path)) {
				File.Delete (path);
			}
		}
	
		/// <summary>
		/// Determines whether this instance is cached the specified path.
		/// </summary>
		/// <returns><c>true</c> if this instance is cached the specified path; otherwise, <c>false</c>.</returns>
		/// <param name="path">Path.</param>
		public static bool IsCached (string path)
		{
			if (string.IsNullOrEmpty (path)) {
				return false;
			}
			// The prefix is stripped because File.Exists needs a plain file system path.
			path = DeleteFileProtocoPrefixFrom (path);
			return File.Exists (path);
		}
	
		/// <summary>
		/// Determines whether this instance is cached the specified dir filename and version.
		/// </summary>
		/// <returns><c>true</c> if this instance is cached the specified path; otherwise, <c>false</c>.</returns>
		/// <param name="path">Path.</param>
		public static bool IsCached (string dir, string filename, string version = null)
		{
			// No prefix is stripped here, so dir must already be a plain path.
			var path = Path.Combine (dir, filename);
			return File.Exists (path);
		}
		
		public static void WriteToCache(string path, byte[] bytes)
		{
			// Writes only when the path has an extension and nothing exists there yet, so an
			// existing cache entry is never overwritten.
			if (!string.IsNullOrEmpty(Path.GetExtension(path)) && !FileUtility.IsCached(path))
			{
				File.WriteAllBytes (path, bytes);
			}
		}

		public static Texture2D LoadImageFromCache(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				DebugLog.LogError("Cannot find: " + path);
				return null;
			}

			// The 128x128 size does not last, because LoadImage resizes the texture to the decoded
			// image.
			Texture2D tex = new Texture2D(128, 128, TextureFormat.RGB24, false);
			byte[] bytes = System.IO.File.ReadAllBytes(path);
			tex.LoadImage (bytes);
			return tex;
		}

		public static void SaveImageToCache(string path, Texture2D texture)
		{
			if (string.IsNullOrEmpty(Path.GetExtension(path)))
			{
				DebugLog.LogError("Invalid path: " + path);
				return;
			}
			// RGB24 has no alpha and is stored as JPG. Other formats go to PNG to keep alpha,
			// whatever extension the path has.
			byte[] bytes = texture.format == TextureFormat.RGB24 ? texture.EncodeToJPG() : texture.EncodeToPNG();
			System.IO.File.WriteAllBytes(path, bytes);
		}


		public static string ObjectToJSONString<T>(T obj)
		{
			if (obj == null) {
				return string.Empty;
			}
			return JsonMapper.ToJson (obj);
		}

		public static T JSONStringJObject<T> (string str)
		{
			// Empty or null input yields default(T) without calling the parser.
			if (string.IsNullOrEmpty (str)) {
				return default(T);
			}
			var o = JsonMapper.ToObject<T> (str);
			if (o == null) {
				DebugLog.LogError ("Cannot read data from: " + str);
			}
			return o;
		}
	}
}
