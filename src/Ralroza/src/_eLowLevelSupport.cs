/*
 * Turns numbers into byte sequences and back, and does single-byte reads, writes, flushes and
 * closes on a C# stream. Each stream action catches IOException and reports the outcome as a
 * FileError. Integers go through Environment's eight-bit helpers, and reals go through
 * BitConverter's eight bytes of a double. Both directions copy between _eSeq<byte> and byte arrays
 * one element at a time.
 */
using System;
using System.IO;

namespace Ralroza {
  /** Byte-level support for the streams: numbers to and from bytes, and single bytes through a C# stream. */
  public static class _eLowLevelSupport {
    #region conversions
    // Big-endian, as Environment writes numbers to files
    public static _eSeq<byte> intToBytes(int n, int numBytes) {
      return toSeq(Environment.genEightBitSeq(n, numBytes));
    }

    public static int bytesToInt(_eSeq<byte> s) {
      // The sequence's length, taken from _oHash as in toArray, is passed as the byte count.
      return Environment.assembleEightBitSeq(toArray(s), s._oHash());
    }

    public static _eSeq<byte> realToBytes(double r) {
      // These are eight bytes in the machine's own byte order, which bytesToReal reads back from
      // the start of the array.
      return toSeq(BitConverter.GetBytes(r));
    }

    public static double bytesToReal(_eSeq<byte> s) {
      return BitConverter.ToDouble(toArray(s), 0);
    }

    private static _eSeq<byte> toSeq(byte[] bytes) {
      _eSeq<byte> result = new _eSeq<byte>();
      foreach (byte b in bytes)
        result._iz_append(b);
      return result;
    }

    private static byte[] toArray(_eSeq<byte> s) {
      byte[] result = new byte[s._oHash()];
      for (int i = 0; i < result.Length; i++)
        result[i] = s._oIndex(i);
      return result;
    }
    #endregion conversions

    #region stream actions
    public static void read(Stream strm, out byte b, out FileError ret) {
      try {
        int inByte = strm.ReadByte();
        // At end of stream ReadByte gives -1, so b becomes 0 and endOfFile is reported; callers
        // must check ret before using b.
        b = (byte)(inByte == -1 ? 0 : inByte);
        ret = (inByte == -1 ? FileError.endOfFile : FileError.success);
      } catch (IOException) {
        b = 0;
        ret = FileError.readError;
      }
    }

    public static void write(Stream strm, byte b, out FileError ret) {
      try {
        strm.WriteByte(b);
        ret = FileError.success;
      } catch (IOException) {
        ret = FileError.writeError;
      }
    }

    public static void flush(Stream strm, out FileError ret) {
      try {
        strm.Flush();
        ret = FileError.success;
      } catch (IOException) {
        ret = FileError.writeError;
      }
    }

    public static void close(Stream strm, out FileError ret) {
      try {
        strm.Close();
        ret = FileError.success;
      } catch (IOException) {
        ret = FileError.otherError;
      }
    }

    // The file's own stream, the same for every call on one file
    public static Stream nativeFileDescriptorToCsharpStream(Stream fd) {
      return fd;
    }
    #endregion stream actions
  }
}
