using System.Collections.Generic;
using System.IO;
using Ralroza;
using Xunit;
using Environment = Ralroza.Environment;

// The runtime check flags of _eSystem and the console are shared by the whole process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Support {
  public static _eSeq<char> Str(string s) {
    return _eSystem._lString(s);
  }

  /// <summary>
  /// Goes through the value's own toString, so it shows the runtime's text form.
  /// </summary>
  public static string Cs(_eAny x) {
    return _eSystem._lCsharpstring(x.toString());
  }

  public static _eSeq<int> Seq(IEnumerable<int> xs) {
    _eSeq<int> s = new _eSeq<int>();
    foreach (int x in xs)
      s._iz_append(x);
    return s;
  }

  public static List<int> List(_eSeq<int> s) {
    List<int> l = new List<int>();
    for (int i = 0; i < s._oHash(); i++)
      l.Add(s._oIndex(i));
    return l;
  }

  // Runs the action with one runtime check turned on through Environment
  public static void Checking(DebugType check, System.Action action) {
    Environment env = new Environment("");
    env.setRuntimeOption(check);
    // The finally clears the check even when the action throws, so later tests run without it.
    try {
      action();
    } finally {
      env.clrRuntimeOption(check);
    }
  }

  public static string TempDir() {
    string dir = Path.Combine(Path.GetTempPath(), "ralroza-" + Path.GetRandomFileName());
    Directory.CreateDirectory(dir);
    return dir;
  }
}

// A test class whose files live in a new folder of their own
public abstract class InTempDir {
  protected readonly Environment env = new Environment("/opt/app/program");
  /// <summary>
  /// xUnit makes a new instance for each test, so every test gets a folder of its own.
  /// </summary>
  protected readonly string dir = Support.TempDir();

  protected _eSeq<char> In(string name) {
    return Support.Str(Path.Combine(dir, name));
  }

  /// <summary>
  /// The cast throws if open yields an error value instead of a FileRef.
  /// </summary>
  protected FileRef Open(string name, _eSet<FileModeType> mode) {
    _eAny f;
    env.open(In(name), mode, out f);
    return (FileRef)f;
  }
}
