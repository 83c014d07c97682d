/*
 * Provides byte-oriented input and output streams, a file-backed output stream, a fixed-capacity
 * integer stack, array sections and a growable vector. The abstract streams build multi-byte reads
 * and writes (byte runs, integers, characters and doubles) on one single-byte primitive that
 * subclasses supply. The file stream turns its descriptor into a C# Stream on every call. Vectors
 * keep their elements in an array whose size is set by roundUpAlloc, and getSection hands out a
 * view over that same array rather than a copy.
 */
namespace Ralroza
{
  using System;
  using System.IO;

  abstract public class _eInputStream : _eAny
  {
    abstract public void    close(out FileError ret);
    abstract public void    read(out byte b, out FileError ret);
    /// <summary>
    /// Reads by calling the single-byte read numBytes times, so numBytes 3 makes three calls. On
    /// the first error it returns at once, leaving s with only the bytes read so far and ret
    /// holding the error.
    /// </summary>
    virtual  public void    read(out _eSeq<byte> s, int numBytes, out FileError ret)
    {
      s = new _eSeq<byte>();
      ret = FileError.success;
      int i = 0;
      while (numBytes - i != 0)
        {
	byte b;
          read(out b, out ret);
          if (ret != FileError.success)
            return;
          s = (_eSeq<byte>) s.Clone();
          s._iz_append(b);
          i++;
        }
}
    /// <summary>
    /// On success, bytesToInt turns the numBytes bytes into n. On any read error n is 0, so callers
    /// must check ret rather than n.
    /// </summary>
    virtual  public void    read(out int n, int numBytes, out FileError ret)
    {
      _eSeq<byte> b;
      read(out b, numBytes, out ret);
      n = (ret == FileError.success ? _eLowLevelSupport.bytesToInt(b) : 0);
    }
    /// <summary>
    /// Resets the decoder, then feeds it one byte at a time until it reports a complete character
    /// or a read fails. c is taken from the decoder in both cases, so c is only meaningful when ret
    /// is success.
    /// </summary>
    virtual  public void    read(out char c, CharDecoder decoder,
    out FileError ret)
    {
      decoder.reset();
      ret = FileError.success;
      while (!decoder.charReady() && ret == FileError.success)
	{
	byte b;
          read(out b, out ret);
          decoder.process(b);
        }
        c = decoder.getCompletedCharacter();
}
    /// <summary>
    /// Always consumes exactly 8 bytes for the value, and r is 0 when the read fails.
    /// </summary>
    virtual  public void    read(out double r, out FileError ret)
    {
      _eSeq<byte> b;
      read(out b, 8, out ret);
      r = (ret == FileError.success ? _eLowLevelSupport.bytesToReal(b) : 0);
    }
    abstract public Stream  getCsharpStream();
    
    /// <summary>
    /// Returns true for any argument, so Equals comes down to its type test. Because the class is
    /// abstract, no argument's runtime type can equal typeof(_eInputStream), so in Equals only the
    /// reference test can succeed.
    /// </summary>
    public bool _lEqual(_eInputStream _vArg_10_5)
    {
      return ((object)this == _vArg_10_5 || true);
    }
    public override bool Equals(Object _lArg)
    {
      return (_lArg == this || (_lArg != null && 
        _lArg.GetType() == typeof(_eInputStream) && 
        _lEqual((_eInputStream) _lArg)));
    }
    }



