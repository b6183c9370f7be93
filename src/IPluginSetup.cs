/*
 * Declares one Setup call that receives the PluginManager.
 */
using UnityEngine;

public interface IPluginSetup {
    void Setup(PluginManager pluginManager);
}
