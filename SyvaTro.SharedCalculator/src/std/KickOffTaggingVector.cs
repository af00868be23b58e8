/*
 * Exposes a native list of KickOffTagging values, the element type from the AmericanFootball
 * namespace, as a mutable .NET collection with indexing, range operations, copying and foreach.
 * Each member passes the stored handle to a matching InstancePINVOKE function and afterwards
 * rethrows any exception queued in InstancePINVOKE.SWIGPendingException. Ownership decides
 * disposal: an owning wrapper deletes the native list at most once, through Dispose or the
 * finalizer, while a borrowing wrapper only drops its handle. Enumeration reads by index and gives
 * up as soon as the element count differs from the count captured when it began.
 */
namespace SyvaTro.SharedCalculator.std {
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using SyvaTro.SharedCalculator.AmericanFootball;

public class KickOffTaggingVector : IDisposable, IEnumerable, IEnumerable<KickOffTagging> {
  /// <summary>
  /// Native pointer wrapped in a HandleRef, which keeps this wrapper reachable for the length of
  /// each native call. It is replaced by a zero handle after disposal.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose deletes the native list. Wrappers made through the internal
  /// constructor with false only borrow it.
  /// </summary>
  protected bool swigCMemOwn;

  internal KickOffTaggingVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, which lets AddRange, InsertRange, SetRange and the copy
  /// constructor pass a null pointer on to the native side.
  /// </summary>
  internal static HandleRef getCPtr(KickOffTaggingVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~KickOffTaggingVector() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking plus the zero-handle test make repeated disposal harmless. Clearing swigCMemOwn
    // before the delete ensures the native list is deleted no more than once, even if Dispose and
    // the finalizer both reach this code.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_std_KickOffTaggingVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

    /// <summary>
    /// The empty owned list from this() is created before the null check and the loop. Each element
    /// of the untyped source is cast to KickOffTagging, so a foreign item raises
    /// InvalidCastException after earlier items were already added.
    /// </summary>
    public KickOffTaggingVector(IEnumerable c) : this() {
      if (c == null)
        throw new ArgumentNullException("c");
      foreach (KickOffTagging element in c) {
        this.Add(element);
      }
    }

    public KickOffTaggingVector(IEnumerable<KickOffTagging> c) : this() {
      if (c == null)
        throw new ArgumentNullException("c");
      foreach (KickOffTagging element in c) {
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

    public KickOffTagging this[int index]  {
      get {
        // The element comes back as a non-owning wrapper that points into the list's own storage,
        // not as an independent copy.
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
      // Rejects values below the current element count. Example: 6 elements and Capacity = 4
      // throws, while Capacity = 12 reserves room for 12. Negative values compare below any size
      // and throw.
      set {
        if (value < size())
          throw new ArgumentOutOfRangeException("Capacity");
        reserve((uint)value);
      }
    }

    public int Count {
      get {
        // The unsigned native size is cast to int.
        return (int)size();
      }
    }

    public bool IsSynchronized {
      get {
        return false;
      }
    }

    public void CopyTo(KickOffTagging[] array)
    {
      CopyTo(0, array, 0, this.Count);
    }

    public void CopyTo(KickOffTagging[] array, int arrayIndex)
    {
      CopyTo(0, array, arrayIndex, this.Count);
    }

    /// <summary>
    /// Arguments are fully validated before the loop starts. Example: Count 5, index 2, count 3 and
    /// arrayIndex 0 need an array of length 3 or more. index 3 with count 3 fails because 6 &gt; 5.
    /// Copies are made with getitemcopy, so the array never shares storage with this list.
    /// </summary>
    public void CopyTo(int index, KickOffTagging[] array, int arrayIndex, int count)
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

    public KickOffTagging[] ToArray() {
      // Sized to Count and filled by CopyTo. An empty list gives an empty array.
      KickOffTagging[] array = new KickOffTagging[this.Count];
      this.CopyTo(array);
      return array;
    }

    IEnumerator<KickOffTagging> IEnumerable<KickOffTagging>.GetEnumerator() {
      return new KickOffTaggingVectorEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return new KickOffTaggingVectorEnumerator(this);
    }

    /// <summary>
    /// This typed overload is the one foreach selects. The interface overloads create the same
    /// enumerator type.
    /// </summary>
    public KickOffTaggingVectorEnumerator GetEnumerator() {
      return new KickOffTaggingVectorEnumerator(this);
    }

    // Type-safe enumerator
    /// Note that the IEnumerator documentation requires an InvalidOperationException to be thrown
    /// whenever the collection is modified. This has been done for changes in the size of the
    /// collection but not when one of the elements of the collection is modified as it is a bit
    /// tricky to detect unmanaged code that modifies the collection under our feet.
    public sealed class KickOffTaggingVectorEnumerator : IEnumerator, IEnumerator<KickOffTagging>, IDisposable {
      private KickOffTaggingVector collectionRef;
      /// <summary>
      /// -1 means before the first element. Reset and Dispose return it to -1.
      /// </summary>
      private int currentIndex;
      /// <summary>
      /// Current element, or null once no valid element is held. A null here makes Current report a
      /// modified collection.
      /// </summary>
      private object currentObject;
      /// <summary>
      /// Count recorded at construction. A different Count later makes MoveNext fail and Reset
      /// throw.
      /// </summary>
      private int currentSize;

      public KickOffTaggingVectorEnumerator(KickOffTaggingVector collection) {
        collectionRef = collection;
        currentIndex = -1;
        currentObject = null;
        currentSize = collectionRef.Count;
      }

      // Type-safe iterator Current
      public KickOffTagging Current {
        get {
          // Order matters. After MoveNext fails because the size changed, the index is still in
          // range but currentObject is null, so Current throws "Collection modified."
          if (currentIndex == -1)
            throw new InvalidOperationException("Enumeration not started.");
          if (currentIndex > currentSize - 1)
            throw new InvalidOperationException("Enumeration finished.");
          if (currentObject == null)
            throw new InvalidOperationException("Collection modified.");
          return (KickOffTagging)currentObject;
        }
      }

      // Type-unsafe IEnumerator.Current
      object IEnumerator.Current {
        get {
          return Current;
        }
      }

      public bool MoveNext() {
        // Advances only while the next index is below the current count and the count still equals
        // the snapshot. Example: with snapshot 2, a RemoveAt that drops the count to 1 makes the
        // next call return false even though index 0 < 1.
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
        // The state is reset before this check runs, so a thrown exception still leaves the
        // enumerator at its start.
        if (collectionRef.Count != currentSize) {
          throw new InvalidOperationException("Collection modified.");
        }
      }

      public void Dispose() {
        // Releases nothing native. It only clears the position so Current can no longer be read.
        currentIndex = -1;
        currentObject = null;
      }
    }

  public void Clear() {
    // After each native call the pending-exception flag is checked, and an error stored by the
    // native side is rethrown here as a managed exception.
    InstancePINVOKE.std_KickOffTaggingVector_Clear(swigCPtr); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void Add(KickOffTagging x) {
    InstancePINVOKE.std_KickOffTaggingVector_Add(swigCPtr, KickOffTagging.getCPtr(x)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  private uint size() {
    uint ret = InstancePINVOKE.std_KickOffTaggingVector_size(swigCPtr); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  private uint capacity() {
    uint ret = InstancePINVOKE.std_KickOffTaggingVector_capacity(swigCPtr); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  private void reserve(uint n) {
    InstancePINVOKE.std_KickOffTaggingVector_reserve(swigCPtr, n); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  /// <summary>
  /// The new empty native list is owned by this wrapper. Every other public constructor that takes
  /// a source collection starts from here.
  /// </summary>
  public KickOffTaggingVector() : this(InstancePINVOKE.new_std_KickOffTaggingVector__SWIG_0(), true) {
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Passes other's handle to the native side to build a new owned list. A null other becomes a
  /// zero handle.
  /// </summary>
  public KickOffTaggingVector(KickOffTaggingVector other) : this(InstancePINVOKE.new_std_KickOffTaggingVector__SWIG_1(KickOffTaggingVector.getCPtr(other)), true) {
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  public KickOffTaggingVector(int capacity) : this(InstancePINVOKE.new_std_KickOffTaggingVector__SWIG_2(capacity), true) {
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Wraps the native result with ownership true, so the object returned to CopyTo frees its own
  /// element later.
  /// </summary>
  private KickOffTagging getitemcopy(int index) {
    KickOffTagging ret = new KickOffTagging(InstancePINVOKE.std_KickOffTaggingVector_getitemcopy(swigCPtr, index), true);
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  private KickOffTagging getitem(int index) {
    KickOffTagging ret = new KickOffTagging(InstancePINVOKE.std_KickOffTaggingVector_getitem(swigCPtr, index), false);
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  private void setitem(int index, KickOffTagging val) {
    InstancePINVOKE.std_KickOffTaggingVector_setitem(swigCPtr, index, KickOffTagging.getCPtr(val)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void AddRange(KickOffTaggingVector values) {
    InstancePINVOKE.std_KickOffTaggingVector_AddRange(swigCPtr, KickOffTaggingVector.getCPtr(values)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public KickOffTaggingVector GetRange(int index, int count) {
    IntPtr cPtr = InstancePINVOKE.std_KickOffTaggingVector_GetRange(swigCPtr, index, count);
    // A zero pointer maps to null. Any other result is wrapped as an owned list, which the caller
    // disposes.
    KickOffTaggingVector ret = (cPtr == IntPtr.Zero) ? null : new KickOffTaggingVector(cPtr, true);
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  public void Insert(int index, KickOffTagging x) {
    InstancePINVOKE.std_KickOffTaggingVector_Insert(swigCPtr, index, KickOffTagging.getCPtr(x)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void InsertRange(int index, KickOffTaggingVector values) {
    InstancePINVOKE.std_KickOffTaggingVector_InsertRange(swigCPtr, index, KickOffTaggingVector.getCPtr(values)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void RemoveAt(int index) {
    InstancePINVOKE.std_KickOffTaggingVector_RemoveAt(swigCPtr, index); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void RemoveRange(int index, int count) {
    InstancePINVOKE.std_KickOffTaggingVector_RemoveRange(swigCPtr, index, count); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public static KickOffTaggingVector Repeat(KickOffTagging value, int count) {
    // Handles its result like GetRange: either null or a new list owned by the returned wrapper.
    IntPtr cPtr = InstancePINVOKE.std_KickOffTaggingVector_Repeat(KickOffTagging.getCPtr(value), count);
    KickOffTaggingVector ret = (cPtr == IntPtr.Zero) ? null : new KickOffTaggingVector(cPtr, true);
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();    return ret;
  }

  public void Reverse() {
    InstancePINVOKE.std_KickOffTaggingVector_Reverse__SWIG_0(swigCPtr); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void Reverse(int index, int count) {
    InstancePINVOKE.std_KickOffTaggingVector_Reverse__SWIG_1(swigCPtr, index, count); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

  public void SetRange(int index, KickOffTaggingVector values) {
    InstancePINVOKE.std_KickOffTaggingVector_SetRange(swigCPtr, index, KickOffTaggingVector.getCPtr(values)); 
if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();  }

}

}
