/*
 * Tagged log lines: Log("Game", () => "scene load " + name) writes "[Game] scene load ..." through
 * Debug.Log. The message is given as a function and is built only when the line is written.
 */
using System;
using UnityEngine;

public static class Loger
{
    public static void Log(string tag, Func<string> message)
    {
        Debug.Log("[" + tag + "] " + message());
    }
}
