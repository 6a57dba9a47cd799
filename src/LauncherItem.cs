/*
 * Pairs a skin id with the ability launcher prefab for it.
 */
using System;

[Serializable]
public class LauncherItem
{
    public int skinId;
    public AbilityLauncher launcher;
}
