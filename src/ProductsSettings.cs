/*
 * Store catalogue held in SettingsManager.products: refill products plus int values for boosts and
 * avatars, each looked up by string key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ProductsSettings
{
    public Dictionary<string, RefillProduct> refills = new Dictionary<string, RefillProduct>();
    public Dictionary<string, int> boosts = new Dictionary<string, int>();
    public Dictionary<string, int> avatars = new Dictionary<string, int>();
}
