/*
 * Runtime environment object that gives generated code access to the host: console streams, files
 * opened as FileRef handles, sockets, directories, file metadata, clocks, OS details and the
 * global runtime check switches held in _eSystem. Operations catch selected .NET exceptions and
 * turn them into FileError codes, which they hand back through an out parameter or as an _eEnum
 * error value in place of a handle. Methods taking a FileRef throw _xPre only when
 * _eSystem.enablePre is set and the handle is null or unusable. Integers pass through files
 * big-endian via genEightBitSeq and assembleEightBitSeq, which the write and read overloads share.
 */
namespace Ralroza {

/// <summary>
/// Holds the image pathname and the console stream wrappers; two instances compare equal when their
/// pathnames match.
/// </summary>
public sealed class Environment: _eAny {
  
  /// <summary>
  /// Pathname given at construction; getImagePath returns it and it is the only field compared for
  /// equality.
  /// </summary>
  private string sPathname;
  
  private _eStandardInputStream myStdIn;
  
  private _eStandardOutputStream myStdOut;
  
  private _eStandardOutputStream myStdErr;
  
  /// <summary>
  /// Console reader used by the parameterless readLine, set to System.Console.In on first use.
  /// </summary>
  private System.IO.TextReader myInput;

  /// <summary>
  /// Local-time tick count taken at construction; clock measures elapsed time from here.
  /// </summary>
  private long startTimeTicks;
  
  /// <summary>
  /// Equality depends only on the pathname: identity returns true at once, otherwise the strings
  /// are compared by reference and then with Equals.
  /// </summary>
  public bool _lEqual(Environment arg) {
    _eSystem.trace("=");
    if (this == arg) {
      return true;
    }
    return sPathname == arg.sPathname || sPathname.Equals(arg.sPathname);
  }
  
  public override bool Equals(object _lArg) {
    // Null and non-Environment arguments give false without reaching _lEqual.
    return _lArg == this || _lArg != null && _lArg.GetType() == typeof(Environment) && _lEqual((Environment)_lArg);
  }
  
  public Environment(string sPn) {
    _eSystem.trace("build");
    this.sPathname = sPn;
    // Each standard stream is wrapped once here and shared by every later stdIn, stdOut and stdErr
    // call.
    this.myStdIn = new _eStandardInputStream(System.Console.OpenStandardInput());
    this.myStdOut = new _eStandardOutputStream(System.Console.OpenStandardOutput());
    this.myStdErr = new _eStandardOutputStream(System.Console.OpenStandardError());
    this.startTimeTicks = System.DateTime.Now.Ticks;
  }
  
  /// <summary>
  /// Splits n into numBytes bytes, most significant first: the loop fills the array from the end,
  /// taking the low 8 bits and shifting right each time. Example: n=258, numBytes=2 gives [1,2],
  /// and n=-1, numBytes=2 gives [255,255]. Bytes beyond the fourth repeat the sign because &gt;&gt;
  /// on int is arithmetic. With fewer than four bytes, the higher bits of n are dropped.
  /// </summary>
  internal static byte[] genEightBitSeq(int n, int numBytes) {
    _eSystem.trace("genEightBitSeq");
    byte[] result = new byte[numBytes];
    int currVal = n;
    int count = numBytes;
    while(count > 0) {
      result[--count] = (byte)(currVal & 255);
      currVal = currVal>>8;
    }
    return result;
  }
  
  /// <summary>
  /// Inverse of genEightBitSeq over the first numBytes entries: each step shifts left by 8 and ORs
  /// in the next byte. Example: [1,2] gives 258. No sign extension happens below four bytes, so
  /// [255,255] gives 65535, not -1.
  /// </summary>
  internal static int assembleEightBitSeq(byte[] byteSeq, int numBytes) {
    int result = 0;
    for (int i = 0; i < numBytes; i++) {
      result = result<<8;
      result = result|byteSeq[i];
    }
    return result;
  }

  public _eStandardInputStream stdIn() {
    return myStdIn;
  }
  
  public _eStandardOutputStream stdOut() {
    return myStdOut;
  }
  
  public _eStandardOutputStream stdErr() {
    return myStdErr;
  }

  /// <summary>
  /// The out value f is a FileRef on success or an _eEnum&lt;FileError&gt; on failure, so callers
  /// must test its type. The create flag truncates or makes the file with write access, append
  /// without read uses FileMode.Append, and every other combination opens an existing file.
  /// Example: {append, read} gives Open with ReadWrite, then a seek to the end.
  /// </summary>
  public void open(_eSeq<char> filename,
                   _eSet<FileModeType> mode,
                   out _eAny f) {
    _eSystem.trace("open");
    bool appendMode = mode._ovIn(FileModeType.append);
    bool createMode = mode._ovIn(FileModeType.create);
    bool readMode   = mode._ovIn(FileModeType.read);
    // FileMode.Append accepts only write-only access, which is why append together with read falls
    // back to Open and the explicit seek below.
    System.IO.FileMode csMode = createMode
                                      ? System.IO.FileMode.Create
                                          : (appendMode && !readMode
                                                        ? System.IO.FileMode.Append
                                              : System.IO.FileMode.Open);
    System.IO.FileAccess csAccess = createMode || appendMode
                                          ? (readMode ? System.IO.FileAccess.ReadWrite : System.IO.FileAccess.Write)
                                              : System.IO.FileAccess.Read;
    // Writing modes lock the file against any other opener, while read-only opens still let others
    // read.
    System.IO.FileShare csShare = (appendMode || createMode) ? System.IO.FileShare.None
                                                                                    : System.IO.FileShare.Read;
    string fname = _eSystem._lCsharpstring(filename);
	try {
      System.IO.FileStream fs = System.IO.File.Open(fname, csMode, csAccess, csShare);
      // Starting at the end keeps appended output after the existing content while still allowing
      // reads after a later seek.
      if (appendMode && readMode)
        fs.Seek(0, System.IO.SeekOrigin.End);
      // The FileRef takes the stream; the two flags record whether it may be written and read.
      f = new FileRef(fs, appendMode || createMode, readMode);
    } catch (System.IO.FileNotFoundException) {
      // FileNotFoundException is matched before the general catch; other failures, such as a
      // missing directory, end up as otherError.
      f = new _eEnum<FileError>(FileError.fileNotFound);
    } catch (System.UnauthorizedAccessException) {
      f = new _eEnum<FileError>(FileError.attribError);
    } catch (System.Exception) {
      f = new _eEnum<FileError>(FileError.otherError);
    }
  }

