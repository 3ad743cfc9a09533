// Stand-in for Unity's Localization package: string tables looked up by table and key.
namespace UnityEngine.Localization.Settings
{
    public class LocalizationSettings { }
}
