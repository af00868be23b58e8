/*
 * Wraps a native record of four goal corner positions, upper and lower, left and right, each
 * exposed as a Location. The four properties work the same way. Setters hand the native side a
 * Location handle, and getters wrap the returned pointer in a new non-owning Location or return
 * null for a zero pointer. Ownership, one-time deletion on Dispose or finalization, and the
 * pending-exception check after each native call match the other wrappers in this namespace.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {
using System;
using System.Runtime.InteropServices;

public class GoalCorners : IDisposable {
  /// <summary>
  /// This handle is zero once disposed; HandleRef keeps this wrapper reachable for the duration of
  /// each native call that receives it.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GoalCorners(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GoalCorners obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GoalCorners() {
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
          InstancePINVOKE.delete_AmericanFootball_GoalCorners(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location UpperLeft { set {
      InstancePINVOKE.AmericanFootball_GoalCorners_UpperLeft_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_GoalCorners_UpperLeft_get(swigCPtr);
      // Each read creates a new wrapper object, so two reads of UpperLeft give distinct objects
      // even for the same native pointer, and comparing them by reference tells nothing.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      // This check runs after the wrapper is built, so on a pending exception that wrapper is
      // discarded and the exception propagates instead of a value.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location LowerLeft { set {
      InstancePINVOKE.AmericanFootball_GoalCorners_LowerLeft_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_GoalCorners_LowerLeft_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location LowerRight { set {
      InstancePINVOKE.AmericanFootball_GoalCorners_LowerRight_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_GoalCorners_LowerRight_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location UpperRight { set {
      InstancePINVOKE.AmericanFootball_GoalCorners_UpperRight_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_GoalCorners_UpperRight_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates and owns a new native record. If the native constructor reports an error, the
  /// exception is thrown here after the wrapper already holds the pointer, so the finalizer can
  /// still free it later.
  /// </summary>
  public GoalCorners() : this(InstancePINVOKE.new_AmericanFootball_GoalCorners(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
