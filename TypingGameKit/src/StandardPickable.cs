using UnityEngine;

/// <summary>
/// A plain Holdable with the base hold, throw and use behaviour; the dishes carry one to be picked up.
/// </summary>
public class StandardPickable : Holdable
{
}
