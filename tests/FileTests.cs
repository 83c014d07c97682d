/*
 * Exercises the file side of Environment in a scratch directory: text and binary values written
 * and read back, open modes, file status and times, moving, deleting and making directories, path
 * normalization and the current directory. Most calls report through a FileError out parameter,
 * which the test inspects after the call. Failed opens and status queries return an
 * _eEnum<FileError> in place of a FileRef or FileStats.
 */
using System;
using System.IO;
using Ralroza;
using Xunit;
using static Support;
using Environment = Ralroza.Environment;
using FileMode = Ralroza.FileMode;

public class FileTests : InTempDir {
  [Fact]
  public void AFileWrittenIsReadBack() {
    FileError e;
    FileRef f = Open("data", FileMode.create());
    env.print(f, Str("first line\n"), out e);
    env.print(f, 'x', out e);
    env.print(f, Str("\r\nsecond\n"), out e);
    env.write(f, 513, 2, out e);
    env.write(f, 70000, out e);
    env.write(f, 0.5, out e);
    env.write(f, (byte)9, out e);
    env.write(f, new _eSeq<byte>()._lAppend(4, 5), out e);
    env.flush(f, out e);
    int pos;
    env.tell(f, out pos, out e);
    // The 38 bytes add up as 11 + 1 + 9 for the text, 2 for 513 at width 2, 4 for 70000, 8 for
    // 0.5, 1 for the byte and 2 for the sequence. So an int written without a width takes four
    // bytes and a real takes eight.
    Assert.Equal(38, pos);
    env.close(f, out e);
    Assert.Equal(FileError.success, e);

    f = Open("data", FileMode.read());
    _eSeq<char> line;
    env.readLine(f, out line, out e);
    Assert.Equal("first line", _eSystem._lCsharpstring(line));
    // The "\r\n" written after 'x' ends that line as a single terminator, so the next readLine
    // returns "second" with no empty line between.
    env.readLine(f, out line, out e);
    Assert.Equal("x", _eSystem._lCsharpstring(line));
    env.readLine(f, out line, out e);
    Assert.Equal("second", _eSystem._lCsharpstring(line));
    int n;
    // The width given when reading must match the width used when 513 was written.
    env.read(f, out n, 2, out e);
    Assert.Equal(513, n);
    env.read(f, out n, out e);
    Assert.Equal(70000, n);
    double r;
    env.read(f, out r, out e);
    Assert.Equal(0.5, r);
    byte b;
    env.read(f, out b, out e);
    Assert.Equal(9, b);
    _eSeq<byte> bytes;
    env.read(f, out bytes, 2, out e);
    Assert.True(bytes.Equals(new _eSeq<byte>()._lAppend(4, 5)));
    // All 38 bytes have been consumed, so a further byte read and a readLine both report
    // endOfFile.
    env.read(f, out b, out e);
    Assert.Equal(FileError.endOfFile, e);
    env.readLine(f, out line, out e);
    Assert.Equal(FileError.endOfFile, e);

    // Offset 6 skips "first ", so scanning four characters yields "line" and the next character is
    // the newline.
    env.seek(f, 6, out e);
    env.scan(f, out line, 4, out e);
    Assert.Equal("line", _eSystem._lCsharpstring(line));
    char c;
    env.scan(f, out c, out e);
    Assert.Equal('\n', c);
    env.rewind(f, out e);
    env.readLine(f, out line, out e);
    Assert.Equal("first line", _eSystem._lCsharpstring(line));
    // fastForward moves to the end, where tell equals fileSize.
    env.fastForward(f, out e);
    env.tell(f, out pos, out e);
    int size;
    env.fileSize(f, out size, out e);
    Assert.Equal(38, pos);
    Assert.Equal(38, size);
    // At the end of the file, scanning a character or a string reports endOfFile, but reading a
    // real reports readError.
    env.scan(f, out c, out e);
    Assert.Equal(FileError.endOfFile, e);
    env.scan(f, out line, 1, out e);
    Assert.Equal(FileError.endOfFile, e);
    env.read(f, out r, out e);
    Assert.Equal(FileError.readError, e);
    env.close(f, out e);
  }

