/*
 * Wraps one native record behind a handle so C# code can read and write a text value and four
 * sequences of doubles that live in native memory. The public constructor creates a new native
 * object and marks it as owned, while the internal constructor wraps an existing pointer with an
 * ownership flag the caller chooses. Each property call goes into InstancePINVOKE and then
 * rethrows any exception the native side left pending. Dispose or the finalizer deletes the native
 * object at most once, and only when this wrapper owns it.
 */
namespace SyvaTro.SharedCalculator.Golf;

using System;
using System.Runtime.InteropServices;

public class BounceAndRollModelSegment : IDisposable {
  /// <summary>
  /// Handle to the native object; HandleRef keeps this wrapper reachable for the length of each
  /// native call, and the handle is reset to zero once disposed.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object; it is set from the constructor
  /// argument and cleared just before deletion.
  /// </summary>
  protected bool swigCMemOwn;

  internal BounceAndRollModelSegment(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(BounceAndRollModelSegment obj) {
    // A null wrapper maps to a zero handle, so callers can pass null to native setters without
    // dereferencing anything here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~BounceAndRollModelSegment() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock makes the check, delete and reset run as one step, and the zero-handle test makes
    // every call after the first do nothing.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete call so no later pass through here can delete
          // the same native object twice.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_BounceAndRollModelSegment(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public string Kind { 
    set {
      InstancePINVOKE.Golf_BounceAndRollModelSegment_Kind_set(swigCPtr, value);
      // Every native call is followed by this check, which turns an error recorded on the native
      // side into a thrown exception instead of letting it pass silently.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = InstancePINVOKE.Golf_BounceAndRollModelSegment_Kind_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.DoubleVector Time { 
    set {
      InstancePINVOKE.Golf_BounceAndRollModelSegment_Time_set(swigCPtr, SyvaTro.SharedCalculator.std.DoubleVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_BounceAndRollModelSegment_Time_get(swigCPtr);
      // A zero pointer becomes null; otherwise a new wrapper is built on each get with false as
      // its ownership flag, the same flag ClubConfiguration's getter uses for data it must not
      // delete.
      SyvaTro.SharedCalculator.std.DoubleVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.DoubleVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.DoubleVector X { 
    set {
      InstancePINVOKE.Golf_BounceAndRollModelSegment_X_set(swigCPtr, SyvaTro.SharedCalculator.std.DoubleVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_BounceAndRollModelSegment_X_get(swigCPtr);
      SyvaTro.SharedCalculator.std.DoubleVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.DoubleVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.DoubleVector Y { 
    set {
      InstancePINVOKE.Golf_BounceAndRollModelSegment_Y_set(swigCPtr, SyvaTro.SharedCalculator.std.DoubleVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_BounceAndRollModelSegment_Y_get(swigCPtr);
      SyvaTro.SharedCalculator.std.DoubleVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.DoubleVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.DoubleVector Z { 
    set {
      InstancePINVOKE.Golf_BounceAndRollModelSegment_Z_set(swigCPtr, SyvaTro.SharedCalculator.std.DoubleVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_BounceAndRollModelSegment_Z_get(swigCPtr);
      SyvaTro.SharedCalculator.std.DoubleVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.DoubleVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates a fresh native segment and passes true, so this wrapper owns and later deletes it; a
  /// native error raised during creation is thrown only after the handle is stored.
  /// </summary>
  public BounceAndRollModelSegment() : this(InstancePINVOKE.new_Golf_BounceAndRollModelSegment(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}