  abstract public class _eOutputStream : _eAny
  {
    abstract public void    close(out FileError ret);
    abstract public void    flush(out FileError ret);
    abstract public void    write(byte b, out FileError ret);
    /// <summary>
    /// Takes the byte count from s._oHash() and writes bytes in index order. It stops at the first
    /// failed write, so some bytes may already be written.
    /// </summary>
    virtual  public void    write(_eSeq<byte> s, out FileError ret)
    {
      ret = FileError.success;
      int n = s._oHash();
      int i = 0;
      while (n - i != 0)
        {
          write(s._oIndex(i), out ret);
          if (ret != FileError.success)
            return;
          i++;
        }
    }
    /// <summary>
    /// Converts i to numBytes bytes with intToBytes, then writes them through the sequence
    /// overload.
    /// </summary>
    virtual  public void    write(int i, int numBytes, out FileError ret)
    {
      write(_eLowLevelSupport.intToBytes(i, numBytes), out ret);
    }
    /// <summary>
    /// The encoder decides which and how many bytes stand for c.
    /// </summary>
    virtual  public void    write(char c, CharEncoder encoder, out FileError ret)
    {
      write(encoder.encode(c), out ret);
    }
    /// <summary>
    /// realToBytes produces the bytes that the 8-byte read overload turns back into a value.
    /// </summary>
    virtual  public void    write(double r, out FileError ret)
    {
      write(_eLowLevelSupport.realToBytes(r), out ret);
    }
    abstract public Stream  getCsharpStream();
    
    public bool _lEqual(_eOutputStream _vArg_9_5)
    {
      return ((object)this == _vArg_9_5 || true);
    }
    public override bool Equals(Object _lArg)
    {
      return (_lArg == this || (_lArg != null && 
        _lArg.GetType() == typeof(_eOutputStream) && 
        _lEqual((_eOutputStream) _lArg)));
    }
    }



  sealed public class _eFileOutputStream : _eOutputStream
  {
    public   _eFileOutputStream(FileRef _vfref, Environment _venv)
    {
      fref = _vfref;
      env = _venv;
    }
    /// <summary>
    /// fref provides the native descriptor for every operation, while env is used only in equality.
    /// </summary>
    FileRef fref;
    Environment env;
    override public void    close(out FileError ret)
    {
      _eLowLevelSupport.close(_eLowLevelSupport.nativeFileDescriptorToCsharpStream(fref.getNativeFileDescriptor()),out ret);
    }
    override public void    flush(out FileError ret)
    {
      _eLowLevelSupport.flush(_eLowLevelSupport.nativeFileDescriptorToCsharpStream(fref.getNativeFileDescriptor()), out ret);
    }
    override public void    write(byte b, out FileError ret)
    {
      _eLowLevelSupport.write(_eLowLevelSupport.nativeFileDescriptorToCsharpStream(fref.getNativeFileDescriptor()), b, out ret);
    }
    override public Stream  getCsharpStream()
    {
      return _eLowLevelSupport.nativeFileDescriptorToCsharpStream(fref.getNativeFileDescriptor());
    }
    
    /// <summary>
    /// Two file output streams are equal when both their FileRef and their Environment compare
    /// equal.
    /// </summary>
    public bool _lEqual(_eFileOutputStream _vArg_8_9)
    {
      if ((object)this == _vArg_8_9)
        return true;
      return (_vArg_8_9.fref._lEqual(fref) && _vArg_8_9.env._lEqual(env));
    }
    public override bool Equals(Object _lArg)
    {
      return (_lArg == this || (_lArg != null && _lArg.GetType() == typeof(_eFileOutputStream) && _lEqual((_eFileOutputStream) _lArg)));
    }
    }



  /// <summary>
  /// Fixed-capacity LIFO of ints with no bounds checks. Pushing past the length, or popping when
  /// empty, throws IndexOutOfRangeException from the array access.
  /// </summary>
  sealed internal class _eStack
  {
    int[] stack;
    int   position;
    public _eStack(int length)
    {
      stack = new int[length];
      position = 0;
    }
    public void push(int a)
    {
      stack[position++] = a;
    }
    public int  pop()
    {
      return stack[--position];
    }
    public bool isempty()
    {
      return (position == 0);
    }
  }