  [Fact]
  public void ModesDecideWhatAnOpenFileAllows() {
    FileError e;
    _eAny missing;
    // Opening a missing file for reading yields the wrapped fileNotFound value instead of a
    // FileRef.
    env.open(In("missing"), FileMode.read(), out missing);
    Assert.Equal(new _eEnum<FileError>(FileError.fileNotFound), missing);
    FileRef f = Open("log", FileMode.create());
    _eSeq<char> line;
    // A file opened only with create cannot be read, and readLine reports attribError.
    env.readLine(f, out line, out e);
    Assert.Equal(FileError.attribError, e);
    env.print(f, Str("one\n"), out e);
    env.close(f, out e);
    f = Open("log", FileMode.append());
    env.print(f, Str("two\n"), out e);
    env.close(f, out e);
    // With append and read together, the position starts at the end, after the 8 bytes of "one\n"
    // and "two\n". A rewind is needed before reading from the start.
    f = Open("log", new _eSet<FileModeType>()._lAppend(FileModeType.append, FileModeType.read));
    int pos;
    env.tell(f, out pos, out e);
    Assert.Equal(8, pos);
    env.rewind(f, out e);
    env.readLine(f, out line, out e);
    Assert.Equal("one", _eSystem._lCsharpstring(line));
    env.close(f, out e);
    // Append kept the first line, so the file holds both lines in order.
    Assert.Equal("one\ntwo\n", File.ReadAllText(Path.Combine(dir, "log")));
    f = Open("log", FileMode.read());
    int n;
    // The file holds exactly 8 bytes, so an 8-byte read takes all of them and the following 1-byte
    // read hits endOfFile.
    env.read(f, out n, 8, out e);
    env.read(f, out n, 1, out e);
    Assert.Equal(FileError.endOfFile, e);
    env.close(f, out e);
  }

  [Fact]
  public void FileStatusTellsFilesDirectoriesAndMissingOnes() {
    File.WriteAllText(Path.Combine(dir, "f"), "12345");
    // fileValid is true for a regular file and false for a directory.
    Assert.True(env.fileValid(In("f")));
    Assert.False(env.fileValid(Str(dir)));
    FileStats file = (FileStats)env.fileStatus(In("f"));
    Assert.Equal(5, file.size);
    Assert.True(file.attribs._ovIn(FileAttribute.read) && file.attribs._ovIn(FileAttribute.write));
    Assert.False(file.attribs._ovIn(FileAttribute.directory));
    // A trailing separator names the directory, whose reported size is 0.
    FileStats folder = (FileStats)env.fileStatus(Str(dir + "/"));
    Assert.True(folder.attribs._ovIn(FileAttribute.directory));
    Assert.Equal(0, folder.size);
    // For a missing name, the trailing separator decides the error: fileNotFound without it and
    // directoryNotFound with it. An empty name also gives fileNotFound.
    Assert.Equal(new _eEnum<FileError>(FileError.fileNotFound), env.fileStatus(In("none")));
    Assert.Equal(new _eEnum<FileError>(FileError.directoryNotFound), env.fileStatus(In("none/")));
    Assert.Equal(new _eEnum<FileError>(FileError.fileNotFound), env.fileStatus(Str("")));
    Assert.True(((FileStats)env.fileStatus(Str("/"))).attribs._ovIn(FileAttribute.directory));
    Time t = new Time(30, 20, 10, 0, 15, 3, 2020);
    FileError e;
    // After the times are forced, fileStatus reports the same Time as lastModified. A missing file
    // gives fileNotFound, and a null time gives attribError.
    env.forceFileTime(In("f"), t, t, out e);
    Assert.Equal(FileError.success, e);
    Assert.True(t.Equals(((FileStats)env.fileStatus(In("f"))).lastModified));
    env.forceFileTime(In("none"), t, t, out e);
    Assert.Equal(FileError.fileNotFound, e);
    env.forceFileTime(In("f"), null, t, out e);
    Assert.Equal(FileError.attribError, e);
  }

