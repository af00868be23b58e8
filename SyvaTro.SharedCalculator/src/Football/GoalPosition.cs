/*
 * Wraps a native goal placement made of a center Location and a double orientation, read and
 * written through InstancePINVOKE. The public constructor creates and owns the object, or the
 * internal constructor adopts one. Dispose deletes it only when owned, then clears the handle.
 */
namespace SyvaTro.SharedCalculator.Football {

using System;
using System.Runtime.InteropServices;

public class GoalPosition : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GoalPosition(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Used by other wrappers' setters to pass this object's native pointer. After Dispose it yields
  /// the zero handle stored there.
  /// </summary>
  internal static HandleRef getCPtr(GoalPosition obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GoalPosition() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_GoalPosition(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location CenterPosition {
    set {
      InstancePINVOKE.Football_GoalPosition_CenterPosition_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalPosition_CenterPosition_get(swigCPtr);
      // A zero pointer gives null rather than a wrapper, so callers may receive null for the
      // center.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Orientation {
    set {
      InstancePINVOKE.Football_GoalPosition_Orientation_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The value comes back as the native double, and this wrapper fixes no unit or range for it.
      double ret = InstancePINVOKE.Football_GoalPosition_Orientation_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public GoalPosition() : this(InstancePINVOKE.new_Football_GoalPosition(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
