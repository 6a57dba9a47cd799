/*
 * Launcher prefab references held in SettingsManager.resources, including a list of launcher
 * items.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ResourcesSettings
{
    public BlinkOrbLauncher blinkLauncher;
    public List<LauncherItem> launcherPrefab = new List<LauncherItem>();
    public AbilityLauncher defaultLauncher;
    public UltimativeAbilityLauncher ultimateLauncher;
}
