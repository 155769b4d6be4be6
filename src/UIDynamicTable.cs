using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A table of UI elements, in order.
/// </summary>
public class UIDynamicTable : MonoBehaviour
{
    public List<GameObject> elementsList = new List<GameObject>();
}
