/*
 * Loads saved world data from a file in the persistent data folder into a WorldState. A file that
 * begins with the save magic is read in the order BinarySerializer writes it: a Base128-prefixed
 * protobuf header, then Fixed32-prefixed world data. Any other file is rewound and read with
 * BinaryFormatter, whose binder limits which types it may create. Reading a header also resets the
 * play-time statics on scr_LevelManager.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

class BinaryDeserializer : IDeserializer
{

    public void ReadState(WorldState state, string name)
    {
        FileStream file = File.Open(Path.Combine(Application.persistentDataPath, name), FileMode.Open, FileAccess.Read);

        Boolean isValidMagicFile = false;
        byte[] saveMagic = new byte[SaveFileHeader.DM_SAVE_MAGIC.Length];         // Typeless save file contained a 'magic' 6-byte ASCII string
        // A file shorter than the magic skips the check and goes to the BinaryFormatter path.
        if (file.Length >= SaveFileHeader.DM_SAVE_MAGIC.Length)
        {
            file.Read(saveMagic, 0, SaveFileHeader.DM_SAVE_MAGIC.Length);
            if (saveMagic.SequenceEqual<byte>(Encoding.ASCII.GetBytes(SaveFileHeader.DM_SAVE_MAGIC)))
            {
                isValidMagicFile = true;
            }
        }

        if (isValidMagicFile)
        {
            SaveFileHeader fileHeader = Serializer.DeserializeWithLengthPrefix<SaveFileHeader>(file,
                ProtoBuf.PrefixStyle.Base128);

            // Restarting the clock here means the next save adds only the time since this load to
            // the stored total.
            scr_LevelManager.GameStartTime = DateTime.UtcNow;
            scr_LevelManager.SavedGameTimePlayed = fileHeader.TimePlayed;

            state.WorldData = Serializer.DeserializeWithLengthPrefix<WorldData>(file, ProtoBuf.PrefixStyle.Fixed32);
        }
        else
        {
		    // Rewind, because the magic check may already have consumed the first bytes.
		    file.Seek(0, SeekOrigin.Begin);

			BinaryFormatter bin = new BinaryFormatter();
			bin.Binder = new SaveDataBinder();
			state.WorldData = (WorldData)bin.Deserialize(file);
		}

        file.Close();
    }

    // Restricts legacy save files to the game's own types and plain data types.
    class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // A type that can't be resolved, or falls outside the allowed set, throws and aborts
            // the whole load.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != null && (type.Assembly == typeof(WorldData).Assembly || type.IsPrimitive || type.IsEnum
                || type == typeof(string) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(decimal)
                || type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic"))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

}
