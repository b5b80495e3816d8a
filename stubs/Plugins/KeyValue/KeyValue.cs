// Stand-in for the Valve KeyValues class the game used (SteamKit-style KeyValue); parsing and writing are done by the ValveKeyValue package.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ValveKeyValue;

/// <summary>
/// A KeyValues node: a name and either a string value or children. Looking up a child that is not
/// there gives KeyValue.Invalid.
/// </summary>
public class KeyValue
{
	public static readonly KeyValue Invalid = new KeyValue();

	public string Name;
	public string Value;
	public List<KeyValue> Children = new List<KeyValue>();

	public KeyValue(string name = null, string value = null)
	{
		Name = name;
		Value = value;
	}

	/// <summary>The first child of that name (case-insensitive), or Invalid.</summary>
	public KeyValue this[string key]
	{
		get
		{
			foreach (KeyValue child in Children)
			{
				if (string.Equals(child.Name, key, System.StringComparison.OrdinalIgnoreCase))
					return child;
			}
			return Invalid;
		}
	}

	public bool AsBoolean(bool defaultValue)
	{
		int number;
		return int.TryParse(Value, out number) ? number != 0 : defaultValue;
	}

	// The current culture, as the game writes its floats with ToString().
	public float AsFloat(float defaultValue)
	{
		float number;
		return float.TryParse(Value, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ? number : defaultValue;
	}

	public ulong AsULong(ulong defaultValue = 0)
	{
		ulong number;
		return ulong.TryParse(Value, out number) ? number : defaultValue;
	}

	/// <summary>Replaces this node's name, value and children with the KeyValues text in the stream.</summary>
	public bool ReadAsText(Stream input)
	{
		KVObject root = KVSerializer.Create(KVSerializationFormat.KeyValues1Text).Deserialize(input);
		KeyValue read = FromKV(root);
		Name = read.Name;
		Value = read.Value;
		Children = read.Children;
		return true;
	}

	/// <summary>Writes this node as KeyValues text, or binary when asBinary.</summary>
	public void SaveToFile(string path, bool asBinary)
	{
		KVSerializationFormat format = asBinary ? KVSerializationFormat.KeyValues1Binary : KVSerializationFormat.KeyValues1Text;
		using (FileStream file = File.Create(path))
			KVSerializer.Create(format).Serialize(file, ToKV(this));
	}

	private static KeyValue FromKV(KVObject obj)
	{
		KeyValue node = new KeyValue(obj.Name);
		if (obj.Value.ValueType == KVValueType.Collection)
		{
			foreach (KVObject child in obj.Children)
				node.Children.Add(FromKV(child));
		}
		else
		{
			node.Value = (string)obj.Value;
		}
		return node;
	}

	// A node with children, or with no value, is written as a block.
	private static KVObject ToKV(KeyValue node)
	{
		if (node.Children.Count > 0 || node.Value == null)
		{
			List<KVObject> children = new List<KVObject>();
			foreach (KeyValue child in node.Children)
				children.Add(ToKV(child));
			return new KVObject(node.Name ?? string.Empty, children);
		}
		return new KVObject(node.Name ?? string.Empty, node.Value);
	}
}
