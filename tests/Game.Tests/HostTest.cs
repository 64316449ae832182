/*
 * Gives each test a freshly started host and a set of helpers that drive it. The constructor
 * points the process-wide standard error stream at log, so tests can search what was logged, and
 * then starts the host with the given version, "1.0" by default. Dispose puts the stream back and
 * disposes the server. The helpers log a player in, save progress or read callback results, and
 * each calls Host.Run before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the host (server stand-in, global objects, "main" scene) from the engine's clear state.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter error = Console.Error;

    protected HostTest() : this("1.0") { }

    protected HostTest(string version)
    {
        Console.SetError(log);
        Host.Start(version);
    }

    public void Dispose()
    {
        Console.SetError(error);
        Host.server.Dispose();
    }

    protected static PopupScript Popup { get { return Scenes.popup.GetComponent<PopupScript>(); } }

    protected static void Login(string fbid, string name, params string[] friends)
    {
        FB.account = new FacebookAccount { accessToken = "token" + fbid, userId = fbid, name = name, gender = "female" };
        FB.account.friendIds.AddRange(friends);
        FacebookManager.THIS.CallFBLogin();
        Host.Run();
    }

    /// <summary>Calls an asynchronous manager method and waits for the value that its callback hands back.</summary>
    protected static T Get<T>(Action<Action<T>> call)
    {
        T value = default(T);
        // If the callback is never called, the result stays default(T), which is 0 for an int and
        // null for a list or dictionary.
        call(v => value = v);
        Host.Run();
        return value;
    }

    protected static void Progress(int level, int score, int stars)
    {
        NetworkManager.dataManager.SetPlayerScore(level, score);
        NetworkManager.dataManager.SetStars(stars, level);
        Host.Run();
    }

    protected static Person[] Rows(Transform root)
    {
        // The rows come back in rank order, not in child order.
        return Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i).GetComponent<Person>()).OrderBy(p => p.info.rank).ToArray();
    }

    protected static string Write(string text)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }
}
