/*
 * Lazy singleton: the first read of Instance creates the object and opens a text file in
 * Application.persistentDataPath named from the local time, and the finalizer disposes the shared
 * writer. Write has an empty body, so calls to it produce no output and do not create the instance
 * or the file.
 */
using System;
using System.IO;
using UnityEngine;

public sealed class Log
{
    static Log instance = null;
    static StreamWriter writer;

    Log(){}

    public static Log Instance
    {
        get
        {
            CreateInstance();
            return instance;
        }
    }

    public static void Write(string msg)
    {
    }

    ~Log()
    {
        if (writer != null)
        {
            writer.Dispose();
        }
    }

    private static void CreateLogFile()
    {
        string fileName = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
        string filePath = Path.Combine(Application.persistentDataPath, fileName + ".log");

        writer = File.CreateText(filePath);
    }

    private static void CreateInstance()
    {
        if (instance == null)
        {
            instance = new Log();
            Log.CreateLogFile();
        }
    }
}