	/// <summary>
	/// Socket variant keyed by host name: the _eSocket is built first, and its last error decides
	/// whether s is the socket or an _eEnum&lt;SocketError&gt;.
	/// </summary>
	public void open(_eSeq<char> hostname,
                   int port,
	                 SocketMode mode,
		               out _eAny s)
  {
    _eSystem.trace("open");
		_eSocket s1 = new _eSocket(hostname, port, mode);
		SocketError err = s1.getLastError();
		if (err == SocketError.success) {
			s = s1;
		} else {
			s = new _eEnum<SocketError>(err);
		}
  }

	/// <summary>
	/// Same as the host-name overload, but the peer is addressed by a byte sequence.
	/// </summary>
	public void open(_eSeq<byte> ipAddress,
                   int port,
	                 SocketMode mode,
		               out _eAny s)
  {
    _eSystem.trace("open");
		_eSocket s1 = new _eSocket(ipAddress, port, mode);
		SocketError err = s1.getLastError();
		if (err == SocketError.success) {
			s = s1;
		} else {
			s = new _eEnum<SocketError>(err);
		}
  }
  
  
  /// <summary>
  /// CreateDirectory also creates missing parent directories and succeeds when the directory
  /// already exists. Argument, I/O and unsupported-path failures become createError, and access
  /// denial becomes permError.
  /// </summary>
  public void makeDirectory(_eSeq<char> pathname,
                            out FileError err) {
    _eSystem.trace("makeDirectory");
    try {
      System.IO.Directory.CreateDirectory(_eSystem._lCsharpstring(pathname));
      err = FileError.success;
    } catch (System.IO.IOException) {
      err = FileError.createError;
    } catch (System.NotSupportedException) {
      err = FileError.createError;
    } catch (System.ArgumentException) {
      err = FileError.createError;
    } catch (System.UnauthorizedAccessException) {
      err = FileError.permError;
    }
  }
  
  /// <summary>
  /// Reads from the console. End of input (ReadLine returning null) is reported as otherError and
  /// an IOException as attribError, each with an empty, non-null sequence.
  /// </summary>
  public void readLine(out _eSeq<char> line,
                       out FileError ret) {
    _eSystem.trace("readLine");
    if (myInput == null) {
      myInput = System.Console.In;
    }
    try {
      string nextLine = myInput.ReadLine();
      if (nextLine == null) { // done file
        ret = FileError.otherError;
        line = new _eSeq<char>();
      } else {
        ret = FileError.success;
        line = _eSystem._lString(nextLine);
      }
    } catch (System.IO.IOException) {
      ret = FileError.attribError;
      line = new _eSeq<char>();
    }
  }

  /// <summary>
  /// Reads one line through the FileRef's reader. A handle without read access gives attribError
  /// before any I/O, end of file gives endOfFile, and an IOException gives otherError, each with an
  /// empty sequence.
  /// </summary>
  public void readLine(FileRef f,
                       out _eSeq<char> line,
                       out FileError ret) {
    _eSystem.trace("readLine");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    if (!f.fileReadable()) {
      ret = FileError.attribError;
      line = new _eSeq<char>();
      return;
    }
    try {
      string nextLine = f.getReader().ReadLine();
      if (nextLine == null) {
        ret = FileError.endOfFile;
        line = new _eSeq<char>();
      } else {
        line = _eSystem._lString(nextLine);
        ret = FileError.success;
      }
    } catch (System.IO.IOException) {
      ret = FileError.otherError;
      line = new _eSeq<char>();
    }
  }
  
  /// <summary>
  /// Compares absolute paths so that two spellings of the same path, for example 'a.txt' and
  /// './a.txt', are refused with fileSpecError. The checks run in order: a directory source gives
  /// otherError, a missing source gives fileNotFound, and an existing target without clobber gives
  /// attribError.
  /// </summary>
  public void move(_eSeq<char> oldPath,
                   _eSeq<char> newPath,
                   bool clobber,
                   out FileError res) {
    _eSystem.trace("move");
    string fullOldPath = System.IO.Path.GetFullPath(_eSystem._lCsharpstring(oldPath));
    string fullNewPath = System.IO.Path.GetFullPath(_eSystem._lCsharpstring(newPath));
    if (fullOldPath == fullNewPath) {
      res = FileError.fileSpecError; // cannot move file onto itself
      return;
    }
    try {
      if (System.IO.Directory.Exists(fullOldPath)) { // return undefined result
        res = FileError.otherError;
        return;
      }
      if (!System.IO.File.Exists(fullOldPath)) {
        res = FileError.fileNotFound;
        return;
      }
      // File.Move with two arguments throws when the target exists, so an allowed overwrite
      // deletes the target first. If that delete fails, the source stays in place and deleteError
      // is returned.
      if (System.IO.File.Exists(fullNewPath)) {
        if (!clobber) {
          res = FileError.attribError;
          return;
        }
        // C# doesn't clobber, so we do manually
        try {
          System.IO.File.Delete(fullNewPath);
        } catch (System.Exception) {
          res = FileError.deleteError;
          return;
        }
      }
      System.IO.File.Move(fullOldPath, fullNewPath);
      res = FileError.success;
    } catch (System.UnauthorizedAccessException) {
      // Both catches give otherError, including failures raised by the existence checks.
      res = FileError.otherError;
    } catch (System.Exception) {
      res = FileError.otherError;
    }
  }
  
