/*
 * Stores five launch values (ball speed, launch angle, launch direction, spin axis and spin rate)
 * in a native object, and exposes each one as a property that reads or writes that object through
 * InstancePINVOKE. After every native call the wrapper checks for an exception the native side
 * left pending and rethrows it. A wrapper either owns its native object, when the public
 * constructor builds it, or only refers to an existing pointer. Dispose and the finalizer delete
 * the object only in the owning case.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf {

public class LaunchData : IDisposable {
  /// <summary>
  /// HandleRef keeps this wrapper reachable while a native call uses the pointer, so the finalizer
  /// cannot delete the object in the middle of that call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper must delete the native object. It is cleared before the delete,
  /// so a later Dispose or the finalizer never frees the object twice.
  /// </summary>
  protected bool swigCMemOwn;
  
  internal LaunchData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  internal static HandleRef getCPtr(LaunchData obj) {
    // A null wrapper becomes a zero handle, so callers can pass "no object" to native code without
    // checking for null first.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  ~LaunchData() {
    Dispose(false);
  }
  
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
  
  protected virtual void Dispose(bool disposing) {
    // The lock stops Dispose and the finalizer from freeing the object at the same time. The
    // handle is zeroed even for a wrapper that does not own it, so each later call passes a zero
    // pointer.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_LaunchData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }
  
  public double BallSpeed {
    set {
      InstancePINVOKE.Golf_LaunchData_BallSpeed_set(swigCPtr, value);
      // The check runs right after the native write, so a native error shows up at this assignment
      // and not at some later, unrelated call.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_LaunchData_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngle {
    set {
      InstancePINVOKE.Golf_LaunchData_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_LaunchData_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public double LaunchDirection {
    set {
      InstancePINVOKE.Golf_LaunchData_LaunchDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_LaunchData_LaunchDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public double SpinAxis {
    set {
      InstancePINVOKE.Golf_LaunchData_SpinAxis_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_LaunchData_SpinAxis_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public double SpinRate {
    set {
      InstancePINVOKE.Golf_LaunchData_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_LaunchData_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The native object is created first and then handed to the internal constructor with ownership
  /// set to true, so this instance is the one that must free it.
  /// </summary>
  public LaunchData() : this(InstancePINVOKE.new_Golf_LaunchData(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
