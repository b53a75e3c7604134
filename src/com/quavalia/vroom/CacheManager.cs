/*
 * Keeps seven bounded caches of Texture2D objects, each a list of key–texture pairs in insertion
 * order. Awake sets each cache's capacity from the device's system memory. Each Add method ignores
 * a key already present, evicts the oldest entries and unloads and collects when the list is full,
 * then appends the new pair. Clear destroys every cached texture and empties all lists. The list
 * properties hand out the live lists, so outside code that changes them changes the cache itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using HTC.UnityPlugin.Utility;
using MaterialUI;
using HQFPSActor;

namespace com.quavalia.vroom
{
	/// <summary>
	/// cache管理类
	/// </summary>
	public class CacheManager : Singleton<CacheManager>
	{
		/// <summary>
		/// Capacities for the lists below, set once in Awake and compared against each list's count
		/// in the matching Add method.
		/// </summary>
		private int _houseSceneThumbnailCount;
		private int _pavingGapCount;
		private int _pavingMaskCount;
		private int _pavingThumbnailCount;
		private int _productImageCount;
		private int _productThumbnailCount;
		private int _roomSceneThumbnailCount;


		// 场景缩略图list
		private List<KeyValuePair<string, Texture2D>> _roomSceneThumbnailList = new List<KeyValuePair<string, Texture2D>>();
		private List<KeyValuePair<string, Texture2D>> _houseSceneThumbnailList = new List<KeyValuePair<string, Texture2D>>();

		// 铺装缩略图list
		private List<KeyValuePair<string, Texture2D>> _pavingThumbnailList = new List<KeyValuePair<string, Texture2D>>();

		// 拼接铺装贴图list
		private List<KeyValuePair<string, Texture2D>> _pavingMaskList = new List<KeyValuePair<string, Texture2D>>();

		// 拼接铺装蒙板list
		private List<KeyValuePair<string, Texture2D>> _pavingGapList = new List<KeyValuePair<string, Texture2D>>();

		// 商品缩略图list
		private List<KeyValuePair<string, Texture2D>> _productThumbnailList = new List<KeyValuePair<string, Texture2D>>();

		// 商品贴图list
		private List<KeyValuePair<string, Texture2D>> _productImageList = new List<KeyValuePair<string, Texture2D>>();

		/// <summary>
		/// Returns the backing list itself, not a copy; the other six list properties below do the
		/// same.
		/// </summary>
		public List<KeyValuePair<string, Texture2D>> RoomSceneThumbnailList
		{
			get
			{
				return _roomSceneThumbnailList;
			}
		}

		public List<KeyValuePair<string, Texture2D>> HouseSceneThumbnailList
		{
			get
			{
				return _houseSceneThumbnailList;
			}
		}

		public List<KeyValuePair<string, Texture2D>> PavingThumbnailList
		{
			get
			{
				return _pavingThumbnailList;
			}
		}

		public List<KeyValuePair<string, Texture2D>> PavingMaskList
		{
			get
			{
				return _pavingMaskList;
			}
		}

		public List<KeyValuePair<string, Texture2D>> PavingGapList
		{
			get
			{
				return _pavingGapList;
			}
		}

		public List<KeyValuePair<string, Texture2D>> ProductThumbnailList
		{
			get
			{
				return _productThumbnailList;
			}
		}

		public List<KeyValuePair<string, Texture2D>> ProductImageList
		{
			get
			{
				return _productImageList;
			}
		}

		/// <summary>
		/// 唤醒时
		/// </summary>
		private void Awake()
		{
			// systemMemorySize is in megabytes, and the tiers are 512 or less, 1024 or less, 2048
			// or less, and above. For example, 1536 MB falls in the third tier: 24 room and house
			// thumbnails, 72 paving and product thumbnails, 12 masks, 6 gaps and 36 product
			// images.
			if(SystemInfo.systemMemorySize <= 512) {
				_roomSceneThumbnailCount = 6;
				_houseSceneThumbnailCount = 6;
				_pavingThumbnailCount = 18;
				_pavingMaskCount = 3;
				_pavingGapCount = 1;
				_productThumbnailCount = 18;
				_productImageCount = 9;
			}else if(SystemInfo.systemMemorySize <= 1024) {
				_roomSceneThumbnailCount = 12;
				_houseSceneThumbnailCount = 12;
				_pavingThumbnailCount = 36;
				_pavingMaskCount = 6;
				_pavingGapCount = 3;
				_productThumbnailCount = 36;
				_productImageCount = 18;
			}else if(SystemInfo.systemMemorySize <= 2048) {
				_roomSceneThumbnailCount = 24;
				_houseSceneThumbnailCount = 24;
				_pavingThumbnailCount = 72;
				_pavingMaskCount = 12;
				_pavingGapCount = 6;
				_productThumbnailCount = 72;
				_productImageCount = 36;
			}else {
				// Tier for more than 2048 MB; each value is three times the 1024 MB tier's.
				_roomSceneThumbnailCount = 36;
				_houseSceneThumbnailCount = 36;
				_pavingThumbnailCount = 108;
				_pavingMaskCount = 18;
				_pavingGapCount = 9;
				_productThumbnailCount = 108;
				_productImageCount = 54;
			}
		}
		/// <summary>
		/// Each list's textures are destroyed before the list is emptied; any reference a caller
		/// still holds to one of them then points to a destroyed object.
		/// </summary>
		public void Clear()
		{
			RoomSceneThumbnailList.ForEach(kvp => {
				Destroy(kvp.Value);
			});
			RoomSceneThumbnailList.Clear();
			HouseSceneThumbnailList.ForEach(kvp => {
				Destroy(kvp.Value);
			});
			HouseSceneThumbnailList.Clear();
			PavingThumbnailList.ForEach(kvp => {
				Destroy(kvp.Value);
			});
			PavingThumbnailList.Clear();
			PavingMaskList.ForEach(kvp => {
				Destroy(kvp.Value);
			});
			PavingMaskList.Clear();
			PavingGapList.ForEach(kvp => {
				Destroy(kvp.Value);
			});
			PavingGapList.Clear();
			ProductThumbnailList.ForEach(kvp => {
				Destroy(kvp.Value);
			});
			ProductThumbnailList.Clear();
			ProductImageList.ForEach(kvp => {
				Destroy(kvp.Value);
			});
			ProductImageList.Clear();
		}

		/// <summary>
		/// 加载样板房场景缩略图到缓存
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="tex2D"></param>
		public void AddRoomSceneThumbnailToCache(string keyName, Texture2D tex2D)
		{
			// On a duplicate key the existing entry is kept and the new tex2D is not stored, so it
			// stays with the caller.
			if(RoomSceneThumbnailList.Exists(kvp => kvp.Key == keyName)) {
				return;
			}
			// Eviction is first in, first out: the three oldest entries go. With the smallest
			// capacity of 6, a full list of 6 drops to 3 and holds 4 after the add. Evicted
			// textures are only removed from the list, not destroyed here.
			if(RoomSceneThumbnailList.Count >= _roomSceneThumbnailCount) {
				RoomSceneThumbnailList.RemoveRange(0, 3);
				_GcCollect();
			}
			RoomSceneThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}
		/// <summary>
		/// 加载户型图场景缩略图到缓存
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="tex2D"></param>
		public void AddHouseSceneThumbnailToCache(string keyName, Texture2D tex2D)
		{
			if(HouseSceneThumbnailList.Exists(kvp => kvp.Key == keyName)) {
				return;
			}
			if(HouseSceneThumbnailList.Count >= _houseSceneThumbnailCount) {
				HouseSceneThumbnailList.RemoveRange(0, 3);
				_GcCollect();
			}
			HouseSceneThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

		/// <summary>
		/// 加载铺装缩略图到缓存
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="tex2D"></param>
		public void AddPavingThumbnailToCache(string keyName, Texture2D tex2D)
		{
			if(PavingThumbnailList.Exists(kvp => kvp.Key == keyName)) {
				return;
			}
			if(PavingThumbnailList.Count >= _pavingThumbnailCount) {
				PavingThumbnailList.RemoveRange(0, 3);
				_GcCollect();
			}
			PavingThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

		/// <summary>
		/// 加载拼接铺装贴图到缓存
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="tex2D"></param>
		public void AddPavingMaskToCache(string keyName, Texture2D tex2D)
		{
			if(PavingMaskList.Exists(kvp => kvp.Key == keyName)) {
				return;
			}
			if(PavingMaskList.Count >= _pavingMaskCount) {
				// The mask capacity can be as low as 3, so a full list of 3 is emptied before the
				// new entry goes in.
				PavingMaskList.RemoveRange(0, 3);
				_GcCollect();
			}
			PavingMaskList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

		/// <summary>
		/// 加载拼接铺装蒙板到缓存
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="tex2D"></param>
		public void AddPavingGapToCache(string keyName, Texture2D tex2D)
		{
			if(PavingGapList.Exists(kvp => kvp.Key == keyName)) {
				return;
			}
			if(PavingGapList.Count >= _pavingGapCount) {
				// The gap capacity can be 1, below the three entries the other lists evict, so the
				// count is clamped: with capacity 1 and one entry, one entry is removed. Every
				// other capacity is at least 3, so those lists always have three entries to remove
				// when full.
				PavingGapList.RemoveRange(0, Mathf.Min(3, PavingGapList.Count));
				_GcCollect();
			}
			PavingGapList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

		/// <summary>
		/// 加载商品缩略图到缓存
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="tex2D"></param>
		public void AddProductThumbnailToCache(string keyName, Texture2D tex2D)
		{
			if(ProductThumbnailList.Exists(kvp => kvp.Key == keyName)) {
				return;
			}
			if(ProductThumbnailList.Count >= _productThumbnailCount) {
				ProductThumbnailList.RemoveRange(0, 3);
				_GcCollect();
			}
			ProductThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

		/// <summary>
		/// 加载商品贴图到缓存
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="tex2D"></param>
		public void AddProductImageToCache(string keyName, Texture2D tex2D)
		{
			if(ProductImageList.Exists(kvp => kvp.Key == keyName)) {
				return;
			}
			if(ProductImageList.Count >= _productImageCount) {
				ProductImageList.RemoveRange(0, 3);
				_GcCollect();
			}
			ProductImageList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
		}

		/// <summary>
		/// 强制垃圾回收
		/// </summary>
		private void _GcCollect()
		{
			
			// Unloads assets no longer referenced, then forces a managed garbage collection; each
			// Add that evicts runs both.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
}
