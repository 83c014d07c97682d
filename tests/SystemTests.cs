/*
 * Exercises the Environment facade against the real process: console output and input, clock and
 * date, environment variables, image and OS details, runtime check flags, and the text of the
 * failure exceptions. Console redirection and check flags are both process-wide, so tests that
 * change them put the old state back in finally blocks; a leaked flag would make unrelated tests
 * throw.
 */
using System;
using System.IO;
using System.Linq;
using Ralroza;
using Xunit;
using static Support;
using Environment = Ralroza.Environment;

public class SystemTests {
  readonly Environment env = new Environment("/opt/app/program");

  [Fact]
  public void TheConsolePrintsAndReadsLines() {
    // The real streams are saved so the finally block can restore them even when an assertion
    // fails.
    TextWriter stdout = Console.Out, stderr = Console.Error;
    TextReader stdin = Console.In;
    StringWriter output = new StringWriter(), errors = new StringWriter();
    try {
      Console.SetOut(output);
      Console.SetError(errors);
      Console.SetIn(new StringReader("typed\n"));
      Environment console = new Environment("/opt/app/program");
      console.print(Str("hello "));
      console.print('!');
      console.printStdErr(Str("oops"));
      _eSeq<char> line;
      FileError e;
      console.readLine(out line, out e);
      // readLine drops the trailing newline of "typed\n" and reports success.
      Assert.Equal("typed", _eSystem._lCsharpstring(line));
      Assert.Equal(FileError.success, e);
      // Once the reader is exhausted, the result is otherError rather than endOfFile, with an
      // empty line.
      console.readLine(out line, out e);
      Assert.Equal(FileError.otherError, e);
      Assert.Equal(0, line._oHash());
    } finally {
      Console.SetOut(stdout);
      Console.SetError(stderr);
      Console.SetIn(stdin);
    }
    // This is checked after the console is restored. print adds no newline, so the string and the
    // char run together as "hello !".
    Assert.Equal("hello !", output.ToString());
    Assert.Equal("oops", errors.ToString());
  }

  [Fact]
  public void SystemInformation() {
    // With 1000 clocks per second, clock counts milliseconds. The 20 ms sleep is allowed anything
    // from 15 to 5000 to absorb timer slack.
    Assert.Equal(1000, env.clocksPerSecond());
    int start = env.clock();
    System.Threading.Thread.Sleep(20);
    Assert.InRange(env.clock() - start, 15, 5000);
    Time now = env.getCurrentDateTime();
    DateTime utc = DateTime.UtcNow;
    Assert.Equal(utc.Year, now.year);
    // day follows DayOfWeek numbering, so Sunday is 0.
    Assert.Equal((int)utc.DayOfWeek, now.day);
    System.Environment.SetEnvironmentVariable("RALROZA_TEST_VAR", "value");
    Assert.Equal("value", _eSystem._lCsharpstring(env.getEnvironmentVar(Str("RALROZA_TEST_VAR"))));
    // An unset variable yields null, not an empty sequence.
    Assert.Null(env.getEnvironmentVar(Str("RALROZA_TEST_UNSET")));
    // The image path is the string passed to the constructor.
    Assert.Equal("/opt/app/program", _eSystem._lCsharpstring(env.getImagePath()));
    Assert.Equal("c#", _eSystem._lCsharpstring(env.getRuntimeLanguage()));
    Version entry = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
    // The parts come back as Major, Minor, Revision, Build, with Revision ahead of Build. An
    // unknown module name gives the single value 0.
    Assert.Equal(new[] { entry.Major, entry.Minor, entry.Revision, entry.Build }, List(env.getImageVersion()));
    Assert.Equal(new[] { 0 }, List(env.getImageVersion(Str("no.such.module"))));
    // A priority of 12 leaves the thread at Normal. After garbageCollect, getMemoryUsed reports 0.
    env.setCurrentThreadPriority(12);
    Assert.Equal(System.Threading.ThreadPriority.Normal, System.Threading.Thread.CurrentThread.Priority);
    env.garbageCollect();
    Assert.Equal(0, env.getMemoryUsed());
  }

