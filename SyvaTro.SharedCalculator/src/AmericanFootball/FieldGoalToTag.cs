/*
 * Wraps a native record describing a field goal to be tagged: a kick location, held as a Location,
 * and a launch direction reference number. Lifetime and error handling follow the shared pattern.
 * The public constructor makes an owned native object, Dispose frees it once, and each access
 * rethrows a pending native exception.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {
using System;
using System.Runtime.InteropServices;

public partial class FieldGoalToTag : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal FieldGoalToTag(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(FieldGoalToTag obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~FieldGoalToTag() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_FieldGoalToTag(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location KickLocation { set {
      // Passes the handle of the given Location to the native setter; what the native side keeps
      // from it is decided there, not here.
      InstancePINVOKE.AmericanFootball_FieldGoalToTag_KickLocation_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_FieldGoalToTag_KickLocation_get(swigCPtr);
      // A zero pointer becomes null. Otherwise a fresh wrapper is built with the ownership flag
      // false, so that wrapper is not the one meant to free the native Location.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchDirectionReference { set {
      InstancePINVOKE.AmericanFootball_FieldGoalToTag_LaunchDirectionReference_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_FieldGoalToTag_LaunchDirectionReference_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public FieldGoalToTag() : this(InstancePINVOKE.new_AmericanFootball_FieldGoalToTag(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