  public void flush(FileRef f,
                    out FileError ret) {
    _eSystem.trace("flush");
    ret = FileError.success;
  }
  
  /// <summary>
  /// Closing is left to FileRef; only IOException is mapped, to otherError.
  /// </summary>
  public void close(FileRef f,
                    out FileError ret) {
    _eSystem.trace("close");
    try {
      f.close();
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.otherError;
    }
  }
  
  /// <summary>
  /// File.Exists is false for directories, so a directory path reports fileNotFound and is never
  /// removed here. Access denial maps to attribError; argument, I/O and unsupported-path failures
  /// map to deleteError.
  /// </summary>
  public void delete(_eSeq<char> pathname,
                     out FileError ret) {
    _eSystem.trace("delete");
    try {
      string sysPath = _eSystem._lCsharpstring(pathname);
      if (!System.IO.File.Exists(sysPath)) {
        ret = FileError.fileNotFound;
      } else {
        System.IO.File.Delete(sysPath); // can't use System.IO.Directory.Delete: checks for non-empty
        ret = FileError.success;
      }
    } catch (System.ArgumentException) {
      ret = FileError.deleteError;
    } catch (System.IO.IOException) {
      ret = FileError.deleteError;
    } catch (System.NotSupportedException) {
      ret = FileError.deleteError;
    } catch (System.UnauthorizedAccessException) {
      ret = FileError.attribError;
    }
  }
  
  /// <summary>
  /// Positions the underlying stream pos bytes from the start; an I/O failure gives seekError.
  /// </summary>
  public void seek(FileRef f,
                   int pos,
                   out FileError ret) {
    _eSystem.trace("seek");
    try {
      f.getFileHandle().Seek(pos, System.IO.SeekOrigin.Begin);
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.seekError;
    }
  }
  
  public void fastForward(FileRef f,
                          out FileError ret) {
    _eSystem.trace("fastForward");
    try {
      // Seeks to the current length cast to int through seek, whose own catch sets ret; the outer
      // catch covers an IOException from reading Length.
      seek(f, (int)f.getFileHandle().Length, out ret);
    } catch (System.IO.IOException) {
      ret = FileError.seekError;
    }
  }
  
  public void rewind(FileRef f,
                     out FileError ret) {
    _eSystem.trace("rewind");
    // Same as a seek to position 0.
    seek(f, 0, out ret);
  }
  
  /// <summary>
  /// True only for an existing regular file; directories give false.
  /// </summary>
  public bool fileValid(_eSeq<char> pathname) {
    _eSystem.trace("fileValid");
    string sysPath = _eSystem._lCsharpstring(pathname);
    return System.IO.File.Exists(sysPath);
  }
  
  /// <summary>
  /// Returns a FileStats record for an existing file or directory, or an _eEnum&lt;FileError&gt;
  /// otherwise. A trailing separator marks the path as a directory: 'logs/' is checked as 'logs',
  /// and if that is not a directory the result is directoryNotFound, even when a file named 'logs'
  /// exists.
  /// </summary>
  public _eAny fileStatus(_eSeq<char> pathname) {
    _eSystem.trace("fileStatus");
    string sysPath = _eSystem._lCsharpstring(pathname);
    bool withSep = false;
    int lstIndex = sysPath.Length - 1;
    // lstIndex > 0 keeps a lone separator, such as the root '/', intact.
    if (lstIndex > 0 && sysPath[lstIndex] == pathSeparator()) {
      sysPath = sysPath.Substring(0, lstIndex);
      withSep = true;
    }
    bool isDir = System.IO.Directory.Exists(sysPath);
    if (!isDir) {
      if (withSep) {
        return new _eEnum<FileError>(FileError.directoryNotFound);
      } else if (!System.IO.File.Exists(sysPath)) {
        return new _eEnum<FileError>(FileError.fileNotFound);
      }
    }
    _eSet<FileAttribute> atts = new _eSet<FileAttribute>();
    if (isDir) {
      atts = atts._lAppend(FileAttribute.directory);
    }
    // read is added for every existing entry; write follows the absence of the ReadOnly flag, and
    // system and hidden copy their .NET flags.
    atts = atts._lAppend(FileAttribute.read);
    System.IO.FileAttributes csAtts = System.IO.File.GetAttributes(sysPath);
    if ((csAtts & System.IO.FileAttributes.ReadOnly) == 0) {
      atts = atts._lAppend(FileAttribute.write);
    }
    if ((csAtts & System.IO.FileAttributes.System) != 0) {
      atts = atts._lAppend(FileAttribute.system);
    }
    if ((csAtts & System.IO.FileAttributes.Hidden) != 0) {
      atts = atts._lAppend(FileAttribute.hidden);
    }
    // There is no easy way to get 'execute': defer to writer's system
    FileStats stats = new FileStats(CsharpToPerfectTime(System.IO.File.GetCreationTimeUtc(sysPath)),
                                    CsharpToPerfectTime(System.IO.File.GetLastWriteTimeUtc(sysPath)),
                                    CsharpToPerfectTime(System.IO.File.GetLastAccessTimeUtc(sysPath)),
                                    atts,
                                    (isDir ? 0 : (int)new System.IO.FileInfo(sysPath).Length)); // hack: size of directory must not look file-like
    // Timestamps are read in UTC and converted field by field with CsharpToPerfectTime; a
    // directory's size is given as 0.
    return stats;
  }
  
  public void setMode(_eSeq<char> fname,
                      _eSet<FileAttribute> atts,
                      out FileError res) {
    _eSystem.trace("setMode");
    // older C# doesn't let us set attributes, except ReadOnly et al for files
    res = FileError.otherError;
  }
  
