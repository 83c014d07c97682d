using System;

namespace Ralroza {
  /** The run-time type of a Perfect object: its C# class and the infos of its template arguments. */
  public sealed class _eCsharpTypeInfo {
    public int Sort;
    public Type Primary;
    public _eCsharpTypeInfo[] Args;

    public _eCsharpTypeInfo(int sort, Type primary, _eCsharpTypeInfo[] args) {
      Sort = sort;
      Primary = primary;
      Args = args;
    }

    public bool equal(_eCsharpTypeInfo other) {
      return Sort == other.Sort && Primary == other.Primary && sameArgs(other.Args);
    }

    public bool sameArgs(_eCsharpTypeInfo[] otherArgs) {
      if (Args == null || otherArgs == null)
        return Args == otherArgs;
      if (Args.Length != otherArgs.Length)
        return false;
      for (int i = 0; i < Args.Length; i++)
        if (!Args[i].equal(otherArgs[i]))
          return false;
      return true;
    }
  }
}
