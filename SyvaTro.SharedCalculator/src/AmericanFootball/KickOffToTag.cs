/*
 * Wraps a native kick-off record that holds a kick Location and a double hang time. Each property
 * reads or writes the native field on every access, so nothing is cached on the managed side.
 * Creation, ownership, disposal and the pending-exception check after each native call work the
 * same way as in KickOffTagging.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

public class KickOffToTag : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal KickOffToTag(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(KickOffToTag obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~KickOffToTag() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking makes Dispose calls from user code and from the finalizer thread take turns, so the
    // native delete runs at most once.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before the delete and the handle is zeroed afterwards, so any
          // later Dispose, including the finalizer's, does nothing.
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_KickOffToTag(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location KickLocation {
    set {
      InstancePINVOKE.AmericanFootball_KickOffToTag_KickLocation_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_KickOffToTag_KickLocation_get(swigCPtr);
      // A zero pointer gives null. Otherwise the Location is built with ownership false, so it
      // does not take over the native object.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HangTime {
    set {
      InstancePINVOKE.AmericanFootball_KickOffToTag_HangTime_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickOffToTag_HangTime_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public KickOffToTag() : this(InstancePINVOKE.new_AmericanFootball_KickOffToTag(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