  /// <summary>
  /// Sets the modification and access times on a file or, failing that, on a directory of that
  /// name. Either Time may be null to leave that time unchanged, but an access time without a
  /// modification time is refused with attribError. A Time whose fields form no valid date makes
  /// the DateTime constructor throw ArgumentOutOfRangeException, an ArgumentException, which maps
  /// to otherError.
  /// </summary>
  public void forceFileTime(_eSeq<char> filename,
                            Time modified,
                 Time accessed,
                 out FileError res) {
    _eSystem.trace("forceFileTime");
    if (modified == null && accessed != null) {
      res = FileError.attribError; // can't modify w/o setting modified
      return;
    }
    try {
      string sysPath = _eSystem._lCsharpstring(filename);
      if (System.IO.File.Exists(sysPath)) {
	      if (modified != null) {
	        System.IO.File.SetLastWriteTimeUtc(sysPath, PerfectToCsharpTime(modified));
	      }
	      if (accessed != null) {
	        System.IO.File.SetLastAccessTimeUtc(sysPath, PerfectToCsharpTime(accessed));
	      }
	      res = FileError.success;
      } else if (System.IO.Directory.Exists(sysPath)) {
	      if (modified != null) {
	        System.IO.Directory.SetLastWriteTimeUtc(sysPath, PerfectToCsharpTime(modified));
	      }
	      if (accessed != null) {
	        System.IO.Directory.SetLastAccessTimeUtc(sysPath, PerfectToCsharpTime(accessed));
	      }
	      res = FileError.success;
      } else {
	      res = FileError.fileNotFound;
      }
    } catch (System.ArgumentException) {
      res = FileError.otherError;
    } catch (System.UnauthorizedAccessException) {
      res = FileError.otherError;
    }
  }
  
  /// <summary>
  /// Reports the stream length cast to int; an IOException gives seekError with size 0.
  /// </summary>
  public void fileSize(FileRef f,
                       out int size,
                       out FileError ret) {
    _eSystem.trace("fileSize");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    try {
      size = (int)f.getFileHandle().Length;
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.seekError;
      size = 0;
    }
  }
  
  /// <summary>
  /// Reports the current stream position cast to int; an IOException gives seekError with position
  /// 0.
  /// </summary>
  public void tell(FileRef f,
                   out int pos,
                   out FileError ret) {
    _eSystem.trace("tell");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    try {
      pos = (int)f.getFileHandle().Position;
      ret = FileError.success;
    } catch (System.IO.IOException) {
      pos = 0;
      ret = FileError.seekError;
    }
  }
  
  /// <summary>
  /// Flushing after each write makes console output appear at once, in order with later writes.
  /// </summary>
  public void print(_eSeq<char> s) {
    _eSystem.trace("print");
    System.Console.Out.Write(_eSystem._lCsharpstring(s));
    System.Console.Out.Flush();
  }
  
  /// <summary>
  /// Same as print, but on the error stream.
  /// </summary>
  public void printStdErr(_eSeq<char> s) {
    _eSystem.trace("printStdErr");
    System.Console.Error.Write(_eSystem._lCsharpstring(s));
    System.Console.Error.Flush();
  }
  
  public void print(char c) {
    _eSystem.trace("print");
    System.Console.Out.Write(c);
    System.Console.Out.Flush();
  }
  
  /// <summary>
  /// Writes text through the FileRef's writer rather than its raw stream; an IOException gives
  /// writeError.
  /// </summary>
  public void print(FileRef f,
                    _eSeq<char> s,
                    out FileError ret) {
    _eSystem.trace("print");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    try {
      f.getWriter().Write(_eSystem._lCsharpstring(s));
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.writeError;
    }
  }
  
  /// <summary>
  /// Single-character form of the text print, turned into a one-character string first.
  /// </summary>
  public void print(FileRef f,
                    char c,
                    out FileError ret) {
    _eSystem.trace("print");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    try {
      f.getWriter().Write(c.ToString());
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.writeError;
    }
  }
  
  /// <summary>
  /// Copies the sequence into a byte array, using _oHash() as the element count and _oIndex for
  /// each element, then writes it to the raw stream in one call. With preconditions enabled, a null
  /// handle or one not opened for writing throws _xPre.
  /// </summary>
  public void write(FileRef f,
                    _eSeq<byte> s,
                    out FileError ret) {
    _eSystem.trace("write");
    if (_eSystem.enablePre && (f.IsNullHandle() || !f.fileWritable())) {
      throw new _xPre("1121,13");//"f.IsNullHandle() \/ ~(fileWritable(f))//assert"
    }
    int size = s._oHash();
    byte[] cSeq = new byte[size];
    for (int i = 0; i < size; i++) {
      cSeq[i] = s._oIndex(i);
    }
    try {
      f.getFileHandle().Write(cSeq, 0, size);
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.writeError;
    }
  }
  
  /// <summary>
  /// Writes n as numBytes big-endian bytes built by genEightBitSeq; read(f, out n, numBytes, ...)
  /// with the same numBytes reads it back. Example: n=258 with numBytes=2 writes 0x01 then 0x02.
  /// </summary>
  public void write(FileRef f,
                    int n,
                    int numBytes,
                    out FileError ret) {
    _eSystem.trace("write");
    if (_eSystem.enablePre && (0 >= numBytes || f.IsNullHandle())) {
      throw new _xPre("17,22");//"0 .. 0 < numBytes \/ f.IsNullHandle()//assert"
    }
    byte[] eightBitSeq = genEightBitSeq(n, numBytes);
    try {
      f.getFileHandle().Write(eightBitSeq, 0, numBytes);
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.writeError;
    }
  }
  
  public void write(FileRef f,
                    int i,
                    out FileError ret) {
    // Fixed four-byte form, so every int value fits without loss.
    write(f, i, 4, out ret);
  }
  
  /// <summary>
  /// Writes the 8 bytes from BitConverter, which follow the machine's byte order rather than the
  /// big-endian order used for ints; read(f, out double, ...) reverses this on a machine with the
  /// same byte order.
  /// </summary>
  public void write(FileRef f,
                    double r,
                    out FileError ret) {
    _eSystem.trace("write");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    try {
      byte[] bytes = System.BitConverter.GetBytes(r);
      f.getFileHandle().Write(bytes, 0, bytes.Length);
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.writeError;
    }
  }
  
