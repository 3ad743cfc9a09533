using UnityEngine;

public class StandardPickable : Holdable
{
}
