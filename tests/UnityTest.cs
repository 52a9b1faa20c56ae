using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VLab.Tests
{
    /// <summary>
    /// Base of the tests: each starts on an empty scene of the Unity stand-in and drives it as Unity would.
    /// </summary>
    public abstract class UnityTest : IDisposable
    {
        static int s_Views;

        // Placeholder art that the test views name: Tests/normal, hover, checked, disabled.
        static UnityTest()
        {
            string dir = Path.Combine(Application.dataPath, "Resources", "Tests");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "normal.png"), Png(20, 20));
            File.WriteAllBytes(Path.Combine(dir, "hover.png"), Png(30, 10));
            File.WriteAllBytes(Path.Combine(dir, "checked.png"), Png(40, 40));
            File.WriteAllBytes(Path.Combine(dir, "disabled.png"), Png(10, 10));
        }

        protected UnityTest()
        {
            Engine.Reset();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }

        /// <summary>Writes a view (a prefab in the view format), loads it and instantiates it into the scene.</summary>
        protected static GameObject View(string text)
        {
            string name = "TestView" + (++s_Views) + "_" + Guid.NewGuid().ToString("N");
            string dir = Path.Combine(Application.dataPath, "Resources", "Tests");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name + ".prefab"), text);
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tests/" + name));
            go.name = name;
            return go;
        }

        protected static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "VLabTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A PNG file header of the given size: enough for the stand-in to read its size.</summary>
        protected static byte[] Png(int width, int height)
        {
            var b = new byte[33];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(b, 0);
            b[16] = (byte)(width >> 24); b[17] = (byte)(width >> 16); b[18] = (byte)(width >> 8); b[19] = (byte)width;
            b[20] = (byte)(height >> 24); b[21] = (byte)(height >> 16); b[22] = (byte)(height >> 8); b[23] = (byte)height;
            return b;
        }
    }
}
