/*
 * Wraps a native launch record that holds a kick location, ball speed, spin rate, pull direction
 * and the values Cd and Cl. Each of these is paired with a bool Valid flag. Every accessor calls
 * its own InstancePINVOKE function on the stored pointer, then throws any exception the native
 * layer left pending. In this wrapper a value and its Valid flag have separate setters, and
 * nothing here ties one to the other. The public constructor creates an owned record, which
 * Dispose or the finalizer deletes once.
 */
namespace SyvaTro.SharedCalculator.Football;

using System;
using System.Runtime.InteropServices;

public class LaunchData : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose calls delete_Football_LaunchData. Protected, so subclasses can read
  /// it.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Used when code already holds a native pointer. Pass true for cMemoryOwn only when this wrapper
  /// alone should delete the record; a false wrapper never deletes it.
  /// </summary>
  internal LaunchData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(LaunchData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LaunchData() {
    Dispose(false);
  }

  /// <summary>
  /// Deletes an owned record at once. SuppressFinalize then skips the finalizer, whose
  /// Dispose(false) would only find a zero handle.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      // The zero-handle test makes repeated disposal harmless. Two Dispose calls on an owned
      // record delete it once, and the second call finds IntPtr.Zero and returns.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_LaunchData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location KickLocation {
    set {
      InstancePINVOKE.Football_LaunchData_KickLocation_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_LaunchData_KickLocation_get(swigCPtr);
      // A zero pointer yields null. Otherwise the new Location borrows the pointer (ownership
      // false) instead of owning a copy.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Doubles such as BallSpeed are passed by value, so a get returns a plain number. Unlike
  /// KickLocation, there is no wrapper whose lifetime needs care.
  /// </summary>
  public double BallSpeed {
    set {
      InstancePINVOKE.Football_LaunchData_BallSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_LaunchData_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRate {
    set {
      InstancePINVOKE.Football_LaunchData_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_LaunchData_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double PullDirection {
    set {
      InstancePINVOKE.Football_LaunchData_PullDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_LaunchData_PullDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Cd and Cl are stored and read with separate native calls, each followed by its own
  /// pending-exception check.
  /// </summary>
  public double Cd {
    set {
      InstancePINVOKE.Football_LaunchData_Cd_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_LaunchData_Cd_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Cl {
    set {
      InstancePINVOKE.Football_LaunchData_Cl_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_LaunchData_Cl_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// KickLocationValid and the other Valid flags are bools with their own native get and set calls.
  /// Setting one here does not touch the value property it sits beside.
  /// </summary>
  public bool KickLocationValid {
    set {
      InstancePINVOKE.Football_LaunchData_KickLocationValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_LaunchData_KickLocationValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool BallSpeedValid {
    set {
      InstancePINVOKE.Football_LaunchData_BallSpeedValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_LaunchData_BallSpeedValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool SpinRateValid {
    set {
      InstancePINVOKE.Football_LaunchData_SpinRateValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_LaunchData_SpinRateValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool PullDirectionValid {
    set {
      InstancePINVOKE.Football_LaunchData_PullDirectionValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_LaunchData_PullDirectionValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool CdValid {
    set {
      InstancePINVOKE.Football_LaunchData_CdValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_LaunchData_CdValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool ClValid {
    set {
      InstancePINVOKE.Football_LaunchData_ClValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_LaunchData_ClValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Chains with ownership true, so this wrapper deletes the record. The pending check surfaces any
  /// failure raised during native creation.
  /// </summary>
  public LaunchData() : this(InstancePINVOKE.new_Football_LaunchData(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}
