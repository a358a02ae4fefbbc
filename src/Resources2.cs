/*
 * Maps integer ids to strings stored in an embedded resource, decoding each one on first request
 * and caching the result. ResolveString holds the cache lock throughout. On a miss it opens the
 * resource if needed, reads its key header and derives a seed from AssemblyFingerprint. Each id
 * becomes a stream offset, where an optional key, a flags-and-length header and the payload are
 * read. The payload goes through ByteMixer.MixBytes, can be XORed with the assembly's public key
 * token, can be expanded by Decompress, and is read as one byte per character or as UTF-16.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class Resources2
{
    /// <summary>
    /// Decoded strings keyed by the id finally read, so a redirected string is stored under its
    /// target id. The dictionary also serves as the lock for all of the static state.
    /// </summary>
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(1758);
    private static BinaryReader reader;
    private static byte[] sharedKey;
    private static short keyLength;
    private static int state;
    private static byte[] publicKeyToken;
    private static int seed;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string ResolveString(int id)
    {
        string result;
        int fingerprint;
        int position;
        byte[] key;
        int header;
        lock (cache)
        {
            // Each pass either returns a cached string or reads the header at the id's offset. A
            // decoded header of -2 marks a redirect, whose next four bytes give another id to try
            // on the next pass.
            while (true)
            {
                if (cache.TryGetValue(id, out result))
                {
                    return result;
                }
                // Runs only when no reader is open: it opens the resource and fills the key,
                // token, seed and state statics used by later lookups.
                if (reader == null)
                {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    state = 1610370;
                    Stream stream = executingAssembly.GetManifestResourceStream("\u2002\u2007\u200B\u2007\u2006\u2005\u2002\u2008\u2000");
                    if (stream == null)
                    {
                        // Without the resource, an id resolves to S followed by its hex value, so
                        // id 255 gives SFF, and that fallback is cached.
                        result = "S" + id.ToString("X");
                        cache.Add(id, result);
                        return result;
                    }
                    int depth = 1;
                    StackTrace trace = new StackTrace(depth, false);
                    state ^= 6470 | depth;
                    depth--;
                    StackFrame frame = trace.GetFrame(depth);
                    MethodBase method = frame == null ? null : frame.GetMethod();
                    state ^= depth + 128;
                    Type callerType = method == null ? null : method.DeclaringType;
                    if (frame == null)
                    {
                        state ^= 219315;
                    }
                    bool suspicious = callerType == typeof(RuntimeMethodHandle);
                    state ^= 160;
                    if (!suspicious)
                    {
                        suspicious = callerType == null;
                        if (suspicious)
                        {
                            state ^= 219283;
                        }
                    }
                    if (suspicious == (trace != null))
                    {
                        state ^= 32;
                    }
                    state ^= 6502 | depth + 1;
                    reader = new BinaryReader(stream);
                    // A non-zero first value means one key shared by all strings. Zero means
                    // per-string keys, and keyLength is then either a fixed length or -1, in which
                    // case each string's key length is read from the stream.
                    short sharedLength = (short)(reader.ReadInt16() ^ 7535);
                    if (sharedLength == 0)
                    {
                        keyLength = (short)(reader.ReadInt16() ^ -21799);
                    }
                    else
                    {
                        sharedKey = reader.ReadBytes(sharedLength);
                    }
                    AssemblyName assemblyName;
                    try
                    {
                        assemblyName = executingAssembly.GetName();
                    }
                    catch
                    {
                        assemblyName = new AssemblyName(executingAssembly.FullName);
                    }
                    publicKeyToken = assemblyName.GetPublicKeyToken();
                    // An empty token is treated like no token, so the token XOR below depends only
                    // on whether one exists and on state.
                    if (publicKeyToken != null && publicKeyToken.Length == 0)
                    {
                        publicKeyToken = null;
                    }
                    fingerprint = 2102381448;
                    long assemblyFingerprint = AssemblyFingerprint.ComputeFingerprint();
                    fingerprint ^= (int)(uint)assemblyFingerprint;
                    fingerprint ^= -310341208;
                    // seed keeps the fingerprint, so later calls skip this setup and reuse it
                    // until the reader is closed.
                    seed = fingerprint;
                    state = state & 268435314 ^ 6788;
                }
                else
                {
                    fingerprint = seed;
                }
                // The stream offset comes from mixing the id with the seed, not from the id alone.
                position = id ^ 1638046996 ^ fingerprint;
                reader.BaseStream.Position = position;
                if (sharedKey != null)
                {
                    key = sharedKey;
                }
                else
                {
                    short length;
                    if (keyLength == -1)
                    {
                        length = (short)(reader.ReadInt16() ^ 17744 ^ position);
                    }
                    else
                    {
                        length = keyLength;
                    }
                    if (length == 0)
                    {
                        key = null;
                    }
                    else
                    {
                        key = reader.ReadBytes(length);
                        for (int n = 0; n != key.Length; n++)
                        {
                            // Per-string keys are unmixed with the seed's four bytes in turn, low
                            // byte first, repeating every four key bytes.
                            key[n] ^= (byte)(seed >> ((n & 3) << 3));
                        }
                    }
                }
                header = reader.ReadInt32() ^ position ^ -1427711 ^ fingerprint;
                if (header != -2)
                {
                    break;
                }
                byte[] redirect = reader.ReadBytes(4);
                id = -1427711 ^ fingerprint;
                id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
            }

            // The header's top three bits are flags: one byte per character, compressed payload,
            // and do not cache. The low 29 bits give the stored payload length.
            bool isAscii = (header & int.MinValue) != 0;
            bool isCompressed = (header & 1073741824) != 0;
            bool skipCache = (header & 536870912) != 0;
            header &= 536870911;
            byte[] data = ByteMixer.MixBytes(key, reader.ReadBytes(header));
            if ((publicKeyToken != null) != (state != 1607814))
            {
                for (int n = 0; n < header; n++)
                {
                    byte b = publicKeyToken[n & 7];
                    b = (byte)(b << 3 | b >> 5);
                    data[n] = (byte)(data[n] ^ b);
                }
            }
            int check = state - 12;
            byte[] bytes;
            int byteCount;
            if (!isCompressed)
            {
                bytes = data;
                byteCount = header;
            }
            else
            {
                // A compressed payload begins with its expanded length in four bytes in a mixed
                // byte order, and expansion starts after them.
                byteCount = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                bytes = new byte[byteCount];
                Decompress(data, 4, bytes);
            }
            if (isAscii && check == 1607802)
            {
                char[] chars = new char[byteCount];
                for (int n = 0; n < byteCount; n++)
                {
                    chars[n] = (char)bytes[n];
                }
                result = new string(chars);
            }
            else
            {
                // Without the one-byte flag, the bytes are read as little-endian UTF-16.
                result = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
            }
            check += 127 + (check & 3) << 5;
            if (check != 1611930)
            {
                result = (id + header ^ 936568 ^ check & 1293).ToString("X");
            }
            // Strings flagged not to cache are decoded again on every request. Cached ones are
            // interned first.
            if (!skipCache)
            {
                result = string.Intern(result);
                cache.Add(id, result);
                // At 1758 entries, the dictionary's initial capacity, the reader and keys are
                // released; a later miss would reopen the resource.
                if (cache.Count == 1758)
                {
                    reader.Close();
                    reader = null;
                    publicKeyToken = null;
                    sharedKey = null;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Expands a back-reference coded stream until target is full. A flag byte comes before each
    /// group of eight items and is read from its low bit up. A clear bit copies one literal byte; a
    /// set bit reads two bytes giving a length of (first byte &gt;&gt; 2) + 3 and a distance from
    /// the low 10 bits. For example, 0x0C,0x05 copies 6 bytes starting 5 back. Copies can overlap
    /// the bytes they produce, repeating short runs. A distance reaching before the start stops
    /// expansion and leaves the rest of target zero.
    /// </summary>
    private static void Decompress(byte[] source, int offset, byte[] target)
    {
        int written = 0;
        int flags = 0;
        int mask = 128;
        int total = target.Length;
        while (written < total)
        {
            if ((mask = mask << 1) == 256)
            {
                mask = 1;
                flags = source[offset++];
            }
            if ((flags & mask) != 0)
            {
                int count = (source[offset] >> 2) + 3;
                int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
                offset += 2;
                int from = written - distance;
                if (from < 0)
                {
                    return;
                }
                while (--count >= 0 && written < total)
                {
                    target[written++] = target[from++];
                }
            }
            else
            {
                target[written++] = source[offset++];
            }
        }
    }
}
