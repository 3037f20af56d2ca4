/*
 * Serializable pairing of an input name with one key, which defaults to A.
 */
using System;
using UnityEngine;

[Serializable]
public class RebindableKey
{
    public string inputName = String.Empty;
    public KeyCode input = KeyCode.A;

    public RebindableKey()
    {
    }

    public RebindableKey(string name, KeyCode key)
    {
        inputName = name;
        input = key;
    }
}
