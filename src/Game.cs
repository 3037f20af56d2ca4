/*
 * Holds the game's name as one global, writable static string.
 */
using UnityEngine;

public static class Game
{
    public static string Name = "2d_test";
}
