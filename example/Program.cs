// What a generated program does with the library: build collections, print them,
// store a map in the file named on the command line and load it back.
using Ralroza;

public static class Program {
  public static int Main(string[] args) {
    Environment env = new Environment(System.Environment.ProcessPath);
    // Exactly one argument, the file name, is accepted; anything else prints the usage line and
    // exits with status 2.
    if (args.Length != 1) {
      env.printStdErr(_eSystem._lString("usage: Example <file>\n"));
      return 2;
    }
    _eSeq<int> seq = new _eSeq<int>()._lAppend(3, 1, 2);
    // ran() gives the set of the sequence's values, so set holds 1, 2, 3 and 4.
    _eSet<int> set = seq.ran().append(4);
    // Keys and values are paired by position: 3 maps to "three", 1 to "one" and 2 to "two".
    _eMap<int, _eSeq<char>> map = new _eMap<int, _eSeq<char>>(seq, null,
      new _eSeq<_eSeq<char>>()._lAppend(_eSystem._lString("three"), _eSystem._lString("one"), _eSystem._lString("two")));
    env.print(seq.toString().append('\n'));
    env.print(set.toString().append('\n'));
    env.print(map.toString().append('\n'));

    _eSeq<char> fileName = _eSystem._lString(args[0]);
    _eAny opened;
    FileError err;
    // open reports through its out value: a FileRef on success, otherwise an error value, which is
    // printed before exiting with status 1.
    env.open(fileName, FileMode.create(), out opened);
    if (!(opened is FileRef)) {
      env.printStdErr(opened.toString().append('\n'));
      return 1;
    }
    SerialError serr;
    // The map is stored with version 1, so the load below must be given a version range that
    // includes 1.
    _eStorable._lStoreObject(map, env, new _eFileOutputStream((FileRef)opened, env), 1, out serr);
    env.close((FileRef)opened, out err);

    env.open(fileName, FileMode.read(), out opened);
    _eAny loaded = _eStorable._lLoadObject(env, new _eFileInputStream((FileRef)opened, env), 1, 1);
    env.close((FileRef)opened, out err);
    env.print(_eSystem._lString("loaded ")._oPlusPlus(loaded.toString()).append('\n'));
    env.print(_eSystem._lString(map.Equals(loaded) ? "equal\n" : "not equal\n"));
    return 0;
  }
}
