/*
 * Exposes a native launch-data record to managed code: each property getter or setter calls the
 * matching InstancePINVOKE accessor on the wrapped pointer, then rethrows any exception the native
 * side left pending. The wrapper holds the native pointer and an ownership flag. Only an owning
 * wrapper deletes the native object, on Dispose or in the finalizer, and the handle is then zeroed
 * so later disposal does nothing.
 */
namespace SyvaTro.SharedCalculator.Golf {

using global::System;
using global::System.Runtime.InteropServices;

public class NormalizedLaunchData : IDisposable {
  /// <summary>
  /// Pairing the pointer with this wrapper in a HandleRef keeps the wrapper from being collected,
  /// and finalized, while a native call that uses it is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object; the public constructor sets it,
  /// while wrappers built around a borrowed pointer pass false.
  /// </summary>
  protected bool swigCMemOwn;
  internal NormalizedLaunchData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Maps null to a zero handle so a null argument can be passed to native code without a
  /// dereference.
  /// </summary>
  internal static HandleRef getCPtr(NormalizedLaunchData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~NormalizedLaunchData() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock, clearing the flag before the delete and zeroing the handle afterwards together
    // turn a repeated Dispose into a no-op instead of a double delete.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_NormalizedLaunchData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public double BallSpeed {
    set {
      InstancePINVOKE.Golf_NormalizedLaunchData_BallSpeed_set(swigCPtr, value);
      // The native side records errors instead of throwing across the boundary, so every accessor
      // checks for a pending exception right after the call and rethrows it here.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizedLaunchData_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngle {
    set {
      InstancePINVOKE.Golf_NormalizedLaunchData_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizedLaunchData_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchDirection {
    set {
      InstancePINVOKE.Golf_NormalizedLaunchData_LaunchDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizedLaunchData_LaunchDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRate {
    set {
      InstancePINVOKE.Golf_NormalizedLaunchData_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizedLaunchData_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SmashFactor {
    set {
      InstancePINVOKE.Golf_NormalizedLaunchData_SmashFactor_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizedLaunchData_SmashFactor_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a fresh native object and takes ownership of it, so Dispose or finalization frees
  /// it.
  /// </summary>
  public NormalizedLaunchData() : this(InstancePINVOKE.new_Golf_NormalizedLaunchData(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
