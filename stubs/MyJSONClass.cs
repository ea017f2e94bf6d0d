// Stand-in for the cloud config SDK (MyJSONClass): reads config.json from the folder that CLOUD_FOLDER names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class MyJSONClass
{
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
        listener(CloudBalanceId != null);
    }

    // A listener is called once as it is added and not kept, so there is nothing to remove.
    public static void RemoveOnLoadListener(Action<bool> listener)
    {
    }
}
