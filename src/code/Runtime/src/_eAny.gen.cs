using System;

namespace Ralroza
{
  /// <summary> The abstract base class of all Perfect objects.
  /// UML object class, not an interface.</summary>
  [Serializable]
  public abstract class _eAny : ICloneable, IComparable
  {
    public virtual _eRank _oRank(Object arg)
    {
      return _lClassRank(arg);
    }

    // Comparable interface.
    public virtual int CompareTo(Object arg)
    {
      // This uses the class rank, not _oRank. A subclass that ranks by value overrides this as
      // well, as _eSeq does.
      return _eSystem.RankToInt(_lClassRank(arg));
    }

    public _eRank _lClassRank(Object arg)
    {
      // A null argument always ranks below this object, so comparing with null never throws here.
      if (arg==null) return _eRank.above;
      // The rank comes from the two runtime classes alone. Classes that rank by value override
      // _oRank, as _eSeq does.
      return _eSystem.classRank(this.GetType(),arg.GetType());
    }

    // _eAny toString
    // needs to be overriden by any subclass not implemented by virtual extensions
    public virtual _eSeq<char> toString()
    {
      return _eSystem._lString("No output string defined for this class");
    }

    // System.Object toString
    public override String ToString()
    {
      // Formatting through System.Object shows the Perfect string built by toString.
      return _eSystem._lCsharpstring(this.toString());
    }

    /// <summary>
    /// Clones the object.
    /// </summary>
    public virtual object Clone()
    {
      // MemberwiseClone is shallow, so the clone shares referenced objects such as a collection's
      // node tree. Collection mutators therefore clone a root node before changing it.
      return MemberwiseClone();
    }
    
    /// <summary>Determines if the object is of a given Perfect class.</summary>
    public bool _lWithin(Type c)
    {
      // The type must match exactly; an instance of a subclass gives false.
      return this.GetType() == c;
    }

    public bool _lWithin(_eCsharpTypeInfo t)
    {
      if (t.Sort==1)
        return this.GetType()==t.Primary && t.sameArgs(this._lTemplateParams());
      else
        return this.GetType()==t.Primary && t.sameArgs(this._lTemplateParams());
    }
    
    /// <summary>Determines if the runtime object is the same type and template argumented as another runtime object.</summary>
    public bool _lLike(_eAny arg)
    {
      if (this.GetType() != arg.GetType()) return false;
      // The classes are equal at this point, so only the template arguments remain to compare.
      return sameArgs(arg._lTemplateParams());
    }
    
    /// <summary>Tests if two argument lists stored for _eAny objects are the same.</summary>
    /// <remarks>Check element-wise</remarks>
    public bool sameArgs(_eCsharpTypeInfo[] otherArgs)
    {
	    _eCsharpTypeInfo[] thisArgs = this._lTemplateParams();
    	// Both null means neither side has template parameters, which counts as equal.
    	if (thisArgs == null) return otherArgs == null;
    	if (otherArgs == null) return false;
    	int len = thisArgs.Length;
    	// Lengths are checked first so the element loop never indexes past the end of otherArgs.
    	if (len != otherArgs.Length) return false;
    	for (int a=0; a<len; a++)
    		if (!thisArgs[a].equal(otherArgs[a])) return false;
    	return true;
    }

#region Attributes used for representing template type information

    /// <summary>Abstract place holder base class for C#->Perfect template representation linking. See _eCsharpTypeInfo documentation for details.</summary>
    /// <remarks>_eAny objects must know their template params at run-time. This is required by vTable resolution.</remarks>
	public virtual _eCsharpTypeInfo[] _lTemplateParams()
	{
		// Non-template classes keep null; template classes override this to report their
		// arguments.
		return null;
	}
#endregion
    
  } // _eAny

  /// <summary>
  /// Base class for objects that can be written to and read back from a stream.
  /// </summary>
  [Serializable]
  public class _eStorable : _eAny
  {
    /// <summary>Try to load a Perfect object from a stream. Return a SerialError object if unsucessful.</summary>
    public static _eAny _lLoadObject(Environment env, _eInputStream stream, int minVersion, int maxVersion)
    {
      _eStreamHeader header = new _eStreamHeader();
      FileError err;
      // The header must read cleanly and validate before any object data is touched.
      header.read(stream, out err);
      if (err!=FileError.success || !header.valid())
      {
        return new SerialError(SerialErrorType.streamError, _eSystem._lString("?"));
      }

      // The accepted user version range is inclusive at both ends.
      if ((minVersion > header.usrVer)
        || (header.usrVer > maxVersion))
        return new SerialError(SerialErrorType.userVersionError, _eSystem._lString("User stream version out of range!"));

      // Streams from an older or equal system version load; a newer one is refused.
      if (header.sysVer > _eStreamHeader._aSysVer())
        return new SerialError(SerialErrorType.systemVersionError, _eSystem._lString("System version of stream newer than current system version!"));
             
      try
      {
        System.Runtime.Serialization.IFormatter deserializer
              = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        // The binder rejects any type outside the stored Perfect types before that type is loaded.
        deserializer.Binder = new _eStoredTypeBinder();
        return (_eAny)deserializer.Deserialize(stream.getCsharpStream());
      }
       
      catch (Exception)
      {
        // Every failure, including a type refused by the binder, is returned as a SerialError.
        // Callers must check the type of the result.
        return new SerialError(SerialErrorType.unspecifiedError, _eSystem._lString("?"));
      }
    }
    
    /// <summary>Binds only the types that stored Perfect objects are made of, so that no other type's code runs while loading.</summary>
    private sealed class _eStoredTypeBinder : System.Runtime.Serialization.SerializationBinder
    {
      public override Type BindToType(string assemblyName, string typeName)
      {
        // Passing true makes an unknown type throw, which ends up as unspecifiedError.
        Type t = Type.GetType(typeName + ", " + assemblyName, true);
        if (!allowed(t))
          throw new System.Runtime.Serialization.SerializationException("Not a stored Perfect type: " + typeName);
        return t;
      }

      private static bool allowed(Type t)
      {
        // An array is judged by its element type.
        if (t.IsArray) return allowed(t.GetElementType());
        // Generic arguments are checked too, so a runtime generic closed over a foreign type is
        // refused.
        foreach (Type arg in t.GetGenericArguments())
          if (!allowed(arg)) return false;
        return t.IsPrimitive || t.IsEnum || t == typeof(String)
          || t.Assembly == typeof(_eAny).Assembly || typeof(_eAny).IsAssignableFrom(t);
      }
    }

    /// <summary>Store the given _eStorable object.</summary>
	public static void _lStoreObject(_eStorable obj, Environment env, _eOutputStream stream, int version, out SerialError err)
    {
	   FileError serror;
	   // The header goes first so that loading can check versions before reading the body.
	   _eStreamHeader.write(stream, version, out serror);
	   if (serror!=FileError.success)
	   {
	   	  err=new SerialError(SerialErrorType.writeError,_eSystem._lString("?"));
	   	  return;
	   }
       try
       {
         System.Runtime.Serialization.IFormatter serializer
              = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
         serializer.Serialize(stream.getCsharpStream(),obj);
         // A null err is how success is reported.
         err=null;
       }
       catch (System.Runtime.Serialization.SerializationException)
       {
         err=new SerialError(SerialErrorType.missingType,_eSystem._lString("?"));
       }
       catch (System.IO.IOException)
       {
         err=new SerialError(SerialErrorType.writeError,_eSystem._lString("?"));
       }
    }
  } // _eStorable
}
