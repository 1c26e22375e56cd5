// Stand-in for the Windows profile (INI file) functions GetPrivateProfileStringW,
// GetPrivateProfileIntW and WritePrivateProfileStringW, over the file's lines with System.IO.
// Files are read as UTF-8 (or as their BOM says) and written as UTF-8 without BOM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal partial class Module1
{
    /// <summary>
    /// Each call rereads the whole file under profileLock and finds the section and key by
    /// case-insensitive name. A write rebuilds all the lines and writes them back with the line
    /// ending the file already used.
    /// </summary>
    private static readonly object profileLock = new object();

    private static List<string> ReadProfile(string path, out string newLine)
    {
        List<string> lines = new List<string>();
        newLine = "\n";
        if (!File.Exists(path))
        {
            return lines;
        }
        byte[] bytes = File.ReadAllBytes(path);
        using (StreamReader reader = new StreamReader(new MemoryStream(bytes), new UTF8Encoding(false), true))
        {
            string text = reader.ReadToEnd();
            if (text.Contains("\r\n"))
            {
                newLine = "\r\n";
            }
            lines.AddRange(text.Split('\n'));
        }
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i] = lines[i].TrimEnd('\r');
        }
        if (lines[lines.Count - 1].Length == 0)
        {
            lines.RemoveAt(lines.Count - 1);
        }
        return lines;
    }

    // Finds the section's header line and the end of its lines; returns -1 when it is missing.
    private static int FindSection(List<string> lines, string section, out int end)
    {
        int start = -1;
        end = lines.Count;
        for (int i = 0; i < lines.Count; i++)
        {
            string line = lines[i].Trim();
            if (!line.StartsWith("["))
            {
                continue;
            }
            if (start >= 0)
            {
                end = i;
                break;
            }
            int close = line.IndexOf(']');
            if (close > 0 && line.Substring(1, close - 1).Trim().Equals(section, StringComparison.OrdinalIgnoreCase))
            {
                start = i;
            }
        }
        return start;
    }

    private static int FindKey(List<string> lines, int start, int end, string key)
    {
        for (int i = start + 1; i < end; i++)
        {
            int eq = lines[i].IndexOf('=');
            if (eq > 0 && !lines[i].TrimStart().StartsWith(";") && lines[i].Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }
        return -1;
    }

    private static unsafe string ReadProfileValue(char* section, char* key, char* fileName)
    {
        if (section == null || key == null || fileName == null)
        {
            return null;
        }
        lock (profileLock)
        {
            try
            {
                List<string> lines = ReadProfile(NativePath(fileName), out string newLine);
                int start = FindSection(lines, new string(section), out int end);
                int line = start < 0 ? -1 : FindKey(lines, start, end, new string(key));
                if (line < 0)
                {
                    return null;
                }
                string value = lines[line].Substring(lines[line].IndexOf('=') + 1).Trim();
                return value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"' ? value.Substring(1, value.Length - 2) : value;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public static unsafe partial uint GetPrivateProfileStringW(char* section, char* key, char* defaultValue, char* buffer, uint nSize, char* fileName)
    {
        // A null section or key returns the default here. Windows instead returns the list of
        // section names, or of the section's key names.
        string value = ReadProfileValue(section, key, fileName) ?? (defaultValue == null ? "" : new string(defaultValue));
        return CopyOut(value, buffer, nSize);
    }

    public static unsafe partial uint GetPrivateProfileIntW(char* section, char* key, int defaultValue, char* fileName)
    {
        string value = ReadProfileValue(section, key, fileName) ?? "";
        int digits = value.Length > 0 && (value[0] == '-' || value[0] == '+') ? 1 : 0;
        while (digits < value.Length && char.IsDigit(value[digits]))
        {
            digits++;
        }
        return int.TryParse(value.Substring(0, digits), out int number) ? (uint)number : (uint)defaultValue;
    }

    public static unsafe partial int WritePrivateProfileStringW(char* section, char* key, char* value, char* fileName)
    {
        string path = NativePath(fileName);
        // A null section fails here, though Windows treats all-null arguments as a request to
        // flush its cache and returns success.
        if (section == null || path == null)
        {
            winLastError = 87;
            return 0;
        }
        lock (profileLock)
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
                {
                    winLastError = 3;
                    return 0;
                }
                if ((key == null || value == null) && !File.Exists(path))
                {
                    return 1;
                }
                List<string> lines = ReadProfile(path, out string newLine);
                string name = new string(section);
                int start = FindSection(lines, name, out int end);
                if (key == null)
                {
                    if (start >= 0)
                    {
                        lines.RemoveRange(start, end - start);
                    }
                }
                else
                {
                    int line = start < 0 ? -1 : FindKey(lines, start, end, new string(key));
                    string entry = new string(key) + "=" + (value == null ? "" : new string(value));
                    if (value == null)
                    {
                        if (line >= 0)
                        {
                            lines.RemoveAt(line);
                        }
                    }
                    else if (line >= 0)
                    {
                        lines[line] = entry;
                    }
                    else if (start < 0)
                    {
                        lines.Add("[" + name + "]");
                        lines.Add(entry);
                    }
                    else
                    {
                        // After the section's last non-blank line, so blank separators stay.
                        int at = end;
                        while (at > start + 1 && lines[at - 1].Trim().Length == 0)
                        {
                            at--;
                        }
                        lines.Insert(at, entry);
                    }
                }
                StringBuilder text = new StringBuilder();
                foreach (string line in lines)
                {
                    text.Append(line).Append(newLine);
                }
                File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
                return 1;
            }
            catch (Exception e)
            {
                SetLastError(e);
                return 0;
            }
        }
    }
}