  /// <summary>
  /// Describes filled_ elements starting at offset_ in a shared array, without copying. slice
  /// offsets are relative to this section: a section at offset 2 sliced with slice(3, 4) views
  /// storage[5..8].
  /// </summary>
  sealed public class _eSection< X >
  {
    int filled_, offset_;
    public X[] storage;
    public _eSection(X[] arr)
    {
      filled_ = arr.Length; offset_ = 0; storage = arr;
    }
    public _eSection(int len, int offset, X[] arr)
    {
      filled_ = len; offset_ = offset; storage = arr;
    }
    public int  filled()
    {
      return filled_;
    }
    public _eSection< X > slice(int offset, int len)
    {
      return new _eSection< X >(len, offset+offset_, storage);
    }
    /// <summary>
    /// The index is relative to the section's offset and is checked only against the array bounds,
    /// not against filled().
    /// </summary>
    public X _oIndex(int i)
    {
      return storage[offset_+i];
    }
  }
}

namespace Ralroza
{
  using System;

  [Serializable]
  public class _eVectorBase< X > : _eStorable
  {
    protected int filled;
    protected X[] storage;
    /// <summary>
    /// A requested size of 0 leaves storage null, and the vector allocates on its first insertion.
    /// </summary>
    protected _eVectorBase(int alloc)
    {
      filled = 0;
      if (alloc == 0)
        storage = null;
      else
        storage = new X[roundUpAlloc(alloc)];
    }
    /// <summary>
    /// Rounds capacities to 4, 8, or the next multiple of 16. For example 3 becomes 4, 6 becomes 8,
    /// 9 becomes 16, and 17 becomes 32.
    /// </summary>
    protected static int  roundUpAlloc(int need)
    {
      if (need <= 4)
        return 4;
      else if (need <= 8)
        return 8;
      else
        return (need + 15) & ~15;
    }
  }
  
