using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads the shipped tables (JSON in Resources) and reads and writes the record files (XML)
/// </summary>
public static class TableRecord
{
    // Whether the last LoadRecord or SaveRecord failed
    public static bool lastException;

    public static T LoadTable<T>(string name)
    {
        return JsonUtility.FromJson<T>(Resources.Load<TextAsset>(name).text);
    }

    // createNew: a missing file gives an empty record. catchException: a failure sets lastException
    // and gives an empty record. compressed: the file is gzipped, as this version writes it; older
    // versions wrote plain XML.
    public static T LoadRecord<T>(string path, bool createNew, bool catchException, bool compressed) where T : new()
    {
        lastException = false;
        if (createNew && !File.Exists(path))
            return new T();
        try
        {
            using (Stream stream = Open(File.OpenRead(path), compressed, CompressionMode.Decompress))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
        catch (Exception e) when (catchException)
        {
            Failed(path, e);
            return new T();
        }
    }

    public static void SaveRecord<T>(string path, T record, bool createDirectory, bool catchException, bool compressed)
    {
        lastException = false;
        try
        {
            if (createDirectory)
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream stream = Open(File.Create(path), compressed, CompressionMode.Compress))
                new XmlSerializer(typeof(T)).Serialize(stream, record);
        }
        catch (Exception e) when (catchException)
        {
            Failed(path, e);
        }
    }

    static Stream Open(Stream file, bool compressed, CompressionMode mode)
    {
        return compressed ? new GZipStream(file, mode) : file;
    }

    static void Failed(string path, Exception e)
    {
        Debug.Log(path + ": " + e.Message);
        lastException = true;
    }
}
