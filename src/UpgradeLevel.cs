using UnityEngine;

/// <summary>
/// A car's upgrade levels, one entry a level.
/// </summary>
public class UpgradeLevel : MonoBehaviour
{
    public GameObject[] upgradeLevels;
}
