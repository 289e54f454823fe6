/*
 * Stores written text in a static in-memory dictionary keyed by path, which Exists checks.
 * ReadAllText instead loads the path as a TextAsset from Resources, so it does not see text
 * written through WriteAllText.
 */
using System.Collections.Generic;

using UnityEngine;

public class AVFile
{
    static Dictionary<string, string> m_FakeFileIO = new Dictionary<string, string>();

    public static void WriteAllText(string path, string contents)
    {
        if (m_FakeFileIO.ContainsKey(path))
        {
            m_FakeFileIO[path] = contents;
        }
        else
        {
            m_FakeFileIO.Add(path, contents);
        }
    }

    public static string ReadAllText(string path)
    {
        TextAsset textFile = Resources.Load(path) as TextAsset;
        Debug.Log(textFile.text);
        return textFile.text;
    }

    public static bool Exists(string path)
    {
        return m_FakeFileIO.ContainsKey(path);
    }
}
