/*
 * Holds one permission, RECORD_AUDIO, with the explicit value 1, so 0 is unnamed.
 */
using UnityEngine;

public enum PermissionType
{
	RECORD_AUDIO = 1
}