  [Fact]
  public void MoveDeleteAndMakeDirectory() {
    FileError e;
    File.WriteAllText(Path.Combine(dir, "a"), "a");
    File.WriteAllText(Path.Combine(dir, "b"), "b");
    // Moving a file onto itself is a fileSpecError even when overwriting is allowed.
    env.move(In("a"), In("a"), true, out e);
    Assert.Equal(FileError.fileSpecError, e);
    // An existing target is kept unless the third argument is true. In that case it takes the
    // source's contents and the source disappears.
    env.move(In("a"), In("b"), false, out e);
    Assert.Equal(FileError.attribError, e);
    env.move(In("a"), In("b"), true, out e);
    Assert.Equal(FileError.success, e);
    Assert.Equal("a", File.ReadAllText(Path.Combine(dir, "b")));
    Assert.False(env.fileValid(In("a")));
    env.move(In("a"), In("c"), false, out e);
    Assert.Equal(FileError.fileNotFound, e);
    // makeDirectory also creates the missing intermediate directory.
    env.makeDirectory(In("sub/deeper"), out e);
    Assert.Equal(FileError.success, e);
    Assert.True(Directory.Exists(Path.Combine(dir, "sub", "deeper")));
    // Moving a directory is refused with otherError, and creating a directory below a regular file
    // gives createError.
    env.move(In("sub"), In("c"), false, out e);
    Assert.Equal(FileError.otherError, e);
    env.makeDirectory(In("b/sub"), out e);
    Assert.Equal(FileError.createError, e);
    env.delete(In("b"), out e);
    Assert.Equal(FileError.success, e);
    // A second delete of the same name reports fileNotFound.
    env.delete(In("b"), out e);
    Assert.Equal(FileError.fileNotFound, e);
  }

  [Fact]
  public void NormalizeFileResolvesDotsAgainstThePath() {
    // The expected paths below assume '/' as the separator and case-sensitive names.
    char sep = Environment.pathSeparator();
    Assert.Equal('/', sep);
    Assert.True(Environment.caseSensitiveFileNames());
    // The second argument is resolved against the first. ".." drops the last directory, "." is
    // dropped, and an absolute second argument ignores the first.
    Assert.Equal("/a/c.txt", Cs(env.normalizeFile(Str("/a/b/"), Str("../c.txt"))));
    Assert.Equal("/a/b/c.txt", Cs(env.normalizeFile(Str("/a/./b/"), Str("./c.txt"))));
    Assert.Equal("/d/c.txt", Cs(env.normalizeFile(Str("/a/b/"), Str("/d/c.txt"))));
    // An empty path stands for the current directory.
    Assert.Equal(Path.Combine(Directory.GetCurrentDirectory(), "c.txt"), Cs(env.normalizeFile(new _eSeq<char>(), Str("c.txt"))));
    // Climbing above the root gives null rather than an error code.
    Assert.Null(env.normalizeFile(Str("/"), Str("../../c.txt")));
    // Inside Checking with preconditions enabled, a path that does not end in a separator throws
    // _xPre.
    Checking(DebugType.preConditions, () =>
      Assert.Throws<_xPre>(() => env.normalizeFile(Str("/a"), Str("c.txt"))));
  }

  [Fact]
  public void TheCurrentDirectoryIsReadAndSet() {
    // The current directory belongs to the whole process, so finally restores it even when an
    // assertion fails. Otherwise later tests in the process would run in the scratch directory.
    string before = Directory.GetCurrentDirectory();
    FileError e;
    try {
      env.setCurrentDirectory(Str(dir), out e);
      Assert.Equal(FileError.success, e);
      // getCurrentDirectory returns the full form of the path that was set; setting a missing
      // directory gives directoryNotFound.
      Assert.Equal(Path.GetFullPath(dir), _eSystem._lCsharpstring(env.getCurrentDirectory()));
      env.setCurrentDirectory(In("none"), out e);
      Assert.Equal(FileError.directoryNotFound, e);
    } finally {
      Directory.SetCurrentDirectory(before);
    }
  }
}
