/*
 * Wraps one open FileStream with its read and write flags, and hands out a text reader and a text
 * writer over that same stream. Each is made on its first call and reused after that. The writer
 * flushes after every write, so text and byte access through the stream stay in order. Two
 * FileRefs are equal when they wrap the same stream object.
 */
using System;
using System.IO;
using System.Text;

namespace Ralroza {
  /** An open file, as Environment.open makes it. */
  public sealed class FileRef : _eAny {
    #region state
    private FileStream fs;
    private bool writable;
    private bool readable;
    private TextReader reader;
    private TextWriter writer;
    #endregion state

    #region building
    public FileRef(FileStream _vfs, bool _vwritable, bool _vreadable) {
      fs = _vfs;
      writable = _vwritable;
      readable = _vreadable;
    }
    #endregion building

    public FileStream getFileHandle() {
      return fs;
    }

    // The file's own stream: every stream over this file reads and writes through it
    public Stream getNativeFileDescriptor() {
      return fs;
    }

    // Reads one byte a character, so that it never reads ahead of the file's position
    public TextReader getReader() {
      if (reader == null)
        reader = new ByteReader(fs);
      return reader;
    }

    public TextWriter getWriter() {
      if (writer == null)
        writer = new StreamWriter(fs, Encoding.Latin1) { AutoFlush = true };
      return writer;
    }

    public bool fileReadable() {
      return readable;
    }

    public bool fileWritable() {
      return writable;
    }

    public bool IsNullHandle() {
      return fs == null;
    }

    public void close() {
      fs.Close();
    }

    private sealed class ByteReader : TextReader {
      private Stream s;

      public ByteReader(Stream _vs) {
        s = _vs;
      }

      public override int Read() {
        return s.ReadByte();
      }

      public override int Peek() {
        // Peek reads one byte and then seeks back, so the position is unchanged; at end of file it
        // gives -1 and moves nothing.
        int b = s.ReadByte();
        if (b != -1)
          s.Seek(-1, SeekOrigin.Current);
        return b;
      }
    }

    #region equality
    public bool _lEqual(FileRef _vArg_1_1) {
      // Equal when both are the same object or wrap the same FileStream object.
      return (object)this == (object)_vArg_1_1 || (object)fs == (object)_vArg_1_1.fs;
    }

    public override bool Equals(System.Object _lArg) {
      return (System.Object)_lArg == (System.Object)this || (_lArg != null && _lArg.GetType() == typeof(FileRef) && _lEqual((FileRef)_lArg));
    }
    #endregion equality
  }
}
