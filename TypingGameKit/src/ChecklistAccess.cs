using UnityEngine;

/// <summary>
/// Reads the global testing switch from a Resources asset and caches it after the first successful
/// load.
/// </summary>
public static class ChecklistAccess
{
    private static GlobalTestingChecklist globalCheckListData;

    /// <summary>
    /// This flag is never read.
    /// </summary>
    private static bool globalChecklistDataFailure = false;
    private const string GlobalTestingCheclistObjectName = "GlobalTestingChecklist"; // Hardcoded for ease of use

    private static GlobalTestingChecklist GetCheckListData()
    {
        return Resources.Load<GlobalTestingChecklist>(GlobalTestingCheclistObjectName);
    }

    /// <summary>
    /// Determines whether testing mode is enabled globally
    /// </summary>
    /// <returns><c>true</c> if global testing enabled; otherwise, <c>false</c>.</returns>
    public static bool IsGlobalTestingEnabled()
    {
        // If already assigned, don't continue
        if (globalCheckListData != null)
            return globalCheckListData.EnableTestCases;

        // If not, attempt to load it
        globalCheckListData = GetCheckListData();

        // Check again
        if (globalCheckListData != null)
            return globalCheckListData.EnableTestCases;

        // If it is still null the file doesn't exist (we did try to load this already after all)
        Debug.Log($"A Scriptable object of type <color=yellow>GlobalTestingChecklist</color> needs to exist under the name <color=red>{GlobalTestingCheclistObjectName}</color> in the resources folder");
        // With no asset found, testing counts as off; the load is retried and the message logged
        // on every call.
        return false;
    }
}
