/*
 * Wraps a native rectangle held as four double coordinates: X0, Z0, X1 and Z1. Every property
 * access is a direct native get or set, followed by a check that throws any exception the native
 * side left pending. Nothing is cached or checked on the managed side. The class does not compare
 * X0 with X1 or Z0 with Z1. The public constructor creates and owns the native rectangle. The
 * internal constructor wraps an existing pointer with the ownership it is given. Dispose, or the
 * finalizer, deletes the native rectangle only when this wrapper owns it, and at most once.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

public class Rectangle : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// With cMemoryOwn false, the wrapper never deletes the native rectangle. Releasing it then falls
  /// to whoever does own it.
  /// </summary>
  internal Rectangle(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper is passed to native code as a zero pointer.
  /// </summary>
  internal static HandleRef getCPtr(Rectangle obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Rectangle() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      // After the first release the handle is zero, so every later call is a no-op.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete so that ownership is already given up while the
          // native call runs.
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_Rectangle(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public double X0 {
    set {
      InstancePINVOKE.AmericanFootball_Rectangle_X0_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_Rectangle_X0_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Z0 {
    set {
      InstancePINVOKE.AmericanFootball_Rectangle_Z0_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_Rectangle_Z0_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double X1 {
    set {
      InstancePINVOKE.AmericanFootball_Rectangle_X1_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_Rectangle_X1_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Z1 {
    set {
      InstancePINVOKE.AmericanFootball_Rectangle_Z1_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_Rectangle_Z1_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates the native rectangle and takes ownership. Any exception it left pending is thrown once
  /// the wrapper fields are set.
  /// </summary>
  public Rectangle() : this(InstancePINVOKE.new_AmericanFootball_Rectangle(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
