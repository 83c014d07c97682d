/*
 * Checks character encoders and decoders, the byte, number and real forms of input and output
 * streams, and storing and loading objects through _eStorable. Streams wrap either a MemoryStream
 * or a file in the scratch directory, and each read or write reports through a FileError out
 * parameter. Loading checks the stored version against a minimum and maximum. When the version or
 * the data is wrong, it returns a SerialError instead of the object.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Ralroza;
using Xunit;
using static Support;
using FileMode = Ralroza.FileMode;

public class StreamTests : InTempDir {
  /// <summary>
  /// Reads count characters one at a time through the decoder and ignores the error, so callers ask
  /// for no more characters than the bytes hold.
  /// </summary>
  static string Decode(_eInputStream ins, CharDecoder decoder, int count) {
    string s = "";
    FileError e;
    for (int i = 0; i < count; i++) {
      char c;
      ins.read(out c, decoder, out e);
      s += c;
    }
    return s;
  }

  [Fact]
  public void EncodingsAreFoundByName() {
    // The empty name is accepted along with the three named encodings; an unknown name gives a
    // null encoder and a null decoder.
    foreach (string name in new[] { "", "default", "ascii", "utf8" }) {
      Assert.True(CharEncoderDecoder.isRecognisedEncoding(Str(name)));
      Assert.NotNull(CharEncoderDecoder.getEncoder(Str(name)));
      Assert.NotNull(CharEncoderDecoder.getDecoder(Str(name)));
    }
    Assert.Null(CharEncoderDecoder.getEncoder(Str("latin9")));
    Assert.Null(CharEncoderDecoder.getDecoder(Str("latin9")));
  }

  [Fact]
  public void EncodersTurnCharactersIntoBytes() {
    CharEncoder utf8 = CharEncoderDecoder.getEncoder(Str("utf8"));
    Assert.Equal(new[] { 0x41 }, List(Bytes(utf8.encode('A'))));
    // UTF-8 takes one, two or three bytes depending on the character.
    Assert.Equal(new[] { 0xC3, 0xA9 }, List(Bytes(utf8.encode('é'))));
    Assert.Equal(new[] { 0xE2, 0x82, 0xAC }, List(Bytes(utf8.encode('€'))));
    // A character the encoding cannot hold becomes 127 under ascii and '?' under the empty-named
    // encoder. default writes é as the single byte 0xE9.
    Assert.Equal(new[] { 127 }, List(Bytes(CharEncoderDecoder.getEncoder(Str("ascii")).encode('é'))));
    Assert.Equal(new[] { 0xE9 }, List(Bytes(CharEncoderDecoder.getEncoder(Str("default")).encode('é'))));
    Assert.Equal(new[] { (int)'?' }, List(Bytes(CharEncoderDecoder.getEncoder(Str("")).encode('€'))));
  }

  static _eSeq<int> Bytes(_eSeq<byte> b) {
    return Seq(Enumerable.Range(0, b._oHash()).Select(i => (int)b._oIndex(i)));
  }

  [Fact]
  public void Utf8TextWrittenThroughAFileStreamReadsBackThroughItsDecoder() {
    FileError e;
    FileRef f = Open("text", FileMode.create());
    _eFileOutputStream os = new _eFileOutputStream(f, env);
    foreach (char c in "hé€")
      os.write(c, CharEncoderDecoder.getEncoder(Str("utf8")), out e);
    os.close(out e);
    Assert.Equal(FileError.success, e);
    _eFileInputStream ins = new _eFileInputStream(Open("text", FileMode.read()), env);
    Assert.Equal("hé€", Decode(ins, CharEncoderDecoder.getDecoder(Str("utf8")), 3));
  }

  [Fact]
  public void DecodersReplaceBrokenSequencesAndSkipByteOrderMarks() {
    MemoryStream bytes = new MemoryStream(new byte[] { 0xEF, 0xBB, 0xBF, 0x61, 0xC3, 0x28, 0x80, 0xF8, 0xF0, 0x9F, 0x98, 0x80, 0x62 });
    // Six characters come from thirteen bytes: the leading byte-order mark gives no character, and
    // broken sequences become U+FFFD. The latin and ascii cases below also read fewer characters
    // than bytes.
    Assert.Equal("a\uFFFD\uFFFD\uFFFD\uFFFDb", Decode(new _eStandardInputStream(bytes), new _n_UTF8_Decoder(), 6));
    MemoryStream latin = new MemoryStream(new byte[] { 0xE9, 0x00, 0x41 });
    Assert.Equal("éA", Decode(new _eStandardInputStream(latin), CharEncoderDecoder.getDecoder(Str("default")), 2));
    MemoryStream ascii = new MemoryStream(new byte[] { 0xE9, 0x41 });
    Assert.Equal("A", Decode(new _eStandardInputStream(ascii), CharEncoderDecoder.getDecoder(Str("ascii")), 1));
  }

  [Fact]
  public void TheOtherVersionsEncodersAndDecodersWorkLikeTheTablesOnes() {
    CharEncoder utf8 = CharEncoderDecoder.getEncoder(Str("utf8"));
    foreach (char c in "hé€")
      Assert.Equal(List(Bytes(utf8.encode(c))), List(Bytes(new _n__UTF8_Encoder().encode(c))));
    MemoryStream bytes = new MemoryStream(new byte[] { 0x68, 0x80, 0xC3, 0xA9, 0xE2, 0x82, 0xAC, 0xF0, 0x9F, 0x98, 0x80 });
    Assert.Equal("hé€\uFFFD", Decode(new _eStandardInputStream(bytes), new _n__UTF8_Decoder(), 4));
    MemoryStream letters = new MemoryStream(new byte[] { 0x75, 0x7A, 0x75, 0x7A });
    // Both decoders read from the same MemoryStream, so the second one continues where the first
    // stopped and gets the last two bytes.
    Assert.Equal("uz", Decode(new _eStandardInputStream(letters), new _n__AsciiDecoder(), 2));
    Assert.Equal("uz", Decode(new _eStandardInputStream(letters), new _n__DefaultDecoder(), 2));
  }

  [Fact]
  public void StreamsCarryBytesNumbersAndRealsUntilTheEnd() {
    FileError e;
    MemoryStream memory = new MemoryStream();
    _eStandardOutputStream os = new _eStandardOutputStream(memory);
    os.write((byte)7, out e);
    os.write(new _eSeq<byte>()._lAppend(1, 2), out e);
    // 66000 at width 3 is written high byte first: 66000 = 1·65536 + 1·256 + 208, which gives the
    // bytes 1, 1, 208 checked below.
    os.write(66000, 3, out e);
    os.write(-1.25, out e);
    os.flush(out e);
    Assert.Equal(FileError.success, e);
    Assert.Equal(new byte[] { 7, 1, 2, 1, 1, 208 }, memory.ToArray().Take(6));
    _eStandardInputStream ins = new _eStandardInputStream(new MemoryStream(memory.ToArray()));
    byte b;
    ins.read(out b, out e);
    Assert.Equal(7, b);
    _eSeq<byte> two;
    ins.read(out two, 2, out e);
    Assert.Equal(new[] { 1, 2 }, List(Bytes(two)));
    int n;
    ins.read(out n, 3, out e);
    Assert.Equal(66000, n);
    double r;
    ins.read(out r, out e);
    Assert.Equal(-1.25, r);
    ins.read(out b, out e);
    Assert.Equal(FileError.endOfFile, e);
    // A 4-byte read at the end reports endOfFile and leaves n at 0.
    ins.read(out n, 4, out e);
    Assert.Equal(FileError.endOfFile, e);
    Assert.Equal(0, n);
    // The environment's standard output and error streams flush without error.
    env.stdOut().flush(out e);
    Assert.Equal(FileError.success, e);
    env.stdErr().flush(out e);
    Assert.Equal(FileError.success, e);
  }

  /// <summary>
  /// Builds a fresh 100-entry map on each call, so stored and loaded copies are compared with an
  /// independent one.
  /// </summary>
  static _eMap<int, _eSeq<char>> Stored() {
    _eMap<int, _eSeq<char>> m = new _eMap<int, _eSeq<char>>();
    for (int i = 0; i < 100; i++)
      m._ir_append(i, null, Str("value " + i));
    return m;
  }

  void Store(string name, int version) {
    FileError e;
    SerialError err;
    FileRef f = Open(name, FileMode.create());
    // On success _lStoreObject leaves its SerialError null.
    _eStorable._lStoreObject(Stored(), env, new _eFileOutputStream(f, env), version, out err);
    env.close(f, out e);
    Assert.Null(err);
  }

  _eAny Load(string name, int min, int max) {
    FileError e;
    FileRef f = Open(name, FileMode.read());
    // Returns either the loaded object or a SerialError, both as _eAny; the file is closed in
    // either case.
    _eAny loaded = _eStorable._lLoadObject(env, new _eFileInputStream(f, env), min, max);
    env.close(f, out e);
    return loaded;
  }

  [Fact]
  public void AStoredObjectLoadsBackEqual() {
    Store("map", 3);
    Assert.True(Stored().Equals(Load("map", 3, 3)));
    // Any range that includes the stored version 3 loads the same map.
    Assert.True(Stored().Equals(Load("map", 1, 5)));
  }

  [Fact]
  public void LoadingOutsideTheVersionRangeOrFromAnotherFileGivesASerialError() {
    Store("map", 3);
    // Ranges above or below the stored version give userVersionError.
    Assert.Equal(SerialErrorType.userVersionError, ((SerialError)Load("map", 4, 9)).type);
    Assert.Equal(SerialErrorType.userVersionError, ((SerialError)Load("map", 0, 2)).type);
    File.WriteAllText(Path.Combine(dir, "plain"), "This file holds no stored object, only some text.");
    // Text with no header, or a header cut off after 30 bytes, gives streamError. A file missing
    // its last 40 bytes gives unspecifiedError instead.
    Assert.Equal(SerialErrorType.streamError, ((SerialError)Load("plain", 0, 9)).type);
    byte[] stored = File.ReadAllBytes(Path.Combine(dir, "map"));
    File.WriteAllBytes(Path.Combine(dir, "header"), stored.Take(30).ToArray());
    Assert.Equal(SerialErrorType.streamError, ((SerialError)Load("header", 0, 9)).type);
    File.WriteAllBytes(Path.Combine(dir, "body"), stored.Take(stored.Length - 40).ToArray());
    Assert.Equal(SerialErrorType.unspecifiedError, ((SerialError)Load("body", 0, 9)).type);
    FileError e;
    _eFileOutputStream other = new _eFileOutputStream(Open("other", FileMode.create()), env);
    // A valid header followed by an object of another type gives unspecifiedError, and
    // NotStored.loaded must stay false, so no NotStored object may have been deserialized.
    _eStreamHeader.write(other, 3, out e);
#pragma warning disable SYSLIB0011
    // getCsharpStream exposes the underlying stream, so the serialized object follows the header
    // directly.
    new BinaryFormatter().Serialize(other.getCsharpStream(), new NotStored());
#pragma warning restore SYSLIB0011
    other.close(out e);
    Assert.Equal(SerialErrorType.unspecifiedError, ((SerialError)Load("other", 0, 9)).type);
    Assert.False(NotStored.loaded);
  }

  // An object of a type that no stored Perfect object holds; it marks when it is loaded
  [System.Serializable]
  public class NotStored {
    /// <summary>
    /// Stays false unless a NotStored object is rebuilt by deserialization.
    /// </summary>
    public static bool loaded;
    /// <summary>
    /// OnDeserialized makes the runtime call this method after an object of this type has been
    /// deserialized.
    /// </summary>
    [OnDeserialized]
    void Loaded(StreamingContext context) {
      loaded = true;
    }
  }
}
