using System;
using System.Collections.Generic;
using System.IO;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.EventSystems;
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
        static readonly Type[] s_Singletons = Array.FindAll(typeof(Singleton<>).Assembly.GetTypes(),
            t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>));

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
            // A new program: no receiver of an earlier test hears this test's messages, and the
            // program's singletons are made anew.
            const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            ((System.Collections.IDictionary)typeof(RalvoRo.LabEvent.MsgReceiverExtent).GetField("_listeners", statics).GetValue(null)).Clear();
            foreach (var type in s_Singletons)
            {
                typeof(Singleton<>).MakeGenericType(type).GetField("_instance", statics).SetValue(null, null);
            }
            // Nor the input device's cursors that an earlier start left.
            SRInputInteractiveLib.CursorUtility.Instance.InitData(null);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }

        protected static VLabUIComponent UI => VLabUIComponent.Instance;

        protected static GameObject Find(Component root, string path) => root.transform.Find(path).gameObject;

        protected static void Click(Component root, string path) => Pointer.Click(Find(root, path));

        /// <summary>A click of the mouse (the left button unless told) at a screen point, over two frames.</summary>
        protected static void ClickAt(Vector3 screenPos, KeyCode button = KeyCode.Mouse0)
        {
            Input.MoveMouse(screenPos);
            Input.Press(button);
            Engine.Frame();
            Input.Release(button);
            Engine.Frame();
        }

        /// <summary>Characters typed on the keyboard, then Enter if asked, a frame each.</summary>
        protected static void Type(string text, bool enter = false)
        {
            Input.Type(text);
            Engine.Frame();
            if (!enter) return;
            Input.Press(KeyCode.Return);
            Engine.Frame();
            Input.Release(KeyCode.Return);
            Engine.Frame();
        }

        /// <summary>A click on a lab object of the bench, where the scene camera shows it, and the frame after.</summary>
        protected static void ClickObject(string guid, KeyCode button = KeyCode.Mouse0)
        {
            ClickAt(Camera.main.WorldToScreenPoint(RalvoRo.LabObjectManager.Instance.GetLabObjGoByID(guid).transform.position), button);
            Engine.Frame();
        }

        /// <summary>The left button pressed on a lab object of the bench and the mouse moved to a screen point, a frame each; the button stays down.</summary>
        protected static void PressObjectAndMove(string guid, Vector3 screenPos)
        {
            Input.MoveMouse(Camera.main.WorldToScreenPoint(RalvoRo.LabObjectManager.Instance.GetLabObjGoByID(guid).transform.position));
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            Input.MoveMouse(screenPos);
            Engine.Frame();
        }

        /// <summary>The UI messages heard, with their contents.</summary>
        protected class Heard : IMsgReceiver, IMsgSender
        {
            public readonly List<(string, object)> Msgs = new List<(string, object)>();
        }

        protected static Heard Listen(params string[] names)
        {
            var heard = new Heard();
            foreach (var name in names)
            {
                MsgReceiverExtent.RegisterMsgUI(heard, name, (n, c) => heard.Msgs.Add((n, c)));
            }
            return heard;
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
