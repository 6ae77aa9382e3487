using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An area described as a grid of check points in its owner's local space (a data asset of the
/// paint and foam tools).
/// </summary>
public class ScribbleCheckData : ScriptableObject
{
    public List<Vector2> checkPoints = new List<Vector2>();
    /// <summary>
    /// The cell size in pixels (x 0.01 = units).
    /// </summary>
    public Vector2 gridSize;
}
