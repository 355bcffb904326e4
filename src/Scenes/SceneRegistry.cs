using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Hands the scene and prefab builders to the engine at start, in place of the build settings and
/// the Resources folder's prefab files.
/// </summary>
public static class SceneRegistry
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        // The server address comes from the setting, so no run calls the address in the code;
        // without it requests go to a closed local port and fail as they would offline.
        string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:9/";
        if (!server.EndsWith("/")) server += "/";
        NetworkHandler.SERVER_IP = server;
        NetworkHandler.CDN_URL = server.TrimEnd('/');

        SceneManager.RegisterScene("Mobile_Game", GameSceneBuilder.Build);

        GameSceneBuilder.RegisterPrefabs();
    }
}
