using System.Collections.Generic;
using UnityEngine;
using System;
using ProtoBuf;

/// <summary>
/// World data object that contains the datadictionary for every world/scene.
/// </summary>
[Serializable]
[ProtoContract(SkipConstructor = true)]
public class WorldData
{
    /// <summary>
    /// protobuf-net skips the constructor here, so the initializer only runs for instances made
    /// with new. Tag 1 must stay fixed for existing saves to load.
    /// </summary>
    [ProtoMember(1)]
    public Dictionary<string, string> Data = new Dictionary<string, string>();
}
