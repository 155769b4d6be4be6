using UnityEngine;

/// <summary>
/// Base of the UI button scripts; it adds no behaviour of its own.
/// </summary>
public class BaseUIButtonScript : MonoBehaviour
{
}
