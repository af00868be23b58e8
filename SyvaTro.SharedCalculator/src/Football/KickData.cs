/*
 * Wraps a native kick record: a kick location, seven double measurements (launch angle, launch
 * direction, ball speed, spin rate, GFactor, pull direction, flight time) and a bool flag for each
 * of them plus one for the location. Every property is a thin native call followed by a
 * pending-exception check. The wrapper stores no copies, so a read reflects the native state at
 * that moment. Values and their flags are separate properties set by separate calls, and the
 * wrapper does not change a flag when its value is set. The object is owned and deleted like the
 * other wrappers here.
 */
namespace SyvaTro.SharedCalculator.Football {

using System;
using System.Runtime.InteropServices;

public class KickData : IDisposable {
  /// <summary>
  /// Zeroed by Dispose. After that, accessors pass a zero handle to native code, so the wrapper
  /// should not be used once disposed.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal KickData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(KickData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~KickData() {
    Dispose(false);
  }

  public void Dispose() {
    // Suppressing finalization after Dispose(true) stops the finalizer from running a second,
    // redundant Dispose later.
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking serialises concurrent Dispose calls. The first deletes an owned object and zeroes
    // the handle; later calls find IntPtr.Zero and return.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_KickData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location KickLocation {
    set {
      // Location.getCPtr turns a null location into a zero handle, and the native setter receives
      // the pointer, not a managed copy.
      InstancePINVOKE.Football_KickData_KickLocation_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_KickData_KickLocation_get(swigCPtr);
      // The Location wrapper is created with ownership false, so disposing it does not delete the
      // kick's native location.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngle {
    set {
      // Passed by value with no managed check, so NaN or out-of-range angles reach the native
      // record unchanged.
      InstancePINVOKE.Football_KickData_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_KickData_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchDirection {
    set {
      InstancePINVOKE.Football_KickData_LaunchDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_KickData_LaunchDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double BallSpeed {
    set {
      InstancePINVOKE.Football_KickData_BallSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_KickData_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRate {
    set {
      // SpinRate, like the other six measurements, round-trips as a double with no conversion in
      // managed code.
      InstancePINVOKE.Football_KickData_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_KickData_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double GFactor {
    set {
      // GFactor is stored as a plain double, and nothing in this wrapper ties it to GFactorValid.
      InstancePINVOKE.Football_KickData_GFactor_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_KickData_GFactor_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double PullDirection {
    set {
      InstancePINVOKE.Football_KickData_PullDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_KickData_PullDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double FlightTime {
    set {
      InstancePINVOKE.Football_KickData_FlightTime_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_KickData_FlightTime_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool KickLocationValid {
    set {
      // This setter makes one native call for the flag alone. The KickLocation setter likewise
      // does not touch the flag from the managed side.
      InstancePINVOKE.Football_KickData_KickLocationValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The bool is returned as the native call gives it, after the pending-exception check.
      bool ret = InstancePINVOKE.Football_KickData_KickLocationValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool BallSpeedValid {
    set {
      InstancePINVOKE.Football_KickData_BallSpeedValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_KickData_BallSpeedValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool LaunchAngleValid {
    set {
      InstancePINVOKE.Football_KickData_LaunchAngleValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_KickData_LaunchAngleValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool LaunchDirectionValid {
    set {
      InstancePINVOKE.Football_KickData_LaunchDirectionValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_KickData_LaunchDirectionValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool SpinRateValid {
    set {
      InstancePINVOKE.Football_KickData_SpinRateValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_KickData_SpinRateValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool GFactorValid {
    set {
      InstancePINVOKE.Football_KickData_GFactorValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_KickData_GFactorValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool FlightTimeValid {
    set {
      InstancePINVOKE.Football_KickData_FlightTimeValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_KickData_FlightTimeValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool PullDirectionValid {
    set {
      InstancePINVOKE.Football_KickData_PullDirectionValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Football_KickData_PullDirectionValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The native record is allocated here and owned by this wrapper (true), so Dispose or the
  /// finalizer deletes it. The pending check runs only after the chained constructor has stored the
  /// pointer.
  /// </summary>
  public KickData() : this(InstancePINVOKE.new_Football_KickData(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
