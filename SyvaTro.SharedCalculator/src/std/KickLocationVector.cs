/*
 * Wraps a native list of Location values behind a managed handle so it can be used like a .NET
 * list, with indexing, counting, copying, ranges and foreach. Every operation passes the handle to
 * an InstancePINVOKE function, then checks InstancePINVOKE.SWIGPendingException and rethrows any
 * error the native call recorded. A wrapper either owns the native object, freeing it at most once
 * on Dispose or finalization, or borrows it and never frees it. The nested enumerator walks the
 * list by index and stops when the element count differs from the one it saw at its start.
 */
namespace SyvaTro.SharedCalculator.std {
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

public class KickLocationVector : IDisposable, IEnumerable, IEnumerable<Location> {
  /// <summary>
  /// Handle to the native list. HandleRef ties the pointer to this wrapper, so the wrapper is not
  /// collected while a native call is still using the pointer. It becomes a zero handle once
  /// disposed.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native list. The internal constructor receives false
  /// for lists it only borrows.
  /// </summary>
  protected bool swigCMemOwn;

  internal KickLocationVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Turns a null wrapper into a zero handle, so members that pass another vector, such as AddRange
  /// or the copy constructor, hand the native side a null pointer instead of failing here.
  /// </summary>
  internal static HandleRef getCPtr(KickLocationVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~KickLocationVector() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock and the zero-handle check make a second Dispose, or a finalizer running later, do
    // nothing. The ownership flag is cleared before the delete, so the native list is freed at
    // most once.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_std_KickLocationVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

    /// <summary>
    /// Chains to the parameterless constructor so an empty owned native list exists first, then
    /// appends each item. With this non-generic source each element is cast to Location, so an item
    /// of another type throws InvalidCastException part way through.
    /// </summary>
    public KickLocationVector(IEnumerable c) : this() {
      if (c == null)
        throw new ArgumentNullException("c");
      foreach (Location element in c) {
        this.Add(element);
      }
    }

    public KickLocationVector(IEnumerable<Location> c) : this() {
      if (c == null)
        throw new ArgumentNullException("c");
      foreach (Location element in c) {
        this.Add(element);
      }
    }

    public bool IsFixedSize {
      get {
        return false;
      }
    }

    public bool IsReadOnly {
      get {
        return false;
      }
    }

    public Location this[int index]  {
      get {
        // getitem wraps the element without ownership, so the returned object is not a copy: it
        // refers to storage inside this list and is never freed on its own.
        return getitem(index);
      }
      set {
        setitem(index, value);
      }
    }

    public int Capacity {
      get {
        return (int)capacity();
      }
      // Example: with 5 elements, Capacity = 3 throws, while Capacity = 10 passes 10 to reserve. A
      // negative value is always below the size, so it throws before the uint cast.
      set {
        if (value < size())
          throw new ArgumentOutOfRangeException("Capacity");
        reserve((uint)value);
      }
    }

    public int Count {
      get {
        // Converts the native unsigned size to int.
        return (int)size();
      }
    }

    public bool IsSynchronized {
      get {
        return false;
      }
    }

    public void CopyTo(Location[] array)
    {
      CopyTo(0, array, 0, this.Count);
    }

    public void CopyTo(Location[] array, int arrayIndex)
    {
      CopyTo(0, array, arrayIndex, this.Count);
    }

    /// <summary>
    /// All checks run before anything is copied, so on failure the array is left unchanged.
    /// Example: with Count 4, index 1 and count 3 copies elements 1 to 3, but count 4 fails because
    /// 1 + 4 &gt; 4. Elements come from getitemcopy, so each array entry owns its own native copy
    /// rather than pointing into this list.
    /// </summary>
    public void CopyTo(int index, Location[] array, int arrayIndex, int count)
    {
      if (array == null)
        throw new ArgumentNullException("array");
      if (index < 0)
        throw new ArgumentOutOfRangeException("index", "Value is less than zero");
      if (arrayIndex < 0)
        throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
      if (count < 0)
        throw new ArgumentOutOfRangeException("count", "Value is less than zero");
      if (array.Rank > 1)
        throw new ArgumentException("Multi dimensional array.", "array");
      if (index+count > this.Count || arrayIndex+count > array.Length)
        throw new ArgumentException("Number of elements to copy is too large.");
      for (int i=0; i<count; i++)
        array.SetValue(getitemcopy(index+i), arrayIndex+i);
    }

    public Location[] ToArray() {
      // An empty list yields a zero-length array.
      Location[] array = new Location[this.Count];
      this.CopyTo(array);
      return array;
    }

    IEnumerator<Location> IEnumerable<Location>.GetEnumerator() {
      return new KickLocationVectorEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return new KickLocationVectorEnumerator(this);
    }

    /// <summary>
    /// foreach binds to this public, non-interface method and gets the strongly typed enumerator.
    /// The two interface versions return the same kind of object.
    /// </summary>
    public KickLocationVectorEnumerator GetEnumerator() {
      return new KickLocationVectorEnumerator(this);
    }

    // Type-safe enumerator
    /// Note that the IEnumerator documentation requires an InvalidOperationException to be thrown
    /// whenever the collection is modified. This has been done for changes in the size of the
    /// collection but not when one of the elements of the collection is modified as it is a bit
    /// tricky to detect unmanaged code that modifies the collection under our feet.
    public sealed class KickLocationVectorEnumerator : IEnumerator, IEnumerator<Location>, IDisposable {
      private KickLocationVector collectionRef;
      /// <summary>
      /// Set to -1 before the first MoveNext and again after Reset or Dispose.
      /// </summary>
      private int currentIndex;
      /// <summary>
      /// Holds the element at currentIndex, or null when no valid element is held. Current treats
      /// null here as a modified collection.
      /// </summary>
      private object currentObject;
      /// <summary>
      /// Count captured when the enumerator is made. MoveNext and Reset compare against it to
      /// detect additions or removals.
      /// </summary>
      private int currentSize;

      public KickLocationVectorEnumerator(KickLocationVector collection) {
        collectionRef = collection;
        currentIndex = -1;
        currentObject = null;
        currentSize = collectionRef.Count;
      }

      // Type-safe iterator Current
      public Location Current {
        get {
          // The checks run in this order. If MoveNext returned false because the size changed
          // while the index was still in range, currentObject is null and Current reports
          // "Collection modified."
          if (currentIndex == -1)
            throw new InvalidOperationException("Enumeration not started.");
          if (currentIndex > currentSize - 1)
            throw new InvalidOperationException("Enumeration finished.");
          if (currentObject == null)
            throw new InvalidOperationException("Collection modified.");
          return (Location)currentObject;
        }
      }

      // Type-unsafe IEnumerator.Current
      object IEnumerator.Current {
        get {
          return Current;
        }
      }

      public bool MoveNext() {
        // Example: with 3 elements, MoveNext succeeds for indices 0, 1 and 2 and then returns
        // false. If an Add raises the count to 4 after the first step, the next call returns false
        // and clears currentObject.
        int size = collectionRef.Count;
        bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
        if (moveOkay) {
          currentIndex++;
          currentObject = collectionRef[currentIndex];
        } else {
          currentObject = null;
        }
        return moveOkay;
      }

      public void Reset() {
        currentIndex = -1;
        currentObject = null;
        // Index and element are cleared before the check, so the enumerator is already reset when
        // the exception is thrown.
        if (collectionRef.Count != currentSize) {
          throw new InvalidOperationException("Collection modified.");
        }
      }

      public void Dispose() {
        currentIndex = -1;
        currentObject = null;
      }
    }

  public void Clear() {
    // Every native call in this class is followed by this check, so a failure the native side
    // records is raised as a managed exception as soon as the call returns.
    InstancePINVOKE.std_KickLocationVector_Clear(swigCPtr); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void Add(Location x) {
    InstancePINVOKE.std_KickLocationVector_Add(swigCPtr, Location.getCPtr(x)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  private uint size() {
    uint ret = InstancePINVOKE.std_KickLocationVector_size(swigCPtr); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  private uint capacity() {
    uint ret = InstancePINVOKE.std_KickLocationVector_capacity(swigCPtr); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  private void reserve(uint n) {
    InstancePINVOKE.std_KickLocationVector_reserve(swigCPtr, n); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  /// <summary>
  /// Creates an empty native list that this wrapper owns. The collection constructors build on it.
  /// </summary>
  public KickLocationVector() : this(InstancePINVOKE.new_std_KickLocationVector__SWIG_0(), true) {
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Builds a new owned native list from the handle of other. A null other is passed as a zero
  /// handle.
  /// </summary>
  public KickLocationVector(KickLocationVector other) : this(InstancePINVOKE.new_std_KickLocationVector__SWIG_1(KickLocationVector.getCPtr(other)), true) {
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  public KickLocationVector(int capacity) : this(InstancePINVOKE.new_std_KickLocationVector__SWIG_2(capacity), true) {
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Unlike getitem, this wraps the element with ownership set to true, so the returned object
  /// frees its own native element.
  /// </summary>
  private Location getitemcopy(int index) {
    Location ret = new Location(InstancePINVOKE.std_KickLocationVector_getitemcopy(swigCPtr, index), true);
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  private Location getitem(int index) {
    Location ret = new Location(InstancePINVOKE.std_KickLocationVector_getitem(swigCPtr, index), false);
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  private void setitem(int index, Location val) {
    InstancePINVOKE.std_KickLocationVector_setitem(swigCPtr, index, Location.getCPtr(val)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void AddRange(KickLocationVector values) {
    InstancePINVOKE.std_KickLocationVector_AddRange(swigCPtr, KickLocationVector.getCPtr(values)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public KickLocationVector GetRange(int index, int count) {
    IntPtr cPtr = InstancePINVOKE.std_KickLocationVector_GetRange(swigCPtr, index, count);
    // A zero pointer from the native call becomes null rather than a wrapper around nothing.
    // Otherwise the returned wrapper owns the new list.
    KickLocationVector ret = (cPtr == IntPtr.Zero) ? null : new KickLocationVector(cPtr, true);
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  public void Insert(int index, Location x) {
    InstancePINVOKE.std_KickLocationVector_Insert(swigCPtr, index, Location.getCPtr(x)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void InsertRange(int index, KickLocationVector values) {
    InstancePINVOKE.std_KickLocationVector_InsertRange(swigCPtr, index, KickLocationVector.getCPtr(values)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void RemoveAt(int index) {
    InstancePINVOKE.std_KickLocationVector_RemoveAt(swigCPtr, index); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void RemoveRange(int index, int count) {
    InstancePINVOKE.std_KickLocationVector_RemoveRange(swigCPtr, index, count); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public static KickLocationVector Repeat(Location value, int count) {
    // Same result handling as GetRange: either a new owned list or null.
    IntPtr cPtr = InstancePINVOKE.std_KickLocationVector_Repeat(Location.getCPtr(value), count);
    KickLocationVector ret = (cPtr == IntPtr.Zero) ? null : new KickLocationVector(cPtr, true);
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  public void Reverse() {
    InstancePINVOKE.std_KickLocationVector_Reverse__SWIG_0(swigCPtr); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void Reverse(int index, int count) {
    InstancePINVOKE.std_KickLocationVector_Reverse__SWIG_1(swigCPtr, index, count); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void SetRange(int index, KickLocationVector values) {
    InstancePINVOKE.std_KickLocationVector_SetRange(swigCPtr, index, KickLocationVector.getCPtr(values)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

}

}
