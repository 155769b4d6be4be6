using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the object of type T in the loaded scene, found even while it is
/// inactive, and is gone with its scene.
/// </summary>
public class CustomUnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null) {
				T[] found = Resources.FindObjectsOfTypeAll<T> ();
				_instance = found.Length > 0 ? found [0] : null;
			}
			return _instance;
		}
	}
}
