// Stand-in for Unity's asset types (textures, sprites, materials, shaders, audio) and Resources.Load,
// which reads the view files and placeholder art under Assets/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size from a PNG or JPEG header; there is no renderer, so the pixels are not kept.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ReadSize(data, out w, out h))
            {
                // Unity shows an undecodable file as its 8x8 "missing" texture.
                width = height = 8;
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return w > 0 && h > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return false;
                int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6];
                    w = d[i + 7] << 8 | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        // A sprite made with `new` has no engine side and compares equal to null, as in Unity.
        public Sprite()
        {
            m_Alive = false;
        }

        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The pivot and pixelsPerUnit arguments are ignored and not kept on the sprite, while
        /// Unity's sprite keeps both and reports them as Sprite.pivot and Sprite.pixelsPerUnit.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            var s = new Sprite { rect = rect, texture = texture };
            s.m_Alive = true;
            s.name = texture.name;
            return s;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader here, made and cached on first use; Unity's Shader.Find gives
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name ?? "";
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public void SetInt(string property, int value) => m_Values[property] = value;
        public int GetInt(string property) => m_Values.TryGetValue(property, out var v) ? (int)v : 0;
    }

    public sealed class AudioClip : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>
        /// Only GameObject views, read from .prefab files by ViewLoader, and Sprites, read from
        /// .png files, load here; any other type, or a missing file, gives null, while Unity loads
        /// every asset type kept under Resources.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (s_Cache.TryGetValue(key, out var o) && o != null) return o;
            o = null;
            if (type == typeof(GameObject))
            {
                string file = Path.Combine(Root, path + ".prefab");
                if (File.Exists(file)) o = ViewLoader.Load(file, Path.GetFileName(path));
            }
            else if (type == typeof(Sprite))
            {
                string file = Path.Combine(Root, path + ".png");
                if (File.Exists(file))
                {
                    var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                    tex.LoadImage(File.ReadAllBytes(file));
                    o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            }
            if (o != null) s_Cache[key] = o;
            return o;
        }
    }
}
