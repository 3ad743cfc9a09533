/*
 * Two-level accuracy choice; Default is 0, the unassigned value.
 */
using UnityEngine;

namespace ScratchCardAsset.Core
{
    public enum ProgressAccuracy
	{
		Default,
		High
	}
}
