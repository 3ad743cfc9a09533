/*
 * Settings asset whose one flag gates every checklist. ChecklistAccess loads it from Resources by
 * this name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GlobalTestingChecklist", menuName = "ScriptableObjects/GlobalSettingsCheckList", order = 0)]
public class GlobalTestingChecklist : ScriptableObject
{
    [Tooltip("Runs the game under testing mode")]
    public bool EnableTestCases = false;
}
