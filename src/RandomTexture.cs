/*
 * Picks one material at random each time the component is enabled and sets it as the shared
 * material of every listed renderer, and a context-menu command sorts the materials by name.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System;

public class RandomTexture : MonoBehaviour
{
    public Material[] materials;
    public Renderer[] meshes;

    internal int maxIndex
    {
        get { return materials.Length; }
    }

    /// <summary>
    /// Starting at -1 means the first assignment always counts as a change and applies a material.
    /// </summary>
    private int _index = -1;
    internal int index
    {
        get
        {
            return _index;
        }
        set
        {
            if (_index != value)
            {
                _index = value;
                foreach (var mesh in meshes)
                    mesh.sharedMaterial = materials[_index];
            }
        }
    }

    [ContextMenu("Sort Textures")]
    public void SortTextures()
    {
        Array.Sort(materials, (x,y)=> String.Compare(x.name,y.name,StringComparison.CurrentCulture));
    }

    private void OnEnable()
    {
        // The integer overload of Random.Range excludes its upper bound, so three materials give
        // index 0, 1 or 2.
        index = Random.Range(0, maxIndex);
    }
}
