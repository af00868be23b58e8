/*
 * Wraps a native launch-data record with ball speed, launch angle, spin rate, attack angle and
 * spin loft, each accompanied by a lower and an upper bound. Each property reads or writes one
 * field of that record through a single native call and then rethrows any exception the native
 * side left pending, so values are never cached in managed memory. Objects built with the public
 * constructor own their record; the internal constructor lets other interop code wrap a pointer
 * with or without ownership. Disposal frees an owned record once and zeroes the handle, whether it
 * is triggered by Dispose or by the finalizer.
 */
namespace SyvaTro.SharedCalculator.Golf {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// OptimizedLaunchData struct, containing Launch data,
/// with uncertainty bounds
/// </summary>
public class OptimizedLaunchData : IDisposable {
  /// <summary>
  /// Holds the native pointer together with this object, so the garbage collector keeps the wrapper
  /// alive for the duration of any native call that takes this handle.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// Ownership flag: only when it is true does disposal call the native delete.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Takes an existing native pointer; cMemoryOwn decides whether this wrapper becomes responsible
  /// for deleting it.
  /// </summary>
  internal OptimizedLaunchData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets interop code pass a possibly null wrapper; null becomes a zero pointer rather than a
  /// NullReferenceException.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(OptimizedLaunchData obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was not called, since Dispose suppresses finalization.
  /// </summary>
  ~OptimizedLaunchData() {
    Dispose(false);
  }

  /// <summary>
  /// Releases the native record at a chosen point instead of waiting for the finalizer.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Both the explicit path and the finalizer path land here; the disposing argument does not
  /// change what is released.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    // Serialises concurrent release attempts on the same wrapper so the native delete cannot run
    // twice.
    lock(this) {
      // A zero handle means the record was already released, so the whole block is skipped.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing ownership before deleting means a repeated call cannot reach the delete
          // again.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_OptimizedLaunchData(swigCPtr);
        }
        // The handle is zeroed even for a non-owning wrapper, so this object stops referring to
        // the record after disposal.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Ball speed of the native record; getter and setter each perform one native call followed by
  /// the pending-exception check.
  /// </summary>
  public double BallSpeed {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_BallSpeed_set(swigCPtr, value);
      // Native-side failures are stored rather than thrown across the boundary; this line raises
      // them in managed code immediately after the call.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Lower and upper bounds are independent fields: setting BallSpeedLower leaves BallSpeed and
  /// BallSpeedUpper unchanged, and their order is not checked by this wrapper.
  /// </summary>
  public double BallSpeedLower {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_BallSpeedLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_BallSpeedLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double BallSpeedUpper {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_BallSpeedUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_BallSpeedUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Launch angle and its two bounds follow the same value, lower, upper layout as ball speed.
  /// </summary>
  public double LaunchAngle {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngleLower {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_LaunchAngleLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_LaunchAngleLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngleUpper {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_LaunchAngleUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_LaunchAngleUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Spin rate group; as for every field here, a written value is at once visible to any other
  /// wrapper holding the same native pointer.
  /// </summary>
  public double SpinRate {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRateLower {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_SpinRateLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_SpinRateLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRateUpper {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_SpinRateUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_SpinRateUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Attack angle with its lower and upper bound, stored as three separate fields.
  /// </summary>
  public double AttackAngle {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_AttackAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_AttackAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double AttackAngleLower {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_AttackAngleLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_AttackAngleLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double AttackAngleUpper {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_AttackAngleUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_AttackAngleUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Spin loft, the last value-and-bounds group of the record.
  /// </summary>
  public double SpinLoft {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_SpinLoft_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_SpinLoft_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinLoftLower {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_SpinLoftLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_SpinLoftLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinLoftUpper {
    set {
      InstancePINVOKE.Golf_OptimizedLaunchData_SpinLoftUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizedLaunchData_SpinLoftUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a new native record and marks this wrapper as its owner, so Dispose or the finalizer
  /// deletes it.
  /// </summary>
  public OptimizedLaunchData() : this(InstancePINVOKE.new_Golf_OptimizedLaunchData(), true) {
    // Surfaces an error recorded during native allocation before the new object is handed back.
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
