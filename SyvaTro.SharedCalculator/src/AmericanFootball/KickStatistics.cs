/*
 * Wraps a native statistics object that pairs two KickData values, Mean and Stdev. Each getter
 * returns a fresh wrapper around the native pointer, built with ownership false, or null when the
 * pointer is zero. Each setter passes the given KickData's handle to native code. As with the
 * other wrappers, the public constructor owns the native object, and Dispose or the finalizer
 * releases it once.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

public class KickStatistics : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal KickStatistics(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(KickStatistics obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~KickStatistics() {
    Dispose(false);
  }

  public void Dispose() {
    // SuppressFinalize after an explicit Dispose stops the finalizer from running a second
    // release, which would find the zero handle and do nothing.
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_KickStatistics(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public KickData Mean {
    set {
      InstancePINVOKE.AmericanFootball_KickStatistics_Mean_set(swigCPtr, KickData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_KickStatistics_Mean_get(swigCPtr);
      // Calling the getter twice gives two distinct wrappers for the same native pointer. Neither
      // owns it.
      KickData ret = (cPtr == IntPtr.Zero) ? null : new KickData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public KickData Stdev {
    set {
      InstancePINVOKE.AmericanFootball_KickStatistics_Stdev_set(swigCPtr, KickData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_KickStatistics_Stdev_get(swigCPtr);
      // Same pattern as Mean: null for a zero pointer, otherwise a wrapper built with ownership
      // false.
      KickData ret = (cPtr == IntPtr.Zero) ? null : new KickData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public KickStatistics() : this(InstancePINVOKE.new_AmericanFootball_KickStatistics(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
