namespace Ralroza {
using System;
using System.Reflection;

//- - - - Application class Name - - - -
public class PerfectNameAttribute : Attribute {
  private string _name;

  public string name {
    get {
      return _name;
    }
  }

  public PerfectNameAttribute(string n) {
    _name = n;
  }
}

//- - - - Application class declaration - - - -
public class _eEnum<X> : _eStorable, IEquatable<_eEnum<X>>, IComparable<_eEnum<X>>
    where X : IComparable {
  public int value;

// - - - - Constructor - - - -
  public _eEnum() {
     value = 0;
  }

  public _eEnum(X x) {
     value = Convert.ToInt32(x);
   }

   public _eEnum(int x) {
     value = x;
   }

//- - - - External functionality - - - -

  public int CompareTo(_eEnum<X> arg) {
    return value < arg.value
      ? -1
      : (value == arg.value ? 0 : 1);
  }

  public bool Equals(_eEnum<X> arg) {
    return value == arg.value;
  }

  public override bool Equals(Object arg) {
    return (arg == this)
            ||
            (arg != null
             && arg.GetType() == typeof(_eEnum<X>)
             && this.value == ((_eEnum<X>) arg).value);
  }

  public override _eRank _oRank(Object arg) {
    if (arg == this) {
      return _eRank.same;
    } else {
      if (arg.GetType() != typeof(_eEnum<X>)) {
        return base._oRank(arg);
      } else {
        {
          _eEnum<X> temp = (_eEnum<X>) arg;
          return value < temp.value ?
            _eRank.below : (value == temp.value ?
                      _eRank.same : _eRank.above);
        }
      }
    }
  }

  //This is a helper function for _eSystem, Range.
  public static _eSeq<X> _oRange(X _lArg1, X _lArg2) {
    _eSeq<X> result = new _eSeq<X>();
    // Both ends are included, and a first argument above the second gives an empty sequence.
    int min = Convert.ToInt32(_lArg1), max = Convert.ToInt32(_lArg2);
    for (int i = min; i <= max; i++) {
      result = result._lAppend((X)Enum.ToObject(typeof(X), i));        
    }
    return result;
  }

  public static _eSeq<char> _ltoString(X _larg) {
    /*
     * 1) get the text representation of the field name
     * 2) get the attributes of the field
     * 3) check whether there is a Perfect name attribute
     *    if so, display that instead
     * 4) if no name attribute, just display the field
    */
    string name = _larg.ToString();
    PerfectNameAttribute[] attributes =
      (PerfectNameAttribute[])
      typeof(X).GetField(name)
      .GetCustomAttributes(typeof(PerfectNameAttribute), false);
    return _eSystem._lString(attributes.Length == 0 ?
        name : attributes[0].name);
  }

  public override _eSeq<char> toString () {
    // Uses value as a position in the name list, so this holds only for members numbered 0, 1,
    // 2... in order. Unlike _ltoString, it ignores PerfectNameAttribute.
    string name = Enum.GetNames(typeof(X))[value];
    return (_eSystem._lString(name));
  }
}

}
