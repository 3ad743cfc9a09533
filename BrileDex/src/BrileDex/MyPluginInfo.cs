/*
 * Constants giving the identifier, display name and version used to register the plugin.
 */
namespace BrileDex
{
    public static class MyPluginInfo
    {
        public const string PLUGIN_GUID = "BrileDex";
        public const string PLUGIN_NAME = "Deftones";
        public const string PLUGIN_VERSION = "1.0.0";
    }
}