  /// <summary>
  /// Writes exactly one byte to the raw stream.
  /// </summary>
  public void write(FileRef f,
                    byte b,
                    out FileError ret) {
    _eSystem.trace("write");
    if (_eSystem.enablePre && (f.IsNullHandle() || !f.fileWritable())) {
      throw new _xPre("1158,13");//"f.IsNullHandle() \/ ~(fileWritable(f))//assert"
    }
    try {
      f.getFileHandle().WriteByte(b);
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.writeError;
    }
  }
  
  /// <summary>
  /// Reads len bytes in a single Read call and decodes them as ISO-8859-1, where each byte becomes
  /// the character with the same code, so len bytes give len characters. Any count other than len,
  /// including a partial read, gives endOfFile and an empty result, although the stream position
  /// has already moved past the bytes read.
  /// </summary>
  public void scan(FileRef f,
                   out _eSeq<char> s,
                   int len,
                   out FileError ret) {
    _eSystem.trace("scan");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    if (!f.fileReadable()) {
      ret = FileError.attribError;
      s = new _eSeq<char>();
      return;
    }
    byte[] bytes = new byte[len];
    try {
      int actualLen = f.getFileHandle().Read(bytes, 0, len);
      if (actualLen != len) {
        ret = FileError.endOfFile;
        s = new _eSeq<char>();
        return;
      }
    } catch (System.IO.IOException) {
      ret = FileError.readError;
      s = new _eSeq<char>();
      return;
    }
    try {
      s = _eSystem._lString(new string(System.Text.Encoding.GetEncoding("iso-8859-1").GetChars(bytes)));
      ret = FileError.success;
    } catch (System.ArgumentException) {
      ret = FileError.otherError;
      s = new _eSeq<char>();
    }
  }
  
  /// <summary>
  /// Reads one character through the FileRef's text reader, so decoding follows that reader rather
  /// than the byte-wise ISO-8859-1 of the length-based scan. A Read result of -1 means end of file.
  /// </summary>
  public void scan(FileRef f,
                   out char c,
                   out FileError ret) {
    _eSystem.trace("scan");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    if (!f.fileReadable()) {
      ret = FileError.attribError;
      c = (char)0;
      return;
    }
    int charval;
    try {
      charval = f.getReader().Read();
    } catch (System.IO.IOException) {
      ret = FileError.readError;
      c = (char)0;
      return;
    }
    if (charval == -1) { // EOF
      ret = FileError.endOfFile;
      c = (char)0;
      return;
    }
    ret = FileError.success;
    c = (char)charval;
  }
  
  /// <summary>
  /// Reads exactly numBytes bytes into a new sequence, appended one at a time in file order; a
  /// short read gives endOfFile and an empty sequence.
  /// </summary>
  public void read(FileRef f,
                   out _eSeq<byte> s,
                   int numBytes,
                   out FileError ret) {
    _eSystem.trace("read");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    if (!f.fileReadable()) {
      ret = FileError.attribError;
      s = new _eSeq<byte>();
      return;
    }
    byte[] eightBitSeq = new byte[numBytes];
    try {
      int actualNumBytes = f.getFileHandle().Read(eightBitSeq, 0, numBytes);
      if (actualNumBytes != numBytes) {
        ret = FileError.endOfFile;
        s = new _eSeq<byte>();
        return;
      }
      _eSeq<byte> bytes = new _eSeq<byte>();
      for (int i = 0; i < actualNumBytes; i += 1) {
        bytes = bytes.append(eightBitSeq[i]);
      }
      s = bytes;
      ret = FileError.success;
    } catch (System.IO.IOException) {
      ret = FileError.readError;
      s = new _eSeq<byte>();
    }
  }
  
  /// <summary>
  /// Reads numBytes bytes and rebuilds a big-endian integer with assembleEightBitSeq, the
  /// counterpart of write(f, n, numBytes). Example: bytes 0x01 0x02 with numBytes=2 give 258. A
  /// short read gives endOfFile with n = 0.
  /// </summary>
  public void read(FileRef f,
                   out int n,
                   int numBytes,
                   out FileError ret) {
    _eSystem.trace("read");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    if (!f.fileReadable()) {
      ret = FileError.attribError;
      n = 0;
      return;
    }
    byte[] eightBitSeq = new byte[numBytes];
    int actualNumBytes;
    try {
      actualNumBytes = f.getFileHandle().Read(eightBitSeq, 0, numBytes);
    } catch (System.IO.IOException) {
      ret = FileError.readError;
      n = 0;
      return;
    }
    if (actualNumBytes == numBytes) {
      ret = FileError.success;
      n = assembleEightBitSeq(eightBitSeq, numBytes);
    } else {
      ret = FileError.endOfFile;
      n = 0;
    };
  }
  
  public void read(FileRef f,
                   out int i,
                   out FileError ret) {
    // Four-byte counterpart of write(f, int).
    read(f, out i, 4, out ret);
  }
  
  /// <summary>
  /// Needs all 8 bytes from one Read. A short read and an IOException both fall through to
  /// readError with r = 0.0, so end of file is not reported separately here.
  /// </summary>
  public void read(FileRef f,
                   out double r,
                   out FileError ret) {
    _eSystem.trace("read");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    try {
      byte[] bytes = new byte[8];
      if (f.getFileHandle().Read(bytes, 0, 8) == 8) {
        r = System.BitConverter.ToDouble(bytes, 0);
        ret = FileError.success;
        return;
      }
    } catch (System.IO.IOException) {
    }
    ret = FileError.readError;
    r = 0.0;
  }
  
