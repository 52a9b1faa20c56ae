// Stand-ins for the rendering side: the hardware check, the snapshot, the highlighting and screen-space
// reflection effects. No pixels are drawn; the snapshot is a blank image of the screen's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>The machine check before a lab loads: enough cores (two) and memory (2 GB).</summary>
    public class FrameMonitor : SingletonMono<FrameMonitor>
    {
        public static int RequiredCores = 2;
        public static long RequiredMemory = 2L << 30;

        public bool CheckHardware() => Environment.ProcessorCount >= RequiredCores && GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >= RequiredMemory;
    }

    public class SnapshotManager : MonoSingleton<SnapshotManager>
    {
        public List<GameObject> excludeUI = new List<GameObject>();

        /// <summary>Writes the screen as a PNG file (blank: nothing is rendered here).</summary>
        public void SnapshotAndSave(string path)
        {
            int w = Screen.width, h = Screen.height;
            var raw = new MemoryStream();
            for (int y = 0; y < h; y++)
            {
                raw.WriteByte(0);
                raw.Write(new byte[w * 3], 0, w * 3);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, w);
            BigEndian(ihdr, 4, h);
            ihdr[8] = 8;
            ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(path, png.ToArray());
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len, 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            BigEndian(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }
}

namespace HighlightingSystem
{
    /// <summary>The outline effect of the scene camera.</summary>
    public class HighlightingRenderer : MonoBehaviour
    {
    }
}

/// <summary>The screen-space reflection effect of the scene camera.</summary>
public class SSREffect : MonoBehaviour
{
}

/// <summary>The settings of the screen-space reflections.</summary>
public class SSRSettings : MonoBehaviour
{
    public int downscale;
    public int iterations;
    public float blurSpread;
    public float cutOffStart;
    public float cutOffEnd;
    public float fresnelFactorStart;
    public float faceViewerFactor;
    public float linearCoefficient;
    public float zBias;
    public int maxRaymarchIterations;
}
