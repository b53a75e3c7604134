/*
 * Shows NGUI message boxes, toasts and a loading overlay one at a time, each loaded from a prefab
 * named after its PopupsType under AppConfig.PopupsResourcesDirectory. _lastShowObject is the
 * single open popup: Show and ShowLoading refuse while it is set, and only Close clears it. Toasts
 * are plain Show calls closed by a timer coroutine. Alerts and confirms wire their buttons to call
 * Close before the caller's callback.
 */
using System.Collections;
using UnityEngine;

namespace com.quavalia.vroom
{
	/// <summary>
	/// Window manager to show/hide specified window
	/// </summary>
	public sealed class PopupsManager
	{
		private static GameObject _lastShowObject;
		private static MessageBox _lastMessageBox;
		private static Transform _popupRoot;
		/// <summary>
		/// Popup layer root from ViewManager, cached on first success; a null lookup is retried on
		/// the next access.
		/// </summary>
		private static Transform PopupRoot
		{
			get
			{
				if (_popupRoot != null)
				{
					return _popupRoot;
				}

				Transform popups = Singleton<ViewFrame.ViewManager>.Instance.GetTargetRoot(ViewFrame.ViewType.Popup);
				if (popups != null)
				{
					_popupRoot = popups;
				}
				
				return _popupRoot;
			}
		}
		
		#region External Methods

		public static void ShowToastShortTime(string text)
		{
			ShowToast(text, 2);
		}
		
		public static void ShowToastLongTime(string text)
		{
			ShowToast(text, 3.5f);
		}
		
		/// <summary>
		/// A toast is dropped, not queued, when another popup is open, and its timer only starts
		/// when Show succeeds.
		/// </summary>
		public static void ShowToast(string text, float duration)
		{
			if (Show(PopupsType.ToastWithoutImage, string.Empty, text, 0, "Yes", "No"))
			{
				CoroutineManager.Excute(_DelayClose(_lastShowObject, duration));
			}
		}

		/// <summary>
		/// Closes the toast when the timer ends, if it is still the current popup. If the toast is
		/// closed early and another popup is opened, that popup stays.
		/// </summary>
		private static IEnumerator _DelayClose(GameObject toast, float duration)
		{
			yield return new WaitForSeconds(duration);
			
			if (_lastShowObject == toast)
			{
				Close();
			}
		}

		public static void ShowAlert(string text, string buttonText = "知道了", System.Action callback = null)
		{
			Show(PopupsType.AlertWithoutTitle, string.Empty, text, 0, buttonText, "No", callback);
		}
		
		public static void ShowAlert(string title, string text, string buttonText = "知道了", System.Action callback = null)
		{
			Show(PopupsType.Alert, title, text, 0, buttonText, "No", callback);
		}
		
		public static void ShowAlert(string title, string text, NGUIText.Alignment alignment, string buttonText = "知道了", System.Action callback = null)
		{
			Show(PopupsType.Alert, title, text, 0, buttonText, "No", callback, null, null, alignment);
		}
		
		public static void ShowConfirm(string text, string yesButtonText = "确认", string noButtonText = "取消", System.Action yesButtonCallback = null, System.Action noButtonCallback = null)
		{
			Show(PopupsType.ConfirmWithoutTitle, string.Empty, text, 0, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback);
		}
		
		public static void ShowConfirm(string title, string text, string yesButtonText = "确认", string noButtonText = "取消", System.Action yesButtonCallback = null, System.Action noButtonCallback = null)
		{
			Show(PopupsType.Confirm, title, text, 0, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback);
		}
		
		public static void ShowConfirm(string title, string text, NGUIText.Alignment alignment, string yesButtonText = "确认", string noButtonText = "取消", System.Action yesButtonCallback = null, System.Action noButtonCallback = null)
		{
			Show(PopupsType.Confirm, title, text, 0, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback, null, alignment);
		}
		
		/// <summary>
		/// Loading overlay with no MessageBox and no timer. It stays, and blocks other popups,
		/// until Close is called. Returns false when a popup is already open.
		/// </summary>
		public static bool ShowLoading()
		{
			if (_lastShowObject != null)
			{
				return false;
			}
			PopupsType type = PopupsType.Loading;
			GameObject go = (GameObject) GameObject.Instantiate(Resources.Load<GameObject>(AppConfig.PopupsResourcesDirectory + type.ToString()));
			go.name = type.ToString();
			Transform t = go.transform;
			t.SetParent(PopupRoot);
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			t.localRotation = Quaternion.identity;
			_lastShowObject = go;
			return true;
		}

		/// <summary>
		/// Shows one popup unless another popup is still open.
		/// </summary>
		public static bool Show(PopupsType type, string title, string text, float value = 0, string yesButtonText = "Yes", string noButtonText = "No", System.Action yesButtonCallback = null, System.Action noButtonCallback = null, Transform parent = null, NGUIText.Alignment alignment = NGUIText.Alignment.Automatic)
		{
			if (_lastShowObject != null)
			{
				return false;
			}
			
			GameObject go = (GameObject) GameObject.Instantiate(Resources.Load<GameObject>(AppConfig.PopupsResourcesDirectory + type.ToString()));
			go.name = type.ToString();
			Transform t = go.transform;
			// A parent passed in replaces the shared popup root.
			if (parent == null)
			{
				t.SetParent(PopupRoot);
			}
			else
			{
				t.SetParent(parent);
			}
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			t.localRotation = Quaternion.identity;
			_lastShowObject = go;
			
			_lastMessageBox = _lastShowObject.GetComponent<MessageBox>();
			_lastMessageBox.Title = title;
			_lastMessageBox.Content = text;
			_lastMessageBox.SliderValue = value;
			_lastMessageBox.Button_Yes = yesButtonText;
			_lastMessageBox.Button_No = noButtonText;
			_lastMessageBox.ContentAlignment = alignment;
			
			// Close runs before the callback, so the callback can open another popup without being
			// refused.
			_lastMessageBox.SureEvent = () =>
			{
				Close();
				if (yesButtonCallback != null)
				{
					yesButtonCallback();
				}
				
			};
			_lastMessageBox.CancelEvent = () =>
			{
				Close();
				if (noButtonCallback != null)
				{
					noButtonCallback();
				}
			};
			
			return true;
		}
		
		/// <summary>
		/// Close last show object.
		/// </summary>
		public static void Close()
		{
			// The fields are cleared before destroying, so a new popup can be shown at once.
			GameObject go = _lastShowObject;
			_lastShowObject = null;
			_lastMessageBox = null;
			GameObject.Destroy(go);
		}
		
		#endregion
	}
}
