/*
 * Empty base shared by most scene checklists; it adds no members.
 */
using UnityEngine;

public abstract class ChecklistBase : MonoBehaviour
{
}
