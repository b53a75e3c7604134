using UnityEngine;

/// <summary>
/// One component of type T per application. Instance takes the one placed in the scene or, when there is none,
/// creates a persistent object for it; after that object is destroyed the next call finds or creates a new one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			// Unity's null check: a destroyed instance compares equal to null.
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}
}
