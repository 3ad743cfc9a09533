/*
 * Tags a held world object with the recipe type that CasseroleDish checks on click.
 */
using UnityEngine;

public class CasseroleIngredientObject : MonoBehaviour
{
    [field: SerializeField]
    public CasseroleRecipie IngredientType { get; set; }
}
