using UnityEngine;

/// <summary>
/// Singleton of the objects that the first scene brings and keeps: Instance finds it once,
/// hasInstance tells whether one exists, and CustomStart runs from Start.
/// </summary>
public class PersistentLocalSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType<T> ();
			}
			return _instance;
		}
	}

	public static bool hasInstance
	{
		get { return Instance != null; }
	}

	void Awake ()
	{
		if (_instance != null && _instance != this) {
			Destroy (gameObject);
			return;
		}
		_instance = this as T;
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		CustomStart ();
	}

	protected virtual void CustomStart ()
	{
	}
}