  /// <summary>
  /// ReadByte returns -1 at end of file, which becomes endOfFile; any other value, 0 to 255, is
  /// narrowed to a byte.
  /// </summary>
  public void read(FileRef f,
                   out byte i,
                   out FileError ret) {
    _eSystem.trace("read");
    if (_eSystem.enablePre && f.IsNullHandle()) {
      throw new _xPre("0,0");//"0 .. 0 /= #&(NJlo);//null_value"
    }
    try {
      int inByte = f.getFileHandle().ReadByte();
      if (inByte == -1) {
        ret = FileError.endOfFile;
        i = 0;
      } else {
        i = (byte)inByte;
        ret = FileError.success;
      }
    } catch (System.IO.IOException) {
      ret = FileError.readError;
      i = 0;
    }
  }
  
  public _eSeq<char> getImagePath() {
    _eSystem.trace("getImagePath");
    return _eSystem._lString(sPathname);
  }
  
  /// <summary>
  /// Splits a directory path and a file name into an absolute directory ending in a separator and a
  /// bare name, after turning alternate separators into the platform separator. Returns null when
  /// resolution throws IOException or UsefulFileException.
  /// </summary>
  public FilePath normalizeFile(_eSeq<char> path,
                                _eSeq<char> fileName) {
    /*
     * An absent path corresponds to the current working directory.
     * EXCEPTION: absent path could also mean the root directory of
     *            the current drive letter.
     */
    _eSystem.trace("normalizeFile");
    // With preconditions enabled, path must be empty or end with the separator.
    if (_eSystem.enablePre && path._oHash() != 0 && pathSeparator() != path.last()) {
      throw new _xPre("0,0");//"0 .. 0 = 0 \/ path.last = pathSeparator//assert"
    }
    string stdpath;
    string stdfname;
    try {
      stdpath = _eSystem._lCsharpstring(path).Replace(System.IO.Path.AltDirectorySeparatorChar,
                                   System.IO.Path.DirectorySeparatorChar);
      stdfname = _eSystem._lCsharpstring(fileName).Replace(System.IO.Path.AltDirectorySeparatorChar,
                                      System.IO.Path.DirectorySeparatorChar);
      string sep = System.IO.Path.DirectorySeparatorChar + "";
      
      // Makes the directory absolute. A single leading separator is taken from the current root,
      // './' and other relative forms are joined to the current directory, and a double leading
      // separator or drive-letter form (x: then a separator) is kept. Example on Unix with current
      // directory /home/u: 'a/' and './a/' both become /home/u/a/.
      string stdpathFull = (stdpath.StartsWith(sep) && !stdpath.StartsWith(sep + sep)
                                                    ? System.IO.Path.GetFullPath(sep) + stdpath.Substring(1)
                                                        : (stdpath.StartsWith("." + sep)
                                                                              ? System.IO.Path.GetFullPath(".") + stdpath.Substring(1)
                                                                                  : (!stdpath.StartsWith(sep) && (stdpath.Length < 3 || stdpath[1] != ':' || stdpath[2] != System.IO.Path.DirectorySeparatorChar)
                                                                                                              ? System.IO.Path.GetFullPath(".") + sep + stdpath
                                                                                                                  : stdpath)));
      UsefulFile uf;
      // An absolute fileName in either of these forms is used as given and overrides path.
      if (stdfname.Length >= 2 && stdfname[0] == System.IO.Path.DirectorySeparatorChar && stdfname[1] == System.IO.Path.DirectorySeparatorChar ||
	        stdfname.Length >= 3 && stdfname[1] == ':' && stdfname[2] == System.IO.Path.DirectorySeparatorChar) {
	      /*
	       * is absolute path for Windows either
	       * "\\xxxx or x:/ for any two chars, EXCEPT some Cygwin /cygdrive, etc.
	       * Unfortunately file names with ":" are OK in Unix so x:/ interpretation could be wrong in
	       * some cases. Too late to tell to most languages.
	       */
	      uf = new UsefulFile(stdfname);
      } else if (stdfname.Length >= 1 && stdfname[0] == System.IO.Path.DirectorySeparatorChar) {
	      // A single leading separator anchors the name at the current root and ignores path.
	      uf = new UsefulFile(System.IO.Path.GetFullPath(sep) + stdfname.Substring(1));
      } else {
        // Otherwise the name is resolved relative to the absolute directory built above.
        uf = new UsefulFile(stdpathFull, _eSystem._lCsharpstring(fileName));
      }

    // The parent of the resolved file becomes the directory part; a null parent gives an empty
    // string, and any other value gets a trailing separator.
    string dirPath = uf.getResolvedUsefulFile().getParent();
    
    string nfdirPath = (dirPath == null
                                 ? ""
                                     : (!dirPath.EndsWith(sep)
                                                        ? (dirPath + sep)
                                                            : dirPath));
      return new FilePath(_eSystem._lString(nfdirPath),
			  _eSystem._lString(uf.getName()));
    } catch (System.IO.IOException) {
      return null; // unknown error, say unkownPath where appropriate
    } catch (UsefulFileException) {
      return null; // unknown error, say unkownPath where appropriate
    }
  }
  
  /// <summary>
  /// Returns null, not an empty sequence, when the directory cannot be read.
  /// </summary>
  public _eSeq<char> getCurrentDirectory() {
    _eSystem.trace("getCurrentDirectory");
    try {
      string s = System.IO.Directory.GetCurrentDirectory();
      return _eSystem._lString(s);
    } catch (System.IO.IOException) {
      return null;
    }
  }
  
  /// <summary>
  /// A missing directory gives directoryNotFound before any change; any exception while switching
  /// gives permError.
  /// </summary>
  public void setCurrentDirectory(_eSeq<char> path,
                                  out FileError err) {
    _eSystem.trace("setCurrentDirectory");
    string pathStr = _eSystem._lCsharpstring(path);
    if (!System.IO.Directory.Exists(pathStr)) {
      err = FileError.directoryNotFound;
      return;
    }
    try {
      System.IO.Directory.SetCurrentDirectory(pathStr);
      err = FileError.success;
    } catch (System.Exception) {
      err = FileError.permError;
    }
  }
  
