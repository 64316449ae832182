using UnityEngine;

/// <summary>
/// This class wraps special calls to the console.
/// </summary>
public static class ConsoleProDebug
{
    public static void Clear()
    {
    }

    /// <summary>
    /// Adds a trailer that Console Pro reads to file the log under a named filter.
    /// </summary>
    public static void LogToFilter( string inLog, string inFilterName )
    {
        Debug.Log(inLog + "\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
    }

    /// <summary>
    /// Logs the value with a Console Pro command that watches it by name.
    /// </summary>
    public static void Watch( string inName, string inValue)
    {
        Debug.Log(inName + " : " + inValue + "\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"" +  inName + "\"}");
    }
}
