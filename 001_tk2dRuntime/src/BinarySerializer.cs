/*
 * Writes world data to a file in the persistent data folder, replacing any existing file. It
 * writes the save magic, then a version-2 protobuf header with a Base128 prefix, then the world
 * data with a Fixed32 prefix. That is the order BinaryDeserializer reads back. The header's play
 * time is the stored total plus the time elapsed since GameStartTime.
 */
using System;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

class BinarySerializer : ISerializer
{

	public void WriteState(WorldData state, string saveName, string displayName)
	{
		FileStream file = File.Open(Path.Combine(Application.persistentDataPath, saveName), FileMode.Create, FileAccess.Write);

	    var headers = new SaveFileHeader(2, scr_LevelManager.SavedGameTimePlayed + (DateTime.UtcNow - scr_LevelManager.GameStartTime), DateTime.Now.ToUniversalTime(), story_storage.GetCurrentChapterName(), displayName);

        // Save files start with a 'magic' 6-byte ASCII string
        file.Write(Encoding.ASCII.GetBytes(SaveFileHeader.DM_SAVE_MAGIC), 0, SaveFileHeader.DM_SAVE_MAGIC.Length);

	    Serializer.SerializeWithLengthPrefix(file, headers, ProtoBuf.PrefixStyle.Base128);
        Serializer.SerializeWithLengthPrefix(file, state, ProtoBuf.PrefixStyle.Fixed32);
        
        file.Close();
	}

}
