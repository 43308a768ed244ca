/*
 * Saves objects of one type as JSON text files in the app's persistent data folder, named by the
 * file name plus ".json", and reads them back. Retrieve and RetrieveDirecltyFormTextFile
 * deserialize with JsonFx into ObjectTray and return it. GetPath builds every path and creates the
 * folder if needed.
 */
using JsonFx.Json;
using System.IO;
using UnityEngine;

public class DataStore<T>
{
    string currentFilePath = Application.persistentDataPath + "/";
    private string extension = ".json";

    /// <summary>
    /// Last object read; Retrieve returns it unchanged when the file is missing, so a caller may
    /// get an earlier result or the type's default.
    /// </summary>
    public T ObjectTray
    {
        get;
        private set;
    }

    //Public Methods
    public void Store(T objectToStore, string fileName)
    {
        string destination = GetPath(fileName);

        // CreateText replaces any existing file.
        using (TextWriter writer = File.CreateText(destination))
        {
            writer.Write(JsonWriter.Serialize(objectToStore));
        }
    }

    /// <summary>
    /// Uses the full path as given, with no folder or extension added and no folder created.
    /// </summary>
    public void StoreAtPath(T _objectToStore, string _filenameAndPath)
    {
        using (TextWriter writer = File.CreateText(_filenameAndPath))
        {
            writer.Write(JsonWriter.Serialize(_objectToStore));
        }
    }

    public T Retrieve(string _fileName)
    {
        string filePath = GetPath(_fileName);
        FileInfo fileInfo = new FileInfo(filePath);
        Debug.Log("DATA PATH: " + Application.dataPath);

        // Only logged; the result plays no part in loading.
        FileInfo _oldFile = new FileInfo(Application.dataPath + "/../../Documents/");
        Debug.Log("OLD PATH: " + _oldFile.Exists + " " + _oldFile.FullName + " " + _oldFile.Directory);

        Debug.Log("LOADING FILE FROM: " + filePath);

        if (fileInfo.Exists)
        {
            using (TextReader reader = new StreamReader(filePath))
            {
                ObjectTray = JsonReader.Deserialize<T>(reader.ReadToEnd());
            }
        }
        else
        {
            Debug.LogWarning(filePath + " not found");
        }
        return ObjectTray;
    }

    public T RetrieveDirecltyFormTextFile(string _fileString)
    {
        ObjectTray = JsonReader.Deserialize<T>(_fileString);
        return ObjectTray;
    }

    public void Update(T objectToUpdate, string fileName)
    {
        string filePath = GetPath(fileName);
        FileInfo fileInfo = new FileInfo(filePath);

        if (fileInfo.Exists)
        {
            // Deleting first means Delete's missing-file error is never hit here.
            Delete(fileName);
        }

        Store(objectToUpdate, fileName);
    }

    public void Delete(string fileName)
    {
        string filePath = GetPath(fileName);
        FileInfo fileInfo = new FileInfo(filePath);

        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }
        else
        {
            Debug.LogError("You can not delete " + filePath + " because it does not exist.");
        }
    }

    //Internal Methods
    ///<summary>Appends the path where we should store the file.</summary>
    ///<returns>A string that represents the path where we should store a file.</returns>
    private string GetPath(string objectId)
    {
        string path = currentFilePath + objectId + extension;
        DirectoryInfo _dirInfo = new DirectoryInfo(currentFilePath);
        if (!_dirInfo.Exists)
        {
            _dirInfo.Create();
        }
        return path;
    }
}
