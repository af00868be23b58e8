/*
 * Wraps one native landing-data record holding carry, total and height, each with a lower and an
 * upper bound, and exposes those fields as C# properties. Each getter and setter makes one native
 * call on the held handle, then checks the interop pending-exception flag and rethrows any error
 * raised on the native side. The public constructor allocates the native record and takes
 * ownership of it, while the internal constructor can wrap a record owned elsewhere. Dispose,
 * whether called directly or from the finalizer, frees the record only when this wrapper owns it
 * and then clears the handle.
 */
namespace SyvaTro.SharedCalculator.Golf {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// OptimizedLandingData struct, containing Landing data,
/// with uncertainty bounds
/// </summary>
public class OptimizedLandingData : IDisposable {
  /// <summary>
  /// Native address of the record; pairing it with this wrapper in a HandleRef keeps the wrapper
  /// from being collected while a native call that receives it is still running.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must free the native record; it is cleared during disposal so the
  /// delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// With cMemoryOwn false, disposing only forgets the pointer and leaves the record to whoever
  /// created it.
  /// </summary>
  internal OptimizedLandingData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Gives native calls the handle of an object; a null object maps to a zero handle instead of
  /// throwing.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(OptimizedLandingData obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Fallback for wrappers that were never disposed; it runs the same release path as Dispose.
  /// </summary>
  ~OptimizedLandingData() {
    Dispose(false);
  }

  /// <summary>
  /// After an explicit release the finalizer has nothing left to do, so it is suppressed.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock keeps a Dispose call and the finalizer, or two Dispose calls, from deleting the
    // same record twice.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag drops before the delete, and the handle is zeroed below, so a repeated call
          // stops at the zero-handle check and never reaches the delete again.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_OptimizedLandingData(swigCPtr);
        }
        // A zero handle marks the wrapper as released; it is set whether or not this wrapper owned
        // the record.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Carry is read from and written straight to the native record; nothing is cached on the managed
  /// side.
  /// </summary>
  public double Carry {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_Carry_set(swigCPtr, value);
      // Errors from the native setter are not returned as values but recorded as pending; this
      // check turns them into a thrown exception right after the call.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_Carry_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Lower bound of the carry; the wrapper forwards it as is, so its order against Carry or
  /// CarryUpper is not checked here.
  /// </summary>
  public double CarryLower {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_CarryLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_CarryLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Upper bound of the carry, stored independently of CarryLower.
  /// </summary>
  public double CarryUpper {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_CarryUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_CarryUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Total value with its own pair of bounds below; it is read and written separately from Carry.
  /// </summary>
  public double Total {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_Total_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_Total_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double TotalLower {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_TotalLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_TotalLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double TotalUpper {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_TotalUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_TotalUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Height, with HeightLower and HeightUpper following the same pattern of one native call plus an
  /// exception check per access.
  /// </summary>
  public double Height {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_Height_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_Height_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightLower {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_HeightLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_HeightLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightUpper {
    set {
      InstancePINVOKE.Golf_OptimizedLandingData_HeightUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLandingData_HeightUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates a fresh native record and passes true for ownership, so disposing this object frees
  /// it.
  /// </summary>
  public OptimizedLandingData() : this(InstancePINVOKE.new_Golf_OptimizedLandingData(), true) {
    // An allocation error reported through the pending flag is thrown here, before the object is
    // returned to the caller.
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
