/*
 * The host's level part: builds the objects of a race level as its scene would, when the game
 * loads one.
 */
using UnityEngine;

public static partial class Program
{
    static void BuildLevel(string levelName, bool additive)
    {
    }
}
