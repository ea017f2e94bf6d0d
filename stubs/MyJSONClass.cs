// Stand-in for the cloud config SDK (MyJSONClass): reads config.json from the folder that CLOUD_FOLDER names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class MyJSONClass
{
    static readonly List<Action<bool>> listeners = new List<Action<bool>>();

    /// <summary>
    /// Read from the file on each call; null without the setting, the file or the entry.
    /// </summary>
    public static string CloudBalanceId
    {
        get
        {
            string folder = Environment.GetEnvironmentVariable("CLOUD_FOLDER");
            string path = folder == null ? null : Path.Combine(folder, "config.json");
            if (path == null || !File.Exists(path))
                return null;
            Dictionary<string, string> config = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            string id;
            return config.TryGetValue("CloudBalanceId", out id) ? id : null;
        }
    }

    public static void AddOnLoadListener(Action<bool> listener)
    {
        listeners.Add(listener);
        listener(CloudBalanceId != null);
    }

    public static void RemoveOnLoadListener(Action<bool> listener)
    {
        listeners.Remove(listener);
    }
}
