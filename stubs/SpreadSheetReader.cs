// Stand-in for the spreadsheet SDK (SpreadSheetReader): reads <sheetId>/<sheetName>.csv from the folder that CLOUD_FOLDER names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

public static class SpreadSheetReader
{
    /// <summary>
    /// Comma separated, the header row names T's public fields; null when the setting or the file is missing.
    /// </summary>
    public static T[] ReadSheet<T>(string sheetId, string sheetName) where T : new()
    {
        string folder = Environment.GetEnvironmentVariable("CLOUD_FOLDER");
        string path = folder == null ? null : Path.Combine(folder, sheetId, sheetName + ".csv");
        if (path == null || !File.Exists(path))
            return null;

        string[] lines = File.ReadAllLines(path);
        string[] header = lines[0].Split(',');
        List<T> rows = new List<T>();
        for (int l = 1; l < lines.Length; l++)
        {
            if (lines[l].Trim() == "")
                continue;
            string[] cells = lines[l].Split(',');
            object row = new T();
            for (int i = 0; i < header.Length && i < cells.Length; i++)
            {
                FieldInfo field = typeof(T).GetField(header[i].Trim());
                if (field != null)
                    field.SetValue(row, Convert.ChangeType(cells[i].Trim(), field.FieldType, CultureInfo.InvariantCulture));
            }
            rows.Add((T)row);
        }
        return rows.ToArray();
    }
}