	/// <summary>
	/// Windows platform ids report case-insensitive names; every other id, including unknown ones,
	/// reports case-sensitive names.
	/// </summary>
	public static bool caseSensitiveFileNames() {
    _eSystem.trace("caseSensitiveFileNames");
		System.OperatingSystem os = System.Environment.OSVersion;
		switch (os.Platform) {
    case System.PlatformID.Win32Windows:
    case System.PlatformID.Win32NT:
    case System.PlatformID.WinCE:
      return false;

    case System.PlatformID.Unix:
    case System.PlatformID.MacOSX:
    default:
      return true;
		}
  }
  
  /// <summary>
  /// '/' on Unix-like systems and '\' on Windows; fileStatus and normalizeFile compare against it.
  /// </summary>
  public static char pathSeparator() {
    _eSystem.trace("pathSeparator");
		return System.IO.Path.DirectorySeparatorChar;
  }
        
  /// <summary>
  /// Maps priorities 1 to 20 onto five .NET levels in bands of four: 1–4 Lowest, 5–8 BelowNormal,
  /// 9–12 Normal, 13–16 AboveNormal, 17–20 Highest, so 10 gives Normal. With preconditions
  /// disabled, a value outside 1–20 matches no case and leaves the priority unchanged, as does a
  /// refused change.
  /// </summary>
  public void setCurrentThreadPriority(int priority) {
    _eSystem.trace("setCurrentThreadPriority");
    if (_eSystem.enablePre) {
      _eSeq<int> range = _eSystem._oRange(1, 20);
      if (! range._ovIn(priority)) {
        throw new _xPre("0,0");//"priority in 1 .. 20//assert"
      }
    }
    System.Threading.Thread th = System.Threading.Thread.CurrentThread;
    try {
      switch (priority) {
      case 1: case 2: case 3: case 4:
        th.Priority = System.Threading.ThreadPriority.Lowest;
        break;
        
      case 5: case 6: case 7: case 8:
        th.Priority = System.Threading.ThreadPriority.BelowNormal;
        break;
        
      case 9: case 10: case 11: case 12:
        th.Priority = System.Threading.ThreadPriority.Normal;
        break;
        
      case 13: case 14: case 15: case 16:
        th.Priority = System.Threading.ThreadPriority.AboveNormal;
        break;
        
      case 17: case 18: case 19: case 20:
        th.Priority = System.Threading.ThreadPriority.Highest;
        break;
        
      }
      } catch (System.UnauthorizedAccessException) {
      // failed, leave as is
    }
    catch (System.ArgumentException) {
      // can't happen due to ranges on priority
    }
  }
  
  public void execute(_eSeq<char> command,
		      _eSeq<_eSeq<char>> args,
		      FileRef stdin,
		      FileRef stdout,
		      FileRef stderr,
		      out FileError res) {
    _eSystem.trace("execute");
    res = FileError.otherError;
  }
 
// return time since construction of this environment in milliseconds
  
  public int clock() {
    _eSystem.trace("clock");
    // Divides the tick difference by TicksPerMillisecond (10,000): 2.5 s after construction is
    // 25,000,000 ticks, so clock returns 2500.
    return (int)((System.DateTime.Now.Ticks - startTimeTicks)/System.TimeSpan.TicksPerMillisecond);
  }

  public int clocksPerSecond() {
    _eSystem.trace("clocksPerSecond");
    //return number of milliseconds per second
    return 1000;
  }
  
  /// <summary>
  /// Uses UTC; the day of week is the .NET enum value cast to int, with Sunday as 0.
  /// </summary>
  public Time getCurrentDateTime() {
    _eSystem.trace("getCurrentDateTime");
    System.DateTime now = System.DateTime.UtcNow;
    return new Time(now.Second,
		    now.Minute,
		    now.Hour,
		    (int)now.DayOfWeek,
		    now.Day,
		    now.Month,
		    now.Year);
  }
  
  /// <summary>
  /// Returns null when the variable is not set, so callers must test for null.
  /// </summary>
  public _eSeq<char> getEnvironmentVar(_eSeq<char> envVar) {
    _eSystem.trace("getEnvironmentVar");
    string s = System.Environment.GetEnvironmentVariable(_eSystem._lCsharpstring(envVar));
    if (s != null) {
      return _eSystem._lString(s);
    }
    return null;
  }
  
  /// <summary>
  /// Maps only Win32Windows, Win32NT and Unix. Every Unix id reports linux, and other ids,
  /// including MacOSX and WinCE, report unknown.
  /// </summary>
  private static OsType whichOStype() {
    System.OperatingSystem os = System.Environment.OSVersion;
    switch (os.Platform) {
    case System.PlatformID.Win32Windows:
      return OsType.windows95;
      
    case System.PlatformID.Win32NT:
      return OsType.windowsNT;
      
    case System.PlatformID.Unix:
      return OsType.linux;

    default:
      return OsType.unknown;
    }
  }
  
  public _eSeq<int> getImageVersion() {
    // Version of the entry assembly itself, selected by an empty module name.
    return getImageVersion(new _eSeq<char>());
  }

  /// <summary>
  /// An empty name or the entry assembly's own name selects that assembly's version; otherwise the
  /// first referenced assembly with exactly that name is used. With no entry assembly or no match,
  /// new _eSeq&lt;int&gt;(0) is returned.
  /// </summary>
  public _eSeq<int> getImageVersion(_eSeq<char> moduleName) {
    _eSystem.trace("getImageVersion");
    System.Version v = null;
    System.Reflection.Assembly myapp = System.Reflection.Assembly.GetEntryAssembly();
    if (myapp != null) {
      string sysModName = _eSystem._lCsharpstring(moduleName);
      System.Reflection.AssemblyName myappName = myapp.GetName();
      if (sysModName.Length == 0 || sysModName == myappName.Name) {
        v = myappName.Version;
      } else {
        System.Reflection.AssemblyName[] anames = myapp.GetReferencedAssemblies();
        foreach (var aname in anames) {
          if (sysModName == aname.Name) {
            v = aname.Version;
            break;
          }
        }
      }
    }
    if (v == null)
      return new _eSeq<int>(0);
    // Components are appended as Major, Minor, Revision, Build, so Revision comes before Build,
    // unlike System.Version's own Major.Minor.Build.Revision order.
    return new _eSeq<int>().
			 _lAppend(v.Major,
				  v.Minor,
				  v.Revision,
				  v.Build);
  }
  
