/*
 * Plain data holder for numbered parameters, a close option with its callback, a law-link flag,
 * and an item type, value and name, all defaulting to zero, false or empty.
 */
using UnityEngine;
using System;

public class MessageExDesc {
    public string param_7 = string.Empty;
    public int param_1 = 0;
    public int param_2 = 0;
    public int param_3 = 0;
    public int param_4 = 0;
    public int param_5 = 0;
    public int param_6 = 0;
    public bool useClose = false;
    public System.Action closeCallback;
    public bool useLawLink = false;

    public int itemType = 0;
    public int itemValue = 0;
    public string itemName = string.Empty;
};
