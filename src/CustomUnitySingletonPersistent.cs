using UnityEngine;

/// <summary>
/// Singleton kept across scene loads. A second copy that a newly loaded scene brings removes
/// itself; the kept one runs CustomAwake once.
/// </summary>
public class CustomUnitySingletonPersistent<T> : MonoBehaviour where T : MonoBehaviour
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

	void Awake ()
	{
		if (_instance != null && _instance != this) {
			Destroy (gameObject);
			return;
		}
		_instance = this as T;
		DontDestroyOnLoad (gameObject);
		CustomAwake ();
	}

	protected virtual void CustomAwake ()
	{
	}
}
