/*
 * Describes the protobuf header at the front of a save file: version, last save time, chapter,
 * play time and display name. It also holds the magic string and prefix styles that frame each
 * file. SkipConstructor lets protobuf create instances without running the constructor, so on load
 * the private setters are filled only from the stream.
 */
using System;
using ProtoBuf;

[ProtoContract(SkipConstructor = true)]
public class SaveFileHeader {

	public const string DM_SAVE_MAGIC = "DMSAVE";      // Identifier for typeless Save files

    public const PrefixStyle HEADER_PREFIX_STYLE = PrefixStyle.Base128;
    public const PrefixStyle WORLDDATA_PREFIX_STYLE = PrefixStyle.Fixed32;

    public SaveFileHeader(short saveVersion, TimeSpan timePlayed, DateTime lastSaveTime, string chapter, string saveName)
    {
        SaveVersion = saveVersion;
        TimePlayed = timePlayed;
        LastSaveTime = lastSaveTime;
        Chapter = chapter;
        SaveName = saveName;
    }

    /// <summary>
    /// Tag 2 is unused; a member missing from the stream keeps its default value.
    /// </summary>
    [ProtoMember(1, IsRequired = false)]
    public short SaveVersion { get; private set; }

    [ProtoMember(3, IsRequired = false)]
    public DateTime LastSaveTime { get; private set; }

    [ProtoMember(4, IsRequired = false)]
    public string Chapter { get; private set; }

    [ProtoMember(5, IsRequired = false)]
    public TimeSpan TimePlayed { get; private set; }

    [ProtoMember(6, IsRequired = false)]
    public string SaveName { get; private set; }

    public string GetFormattedPlaytime()
    {
        // Only hours and minutes are shown; whole days are counted into the hours.
        return string.Format(localization.GetPhrase("#SavePlayTime"), (int)TimePlayed.TotalHours, TimePlayed.Minutes);
    }

    public string GetFormattedSavetime()
    {
        // The serializer stores this in UTC; it is converted to local time only for display.
        var localTime = LastSaveTime.ToLocalTime();
        return string.Format("{0} - {1}", localTime.ToShortDateString(), localTime.ToShortTimeString());
    }
}
