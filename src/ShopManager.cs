/*
 * Holds one callback, taking an int and two strings, for bought items.
 */
using System;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public Action<int, string, string> OnItemBought;
}
