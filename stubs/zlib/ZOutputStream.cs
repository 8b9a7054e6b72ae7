// Stand-in for ComponentAce zlib.net's ZOutputStream/zlibConst: a write-side zlib deflater (with a level) or inflater (without), on System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public sealed class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
    }

    public class ZOutputStream : Stream
    {
        readonly Stream _out;
        readonly ZLibStream _deflater;        // compressing: bytes written are deflated into _out
        readonly MemoryStream _pending;       // inflating: bytes written are collected, inflated on finish()
        bool _finished;

        public ZOutputStream(Stream output) { _out = output; _pending = new MemoryStream(); }

        public ZOutputStream(Stream output, int level)
        {
            _out = output;
            // This stub collapses the level into four CompressionLevel buckets, whereas zlib.net
            // passes the level itself to deflate.
            var l = level == 0 ? CompressionLevel.NoCompression : level >= 1 && level <= 3 ? CompressionLevel.Fastest
                : level == 9 ? CompressionLevel.SmallestSize : CompressionLevel.Optimal;
            _deflater = new ZLibStream(output, l, true);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_finished) throw new InvalidOperationException("ZOutputStream already finished");
            if (_deflater != null) _deflater.Write(buffer, offset, count);
            else _pending.Write(buffer, offset, count);
        }

        public void finish()
        {
            if (_finished) return;
            _finished = true;
            if (_deflater != null) _deflater.Dispose();   // writes the final block and the adler32 trailer, leaves _out open
            else
            {
                _pending.Position = 0;
                // Inflated bytes reach _out only here, whereas zlib.net writes them out during
                // each Write.
                using (var z = new ZLibStream(_pending, CompressionMode.Decompress)) z.CopyTo(_out);
            }
            _out.Flush();
        }

        /// <summary>
        /// Disposing leaves _out open, unlike zlib.net, whose Close also closes the wrapped stream.
        /// </summary>
        protected override void Dispose(bool disposing) { if (disposing) finish(); base.Dispose(disposing); }
        public override void Flush() { if (_deflater != null) _deflater.Flush(); }
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => !_finished;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
