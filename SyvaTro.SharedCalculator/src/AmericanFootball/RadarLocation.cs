/*
 * Wraps a native radar location made of a Location and a LeftFooted flag. The Location getter
 * returns a wrapper built with ownership false around the native pointer, or null when that
 * pointer is zero. The flag is passed through as a bool. Construction, disposal and the
 * pending-exception check after each call match the other wrappers here.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

public class RadarLocation : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object or only zeroes the handle.
  /// </summary>
  internal RadarLocation(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(RadarLocation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~RadarLocation() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock keeps a user Dispose and a finalizer run from both reaching the native delete.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_RadarLocation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location Location {
    set {
      // The type is fully qualified because this class also has a property named Location.
      InstancePINVOKE.AmericanFootball_RadarLocation_Location_set(swigCPtr, SyvaTro.SharedCalculator.Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_RadarLocation_Location_get(swigCPtr);
      // Each read creates a new wrapper that does not own the native object.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool LeftFooted {
    set {
      InstancePINVOKE.AmericanFootball_RadarLocation_LeftFooted_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_RadarLocation_LeftFooted_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public RadarLocation() : this(InstancePINVOKE.new_AmericanFootball_RadarLocation(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
