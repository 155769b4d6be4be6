/// <summary>
/// A kept singleton that others ask for by hasInstance before using it; CustomStart runs from
/// Start.
/// </summary>
public class PersistentLocalSingleton<T> : CustomUnitySingletonPersistent<T> where T : UnityEngine.MonoBehaviour
{
	public static bool hasInstance
	{
		get { return Instance != null; }
	}

	void Start ()
	{
		CustomStart ();
	}

	protected virtual void CustomStart ()
	{
	}
}
