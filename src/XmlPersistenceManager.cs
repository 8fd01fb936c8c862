using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Saves GetSaveGameData() as XML to a file under Application.persistentDataPath and reads it
/// back. The singleton Awake is the base class's.
/// </summary>
public class XmlPersistenceManager : PersistenceManager
{
    public string fileName = "savegame.xml";

    string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, fileName); }
    }

    public override bool SaveGameExists()
    {
        return File.Exists(FilePath);
    }

    public override void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (FileStream stream = File.Create(FilePath))
        {
            new XmlSerializer(typeof(SaveGameData)).Serialize(stream, GetSaveGameData());
        }
    }

    public override SaveGameData Load()
    {
        using (FileStream stream = File.OpenRead(FilePath))
        {
            return (SaveGameData)new XmlSerializer(typeof(SaveGameData)).Deserialize(stream);
        }
    }
}
