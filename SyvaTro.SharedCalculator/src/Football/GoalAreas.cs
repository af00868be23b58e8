/*
 * Wraps a native collection of goal areas together with a goalkeeper position, exposing both as
 * properties read and written through InstancePINVOKE. Ownership follows the same rule as the
 * other wrappers here: swigCMemOwn decides whether Dispose deletes the native object. The handle
 * is then zeroed, so later Dispose calls see no object.
 */
namespace SyvaTro.SharedCalculator.Football {

using System;
using System.Runtime.InteropServices;

public class GoalAreas : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GoalAreas(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GoalAreas obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GoalAreas() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking on the wrapper serialises Dispose calls. The inner checks let the first call delete
    // an owned object and turn every later call into a no-op.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_GoalAreas(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public SyvaTro.SharedCalculator.std.GoalAreaVector Areas {
    set {
      InstancePINVOKE.Football_GoalAreas_Areas_set(swigCPtr, SyvaTro.SharedCalculator.std.GoalAreaVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalAreas_Areas_get(swigCPtr);
      // A zero pointer from native code becomes null. Otherwise the vector wrapper does not own
      // the memory, so disposing it leaves the native areas in place.
      SyvaTro.SharedCalculator.std.GoalAreaVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.GoalAreaVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location GoalKeeperPosition {
    set {
      InstancePINVOKE.Football_GoalAreas_GoalKeeperPosition_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalAreas_GoalKeeperPosition_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The chained constructor stores the new pointer with ownership true before this body checks for
  /// a pending native error.
  /// </summary>
  public GoalAreas() : this(InstancePINVOKE.new_Football_GoalAreas(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
