/*
 * Wraps a native record of launch conditions: ball speed, launch angle, spin rate and spin loft.
 * Each value has its own lower and upper companion. All twelve values are doubles read and written
 * through InstancePINVOKE, with a pending-exception check after each call. Instances from the
 * public constructor own their native object. Instances obtained through
 * DriverOptimizationOutput.LaunchData are built with ownership false and never free the memory
 * they point to.
 */
namespace SyvaTro.SharedCalculator.Golf {

using System;
using System.Runtime.InteropServices;

public class DriverOptimizedLaunchData : IDisposable {
  /// <summary>
  /// Native address wrapped in a HandleRef so that garbage collection of this wrapper is held off
  /// during each native call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper is responsible for deleting the native object; false for views handed
  /// out by another object's getter.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Used by getters elsewhere with cMemoryOwn false, and by the public constructor with true.
  /// </summary>
  internal DriverOptimizedLaunchData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Converts a possibly null wrapper into a handle; null maps to a zero pointer.
  /// </summary>
  internal static HandleRef getCPtr(DriverOptimizedLaunchData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Safety net for owned wrappers that were never disposed; explicit Dispose makes it unnecessary
  /// by suppressing finalization.
  /// </summary>
  ~DriverOptimizedLaunchData() {
    Dispose(false);
  }

  /// <summary>
  /// Calling Dispose more than once is harmless: the second call finds a zero handle and does
  /// nothing.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Under the instance lock, the native object is deleted only if the handle is set and this
  /// wrapper owns it. The handle is then zeroed in either case.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      // A zero handle means the wrapper was already disposed or was given a null pointer, so there
      // is nothing to release.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_DriverOptimizedLaunchData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Each accessor is a single native call followed by a check that rethrows any error the native
  /// side recorded.
  /// </summary>
  public double BallSpeed {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_BallSpeed_set(swigCPtr, value);
      // The pending exception is checked right after the call, so an error is raised by the setter
      // that caused it and not by a later call.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The lower and upper bounds are independent fields. Setting BallSpeed does not adjust them, and
  /// no ordering between them is enforced here.
  /// </summary>
  public double BallSpeedLower {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_BallSpeedLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_BallSpeedLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double BallSpeedUpper {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_BallSpeedUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_BallSpeedUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same accessor pattern as BallSpeed; LaunchAngleLower and LaunchAngleUpper are likewise
  /// separate native fields.
  /// </summary>
  public double LaunchAngle {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngleLower {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_LaunchAngleLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_LaunchAngleLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngleUpper {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_LaunchAngleUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_LaunchAngleUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same accessor pattern as BallSpeed; SpinRateLower and SpinRateUpper are likewise separate
  /// native fields.
  /// </summary>
  public double SpinRate {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The getter returns whatever the native record holds, including a value set above the upper
  /// bound.
  /// </summary>
  public double SpinRateLower {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinRateLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinRateLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRateUpper {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinRateUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinRateUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same accessor pattern as BallSpeed; SpinLoftLower and SpinLoftUpper are likewise separate
  /// native fields.
  /// </summary>
  public double SpinLoft {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinLoft_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinLoft_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinLoftLower {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinLoftLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinLoftLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Last of the twelve values; like the others, it is read live from native memory on every access
  /// and is not cached.
  /// </summary>
  public double SpinLoftUpper {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinLoftUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLaunchData_SpinLoftUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a new native record and owns it. Any error recorded during native construction is
  /// thrown once the handle has been stored.
  /// </summary>
  public DriverOptimizedLaunchData() : this(InstancePINVOKE.new_Golf_DriverOptimizedLaunchData(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
