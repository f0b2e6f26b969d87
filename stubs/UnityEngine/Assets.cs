// Stand-in for Unity's asset types: Texture, Texture2D, Sprite, AudioClip, RuntimeAnimatorController.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        // A real baseline JPEG of the placeholder: a mid-grey image of this size.
        public byte[] EncodeToJPG()
        {
            // Unity encodes the pixels; this uses only width and height, each at least 1.
            int w = Math.Max(1, width), h = Math.Max(1, height);
            int blocks = ((w + 7) / 8) * ((h + 7) / 8), bits = blocks * 2;
            var b = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 };
            for (int i = 0; i < 64; i++) b.Add(1);
            b.AddRange(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 1, 1, 0x11, 0 });
            foreach (byte tc in new byte[] { 0x00, 0x10 })
            {
                b.AddRange(new byte[] { 0xFF, 0xC4, 0, 20, tc, 1 });
                b.AddRange(new byte[15]);
                b.Add(0);
            }
            b.AddRange(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            var data = new byte[(bits + 7) / 8];
            if (bits % 8 != 0) data[^1] = (byte)((1 << (8 - bits % 8)) - 1);
            b.AddRange(data);
            b.AddRange(new byte[] { 0xFF, 0xD9 });
            return b.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Unity's class has no length; Animator reports this one as the state length.
        /// </summary>
        public float length;
    }
}