  [Serializable]
  sealed public partial class _eVector< X > : _eVectorBase< X >
  {
    /// <summary>
    /// Allocates a rounded-up array and copies only the first filled elements into it. insert and
    /// insertSlice lower filled beforehand to limit that copy to the prefix before the insertion
    /// point.
    /// </summary>
    void resize(int size)
    {
      int alloc = roundUpAlloc(size);
      X[] news = new X[alloc];
      if (storage != null)
        {
          for (int i = 0; i < filled; i++)
            news[i] = storage[i];
        }
      storage = news;
    }
    public _eVector() : base(0){}
    public _eVector(int itsize, X x) : base(itsize)
    {
      add(x);
    }
    public _eVector(int initial_size) : base(initial_size) {}
    public _eVector(_eSection< X > s) : base(s.filled())
    {
      for (int i = 0; i < s.filled(); i++)
        storage[i] = s._oIndex(i);
      filled = s.filled();
    }
    /// <summary>
    /// Copies element references one by one, so the clone has its own array but the same elements.
    /// </summary>
    _eVector(_eVector< X > s) : base(s.filled)
    {
      for (int i = 0; i < s.filled; i++)
        storage[i] = s.storage[i];
      filled = s.filled;
    }
    override public Object Clone()
    {
      return new _eVector< X >(this);
    }
    override public bool Equals(Object arg)
    {
      if (arg == this)
        return true;
      _eVector< X > s = arg as _eVector< X >;
      return (s != null && _lEqual(s));
    }
    public X _oIndex(int ind)
    {
      return storage[ind];
    }
    public X _osIndex(int ind)
    {
      // Passes the slot by reference, so GenericUnshare can replace the stored element in place
      // before it is returned.
      return _eSystem.GenericUnshare< X >(ref storage[ind]);
    }
    public void _oaIndex(int index, X obj)
    {
      storage[index] = obj;
    }
    public X head()
    {
      return storage[0];
    }
    public X _sm_head()
    {
      return _eSystem.GenericUnshare< X >(ref storage[0]);
    }
    public void _sa_head(X obj)
    {
      storage[0] = obj;
    }
    public X last()
    {
      return storage[filled-1];
    }
    public X _sm_last()
    {
      return _eSystem.GenericUnshare< X >(ref storage[filled-1]);
    }
    public void _sa_last(X obj)
    {
      storage[filled-1] = obj;
    }
    public int  _oHash()
    {
      return filled;
    }
    /// <summary>
    /// An unallocated vector reports 0 free cells.
    /// </summary>
    public int  freeCells()
    {
      if (storage != null)
        return storage.Length - filled;
      else
        return 0;
    }
    public _eSection< X > getSection()
    {
      // The section shares this vector's array, so later in-place writes show through it.
      return new _eSection< X >(filled, 0, storage);
    }
    /// <summary>
    /// For example, with 4 elements in a full 4-cell array, inserting at index 1 sets filled to 1.
    /// resize(5) then allocates 8 cells and copies element 0, the loop moves old elements 1..3 to
    /// 2..4, and x goes to index 1.
    /// </summary>
    public void insert(int index, X x)
    {
      int oldfilled = filled;
      if (storage == null)
        resize(1);
      else if (oldfilled == storage.Length)
        {
          X[] oldstorage = storage;
          filled = index;   // So resize() copies only filled cells
          resize(oldfilled+1);
          for (int i = oldfilled; i > index; i--)
            storage[i] = oldstorage[i-1];
        }
      else
        {
          for (int i = oldfilled; i > index; i--)
            storage[i] = storage[i-1];
        }
      storage[index] = x;
      filled = oldfilled + 1;
    }
    /// <summary>
    /// Grows when the new total exceeds capacity, copying the prefix before destPos through resize
    /// and then moving the tail up by sizeOfSlice. For example, 3 elements plus a 2-element slice
    /// at destPos 1 moves old elements 2 and 1 to 4 and 3, leaving cells 1 and 2 free for
    /// section.storage[srcPos] and section.storage[srcPos+1].
    /// </summary>
    public void insertSlice(_eSection< X > section, int destPos, int srcPos,
    int sizeOfSlice)
    {
      if (sizeOfSlice == 0)
        return;
      int oldfilled = filled;
      if (storage == null || oldfilled + sizeOfSlice > storage.Length)
        {
          X[] oldstorage = storage;
          filled = destPos;   // So resize() copies only filled cells
          resize(oldfilled+sizeOfSlice);
          for (int i = oldfilled-1; i >= destPos; i--)
            storage[i+sizeOfSlice] = oldstorage[i];
        }
      else
        {
          for (int i = oldfilled - 1; i >= destPos; i--)
            storage[i+sizeOfSlice] = storage[i];
        }
      for (int i = 0; i < sizeOfSlice; i++)
        storage[destPos+i] = section.storage[srcPos+i];
      filled = oldfilled + sizeOfSlice;
    }
    /// <summary>
    /// Shifts the elements after the removed range down, then sets the vacated tail cells to
    /// default so the array stops holding them. For example, deleting 2 from index 1 of 5 elements
    /// leaves elements 0, 3, 4.
    /// </summary>
    public void delete(int first, int number)
    {
      if (number == 0)
        return;
      for (int i = first; i < filled-number; i++)
        storage[i] = storage[i+number];
      for (int i = filled - number; i < filled; i++)
        storage[i] = default(X);
      filled -= number;
    }
    /// <summary>
    /// Growth goes through roundUpAlloc, so a full vector of 4 grows to 8, 8 grows to 16, and 16
    /// grows to 32.
    /// </summary>
    public void add(X x)
    {
      if (storage == null || filled == storage.Length)
        resize(filled+1);
      storage[filled++] = x;
    }
    public void swapelem(int a, int b)
    {
      X X_tmp1 = storage[a];
      storage[a] = storage[b];
      storage[b] = X_tmp1;
    }
  }

  class _jVectors
  {
    /// <summary>
    /// Compares as object, so this is reference identity even for types that overload ==.
    /// </summary>
    public static bool _lSameObject(Object arg1, Object arg2)
    {
      return (arg1 == arg2);
    }
  }
}


namespace Ralroza
{
  public sealed class _eBiArrow
  {
  }
}

namespace Ralroza
{
  public class _eDummy
  {
  }
}
