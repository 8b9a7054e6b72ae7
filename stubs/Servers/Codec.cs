// Stand-in for the game server's side of the client's frame codec (NetManager.BeginSend/ReceivePacket):
// [u32 LE length][u16 opcode][u16 token length][token][body], body = AES-128-CBC/PKCS7 (key = IV = the
// 16-character secret) of UTF-8 JSON, zlib with a u32 original length in front for the listed responses.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace StandInServers
{
    public static class Codec
    {
        // Opcodes registered unencrypted by the client (both directions).
        public static readonly HashSet<int> Plain = new HashSet<int> { 100, 101, 102, 103, 10000, 10001, 10058, 10059 };
        // Responses the client inflates after decrypting.
        public static readonly HashSet<int> Compressed = new HashSet<int> { 10027, 10031, 10039, 10043, 10501, 10511, 10053, 11003, 11005, 11007, 11009, 11011, 10006, 10008, 10010, 10016 };

        public static byte[] Aes(string key, byte[] data, bool encrypt)
        {
            using var aes = System.Security.Cryptography.Aes.Create();
            aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key); aes.IV = Encoding.UTF8.GetBytes(key);
            using var t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
            return t.TransformFinalBlock(data, 0, data.Length);
        }

        // The platform's form fields and replies: hex (lower case) of AES of UTF-8 text.
        public static string HexAes(string key, string text) => Convert.ToHexString(Aes(key, Encoding.UTF8.GetBytes(text), true)).ToLowerInvariant();
        public static string UnHexAes(string key, string hex) => Encoding.UTF8.GetString(Aes(key, Convert.FromHexString(hex), false));

        public static byte[] Zip(byte[] data)
        {
            var ms = new MemoryStream();
            using (var z = new ZLibStream(ms, CompressionLevel.Optimal)) z.Write(data, 0, data.Length);
            return ms.ToArray();
        }

        public static byte[] Frame(int opcode, byte[] token, byte[] body)
        {
            var f = new byte[8 + token.Length + body.Length];
            BitConverter.GetBytes((uint)(4 + token.Length + body.Length)).CopyTo(f, 0);
            BitConverter.GetBytes((ushort)opcode).CopyTo(f, 4);
            BitConverter.GetBytes((ushort)token.Length).CopyTo(f, 6);
            token.CopyTo(f, 8); body.CopyTo(f, 8 + token.Length);
            return f;
        }

        // Server -> client: no token; compressed then encrypted as the client expects.
        public static byte[] EncodeResponse(int opcode, string json, string key)
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            if (Compressed.Contains(opcode))
            {
                byte[] z = Zip(body), c = new byte[4 + z.Length];
                BitConverter.GetBytes((uint)body.Length).CopyTo(c, 0); z.CopyTo(c, 4); body = c;
            }
            if (!Plain.Contains(opcode)) body = Aes(key, body, true);
            return Frame(opcode, Array.Empty<byte>(), body);
        }

        // frame = one whole frame including its 4-byte length.
        public static (int opcode, string token, string json) DecodeRequest(byte[] frame, string key)
        {
            int op = BitConverter.ToUInt16(frame, 4), tl = BitConverter.ToUInt16(frame, 6);
            string token = Encoding.UTF8.GetString(frame, 8, tl);
            byte[] body = frame.AsSpan(8 + tl).ToArray();
            if (!Plain.Contains(op)) body = Aes(key, body, false);
            return (op, token, Encoding.UTF8.GetString(body).TrimEnd('\0'));
        }

        // Reads one whole frame (length included) from a stream; null at end of stream.
        public static byte[] ReadFrame(Stream s)
        {
            var head = new byte[4];
            if (!ReadExactly(s, head, 0, 4)) return null;
            uint len = BitConverter.ToUInt32(head, 0);
            if (len < 4 || len > 64 * 1024 * 1024) throw new InvalidDataException("bad frame length " + len);
            var f = new byte[4 + len];
            head.CopyTo(f, 0);
            return ReadExactly(s, f, 4, (int)len) ? f : null;
        }

        static bool ReadExactly(Stream s, byte[] b, int off, int n)
        {
            while (n > 0) { int r = s.Read(b, off, n); if (r <= 0) return false; off += r; n -= r; }
            return true;
        }
    }
}
