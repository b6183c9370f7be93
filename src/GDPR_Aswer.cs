/*
 * Three answers whose default value 0 is None, followed by Enable and Disable.
 */
using UnityEngine;

public enum GDPR_Aswer
{
    None,
    Enable,
    Disable
}
