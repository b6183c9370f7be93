/*
 * Three-way flag whose default value 0 is Unknown, then Modified and NotModified.
 */
using UnityEngine;

public enum Privacy_Modified
{
    Unknown,
    Modified,
    NotModified
}
