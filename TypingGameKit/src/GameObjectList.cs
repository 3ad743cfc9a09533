/*
 * Serializable wrapper that holds a list of scene objects as one inspector field.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameObjectList {
    public List<GameObject> objects;
}