  public int getMemoryUsed() {
    _eSystem.trace("getMemoryUsed");
    return 0;
  }
  
  public _eSeq<char> getRuntimeLanguage() {
    return _eSystem._lString("c#");
  }
  
  public void garbageCollect() {
    _eSystem.trace("garbageCollect");
    System.GC.Collect();
  }
  
  /// <summary>
  /// MajorRevision and MinorRevision are the high and low 16 bits of the OS version's Revision.
  /// </summary>
  public OsInfo getOsInfo() {
    _eSystem.trace("getOsInfo");
    System.Version v = System.Environment.OSVersion.Version;
    return new OsInfo(whichOStype(),
		      v.Major, v.Minor,
		      v.MajorRevision, v.MinorRevision);
  }
  
  public void setMaxCheckNestLevel(int level) {
    _eSystem.trace("setMaxCheckNestLevel");
    // Writes a static _eSystem field, so the limit applies to the whole process, not just to this
    // environment.
    _eSystem.maxCheckNesting = level;
  }
  
  /// <summary>
  /// Each DebugType value switches one static flag on _eSystem; values not listed reach the default
  /// and change nothing. Turning off preConditions also turns off the _xPre checks made by this
  /// class's file methods.
  /// </summary>
  public void setRuntimeOptionState(DebugType debOpt,
				    bool state) {
    _eSystem.trace("setRuntimeOptionState");
    switch (debOpt) {
    default: return;
    case DebugType.preConditions : _eSystem.enablePre = state;
      return;
      
    case DebugType.postConditions : _eSystem.enablePost = state;
      return;
      
    case DebugType.loopInvariants : _eSystem.enableLoopInvariant = state;
      return;
      
    case DebugType.loopVariants :
      _eSystem.enableLoopDecrease = state;
      return;
      
    case DebugType.specVariants :
      _eSystem.enableSpecDecrease = state;
      return;
      
    case DebugType.impVariants :
      _eSystem.enableImpDecrease = state;
      return;
      
    case DebugType.embAsserts :
      _eSystem.enableEmbeddedAssert = state;
      return;
      
    case DebugType.postAsserts :
      _eSystem.enablePostAssert = state;
      return;
      
    case DebugType.lastChoices :
      _eSystem.enableLastChoice = state;
      return;
      
    case DebugType.classInvariants :
      _eSystem.enableClassInvariantItem = state;
      return;
      
    case DebugType.constraints :
      _eSystem.enableConstraint = state;
      return;
    }
  }
  
  /// <summary>
  /// Applies the same state to each member, indexing from 0 up to _oHash() and advancing with
  /// _eSystem._oSucc; an empty set changes nothing.
  /// </summary>
  public void setRuntimeOptionsState(_eSet<DebugType> debOpt,
				     bool state) {
    _eSystem.trace("setRuntimeOptionsState");
    int limit = debOpt._oHash();
    for (int lcv=0; lcv != limit; lcv = _eSystem._oSucc(lcv)) {
      setRuntimeOptionState(debOpt._oIndex(lcv), state);
    }
  }
  
  public void setRuntimeOption(DebugType debOpt) {
    _eSystem.trace("setRuntimeOption");
    setRuntimeOptionState(debOpt, true);
  }
  
  /// <summary>
  /// Turns on every option in the set through setRuntimeOption.
  /// </summary>
  public void setRuntimeOptions(_eSet<DebugType> debOpts) {
    _eSystem.trace("setRuntimeOptions");
    int limit = debOpts._oHash();
    for (int lcv=0; lcv != limit; lcv = _eSystem._oSucc(lcv)) {
      setRuntimeOption(debOpts._oIndex(lcv));
    }
  }
  
  public void clrRuntimeOption(DebugType debOpt) {
    _eSystem.trace("clrRuntimeOption");
    setRuntimeOptionState(debOpt, false);
  }
  
  /// <summary>
  /// Turns off every option in the set through clrRuntimeOption.
  /// </summary>
  public void clrRuntimeOptions(_eSet<DebugType> debOpts) {
    _eSystem.trace("clrRuntimeOptions");
    int limit = debOpts._oHash();
    for (int lcv=0; lcv != limit; lcv = _eSystem._oSucc(lcv)) {
      clrRuntimeOption(debOpts._oIndex(lcv));
    }
  }
  
  public void startProfiling() {
    _eSystem.trace("startProfiling");
  }
  
  public void profile(FileRef f,
                      out FileError ret) {
    _eSystem.trace("profile");
    ret = FileError.otherError;
  }
  
  /// <summary>
  /// Copies the DateTime's calendar fields as given, seconds first, with no time-zone conversion,
  /// so callers pass UTC values; sub-second parts are dropped.
  /// </summary>
  private Time CsharpToPerfectTime(System.DateTime dt) {
    return new Time(dt.Second,
		    dt.Minute,
		    dt.Hour,
		    (int)dt.DayOfWeek,
		    dt.Day,
		    dt.Month,
		    dt.Year);
  }
  
  /// <summary>
  /// Rebuilds a DateTime from year down to seconds, ignoring the day of week; invalid field values
  /// make the constructor throw ArgumentOutOfRangeException.
  /// </summary>
  private System.DateTime PerfectToCsharpTime(Time t) {
    return new System.DateTime(t.year,
		     t.month,
		     t.date,
		     t.hours,
		     t.minutes,
		     t.seconds);
  }
}

}
