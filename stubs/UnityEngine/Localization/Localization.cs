// Stand-in for Unity's Localization package: string tables looked up by table and key. The tables are
// content not in the repository: the host adds entries (Engine.AddLocalizedString); a key without an
// entry comes back as itself.
using System.Collections.Generic;

namespace UnityEngine.Localization.Settings
{
    public class LocalizationSettings
    {
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
    }

    public class LocalizedStringDatabase
    {
        internal static readonly Dictionary<(string, string), string> entries = new Dictionary<(string, string), string>();

        public string GetLocalizedString(string tableReference, string tableEntryReference)
            => entries.TryGetValue((tableReference, tableEntryReference), out string value) ? value : tableEntryReference;
    }
}
