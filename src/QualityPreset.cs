/*
 * Quality choices Custom, Low and High, with Custom as the default 0.
 */
using UnityEngine;

public enum QualityPreset
{
    Custom,
    Low,
    High
}
