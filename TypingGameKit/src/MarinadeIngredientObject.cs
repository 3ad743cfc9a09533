/*
 * Tags a held ingredient with its MarinadeRecipe type, set in the inspector and read-only from
 * code.
 */
using UnityEngine;

[System.Serializable]
public class MarinadeIngredientObject : MonoBehaviour
{
    [field: SerializeField]
    public MarinadeRecipe IngredientType { get; private set; }
}