  [Fact]
  public void OsInfoCarriesTheVersionOfTheSystem() {
    OsInfo os = env.getOsInfo();
    Version v = System.Environment.OSVersion.Version;
    // This assertion holds only when the tests run on Linux.
    Assert.Equal(OsType.linux, os.type);
    Assert.Equal(v.Major, os.osMajorVersion);
    Assert.Equal(v.Minor, os.osMinorVersion);
  }

  [Fact]
  public void ABrokenPreconditionThrowsOnlyWhileChecked() {
    // With checks off, priority 30 goes through silently. The same call under preConditions throws
    // _xPre, whose text names location 0,0 and doubles as its Message.
    env.setCurrentThreadPriority(30);
    env.setRuntimeOption(DebugType.preConditions);
    try {
      Assert.True(_eSystem.enablePre);
      _xPre x = Assert.Throws<_xPre>(() => env.setCurrentThreadPriority(30));
      Assert.Equal("Precondition failure at 0,0", x.tostring());
      Assert.Equal(x.tostring(), x.Message);
    } finally {
      env.clrRuntimeOption(DebugType.preConditions);
    }
    Assert.False(_eSystem.enablePre);
    env.setCurrentThreadPriority(30);
  }

  [Fact]
  public void RuntimeOptionsSetTheirFlags() {
    _eSet<DebugType> all = new _eSet<DebugType>();
    // Collects every DebugType so that one call can switch all eleven flags read below.
    foreach (DebugType d in Enum.GetValues(typeof(DebugType)))
      all = all.append(d);
    Func<bool[]> flags = () => new[] {
      _eSystem.enablePre, _eSystem.enablePost, _eSystem.enableLoopInvariant, _eSystem.enableLoopDecrease,
      _eSystem.enableSpecDecrease, _eSystem.enableImpDecrease, _eSystem.enableEmbeddedAssert,
      _eSystem.enablePostAssert, _eSystem.enableLastChoice, _eSystem.enableClassInvariantItem, _eSystem.enableConstraint };
    try {
      env.setRuntimeOptions(all);
      Assert.All(flags(), Assert.True);
      env.clrRuntimeOptions(all);
      Assert.All(flags(), Assert.False);
      env.setRuntimeOptionsState(all, true);
      env.setRuntimeOptionState(DebugType.loopVariants, false);
      // Clearing loopVariants alone turns off only index 3, enableLoopDecrease, and every other
      // flag stays set.
      Assert.Equal(new[] { 3 }, Enumerable.Range(0, 11).Where(i => !flags()[i]));
      env.setMaxCheckNestLevel(4);
      Assert.Equal(4, _eSystem.maxCheckNesting);
    } finally {
      // Puts every flag back to false and the nesting limit back to 0 for the tests that follow.
      env.setRuntimeOptionsState(all, false);
      env.setMaxCheckNestLevel(0);
    }
  }

  [Fact]
  public void EachExceptionNamesItselfAndWhereItCameFrom() {
    // Each text names the kind of failure, then " at " and the location; a second location
    // argument is appended after a comma.
    Assert.Equal("Postcondition failure at f.pd:1,2", new _xPost("f.pd:1,2").tostring());
    Assert.Equal("Assertion failure at a", new _xEmbeddedAssert("a").tostring());
    Assert.Equal("All guards false at b", new _xNoChoice("b").tostring());
    Assert.Equal("Class invariant failure at c, d", new _xClassInvariantItem("c", "d").tostring());
    Assert.Equal("Loop variant failure at e", new _xLoopDecrease("e").tostring());
    Assert.Equal("Loop invariant failure at f", new _xLoopInvariant("f").tostring());
    Assert.Equal("Post assertion failure at g", new _xPostAssert("g").tostring());
    Assert.Equal("No conforming element found at h", new _xThatOrAny("h").tostring());
  }
}
