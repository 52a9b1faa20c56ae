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
            // A new program: no receiver of an earlier test hears this test's messages.
            var listeners = typeof(RalvoRo.LabEvent.MsgReceiverExtent).GetField("_listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            ((System.Collections.IDictionary)listeners.GetValue(null)).Clear();
            // Nor of its settings; and it has set no cursor.
            typeof(Singleton<RalvoRo.LabModelInstance>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            SRInputInteractiveLib.CursorUtility.Instance.InitData(SRInputInteractiveLib.CursorUtility.Instance.ConfigPath);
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

        /// <summary>Writes a lab file: a zip of its main data file and the other files given (describe files, images).</summary>
        protected static string WriteLab(string mainData, params (string name, byte[] bytes)[] files)
        {
            string path = Path.Combine(TempDir(), "测试实验" + RalvoRo.LabConstants.LabFileSuffix);
            using (var zip = System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Create))
            {
                var all = new System.Collections.Generic.List<(string, byte[])>(files);
                all.Add((RalvoRo.LabConstants.LabDataName + RalvoRo.LabConstants.LabConfigSuffix, System.Text.Encoding.UTF8.GetBytes(mainData)));
                foreach (var (name, bytes) in all)
                {
                    using (Stream s = zip.CreateEntry(name).Open())
                    {
                        s.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            return path;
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
