using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game scripts: save ids, text wrapping, alpha and colour setters,
/// gamepad navigation between objects, time and video helpers, and extension methods on engine
/// types.
/// </summary>
public static class utils
{
    // Reference size the UI positions are laid out for.
    const float orthoWidth = 1280f;
    const float orthoHeight = 720f;

    /// <summary>
    /// Save key base of an object: the level name and the object's path in the hierarchy, e.g.
    /// "level_01-1_Doors/DoorA".
    /// </summary>
    public static string BaseId(this GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return Application.loadedLevelName + "_" + path;
    }

    public static string CombineIds(string baseId, string cls, string field)
    {
        return baseId + "_" + cls + "_" + field;
    }

    public static string Id(GameObject go, string cls, string field)
    {
        return CombineIds(BaseId(go), cls, field);
    }

    /// <summary>
    /// Wraps text at spaces so no line is longer than width characters, unless one word is.
    /// Line breaks already in the text are kept.
    /// </summary>
    public static paragraph makeParagraph(string text, int width)
    {
        List<string> lines = new List<string>();
        foreach (string given in text.Split('\n'))
        {
            string line = string.Empty;
            foreach (string word in given.Split(' '))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > width)
                {
                    lines.Add(line);
                    line = word;
                }
                else
                {
                    line = line.Length > 0 ? line + " " + word : word;
                }
            }
            lines.Add(line);
        }

        paragraph p = new paragraph();
        p.theParagraph = string.Join("\n", lines.ToArray());
        p.numberOfLines = lines.Count;
        return p;
    }

    public static void setSpriteAlpha(tk2dSprite sprite, float alpha)
    {
        Color c = sprite.color;
        c.a = alpha;
        sprite.color = c;
    }

    public static void setSpriteTextAlpha(tk2dTextMesh textMesh, float alpha)
    {
        Color c = textMesh.color;
        c.a = alpha;
        textMesh.color = c;
        textMesh.Commit();
    }

    public static void setTextMeshText(tk2dTextMesh textMesh, string text)
    {
        textMesh.text = text;
        textMesh.Commit();
    }

    public static void setMatAlpha(Material mat, float alpha)
    {
        Color c = mat.color;
        c.a = alpha;
        mat.color = c;
    }

    public static Color ReadMaterialColourProperty(Renderer renderer, string property)
    {
        return renderer.material.GetColor(property);
    }

    public static void SetMaterialColourProperty(Renderer renderer, string property, Color colour)
    {
        renderer.material.SetColor(property, colour);
    }

    public static void SetVertexColours(Mesh mesh, Color colour)
    {
        Color[] colours = new Color[mesh.vertexCount];
        for (int i = 0; i < colours.Length; i++)
        {
            colours[i] = colour;
        }
        mesh.colors = colours;
    }

    /// <summary>
    /// Scales a position laid out for a 1280x720 screen to the current screen size.
    /// </summary>
    public static Vector3 transformToOrtho(Vector3 position)
    {
        return new Vector3(position.x * Screen.width / orthoWidth, position.y * Screen.height / orthoHeight, position.z);
    }

    /// <summary>
    /// The phrase key of a level's display name, the same key the ship map uses.
    /// </summary>
    public static string ReturnLevelName(string levelName)
    {
        return string.Format("#{0}_shipmapname", levelName);
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Colours are equal when every channel differs by less than one step of 255.
    /// </summary>
    public static bool IsEqualToColor(this Color a, Color b)
    {
        return Mathf.Abs(a.r - b.r) < 1f / 255f && Mathf.Abs(a.g - b.g) < 1f / 255f
            && Mathf.Abs(a.b - b.b) < 1f / 255f && Mathf.Abs(a.a - b.a) < 1f / 255f;
    }

    public static float LengthSquared(this Vector2 v)
    {
        return v.x * v.x + v.y * v.y;
    }

    public static T Random<T>(this T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static void WriteLine(this FileStream stream, string format, params object[] args)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(string.Format(format, args) + "\r\n");
        stream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Gamepad navigation between objects by their transform positions (x right, y up).
    /// </summary>
    public static class Sorters
    {
        static Vector2 DirectionVector(UINavDirection dir)
        {
            switch (dir)
            {
                case UINavDirection.Up:
                    return new Vector2(0, 1);
                case UINavDirection.Down:
                    return new Vector2(0, -1);
                case UINavDirection.Left:
                    return new Vector2(-1, 0);
                default:
                    return new Vector2(1, 0);
            }
        }

        /// <summary>
        /// The object met first when moving in dir from the far edge: Down gives the topmost,
        /// Right the leftmost. Null for an empty list.
        /// </summary>
        public static T GetFirstObject<T>(UINavDirection dir, List<T> objects) where T : Component
        {
            Vector2 d = DirectionVector(dir);
            return objects.OrderBy(x => x.transform.position.x * d.x + x.transform.position.y * d.y).FirstOrDefault();
        }

        /// <summary>
        /// The nearest object lying in dir from current; null when there is none. With no current
        /// object the first object in dir is given.
        /// </summary>
        public static T GetNextObject<T>(UINavDirection dir, List<T> objects, T current) where T : Component
        {
            return GetNextObjectUI(dir, objects, current, false);
        }

        /// <summary>
        /// As GetNextObject; with inCone only objects within 45 degrees of dir count, so a step
        /// along a row or column of buttons does not jump sideways.
        /// </summary>
        public static T GetNextObjectUI<T>(UINavDirection dir, List<T> objects, T current, bool inCone) where T : Component
        {
            if (current == null)
            {
                return GetFirstObject(dir, objects);
            }

            Vector2 d = DirectionVector(dir);
            Vector3 from = current.transform.position;
            T best = null;
            float bestDistance = float.MaxValue;
            foreach (T x in objects)
            {
                if (x == current)
                {
                    continue;
                }
                Vector2 offset = new Vector2(x.transform.position.x - from.x, x.transform.position.y - from.y);
                float along = offset.x * d.x + offset.y * d.y;
                float across = Mathf.Abs(offset.x * d.y - offset.y * d.x);
                if (along <= 0 || (inCone && across > along))
                {
                    continue;
                }
                float distance = offset.LengthSquared();
                if (distance < bestDistance)
                {
                    best = x;
                    bestDistance = distance;
                }
            }
            return best;
        }
    }

    public static class Time
    {
        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static ulong DateTimeToUnixTimestamp(DateTime dateTime)
        {
            return (ulong)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        public static DateTime UnixTimestampToDateTime(ulong timestamp)
        {
            return UnixEpoch.AddSeconds(timestamp);
        }
    }

    public static class Video
    {
        public enum DMAspectRatio
        {
            Unknown,
            FS43,
            WS1610,
        }

        public static DMAspectRatio GetCurrentAspectRatio()
        {
            return RawAspectRatioToDMAspectRatio((float)Screen.width / Screen.height);
        }

        /// <summary>
        /// Width over height to the nearest named ratio within 0.01, e.g. 1.6 gives WS1610.
        /// </summary>
        public static DMAspectRatio RawAspectRatioToDMAspectRatio(float ratio)
        {
            if (Mathf.Abs(ratio - 4f / 3f) < 0.01f)
            {
                return DMAspectRatio.FS43;
            }
            if (Mathf.Abs(ratio - 16f / 10f) < 0.01f)
            {
                return DMAspectRatio.WS1610;
            }
            return DMAspectRatio.Unknown;
        }
    }
}
