/*
 * Wraps a native group record holding a numeric group id, a vector of int kick ids, a group center
 * and a target location. Reads and writes go straight to native memory through InstancePINVOKE, so
 * nothing is cached in the wrapper and a getter shows the current native value. Object-typed
 * getters return non-owning wrappers. Setters pass their values as handles obtained from getCPtr.
 * Disposal deletes the native group only when this wrapper owns it.
 */
namespace SyvaTro.SharedCalculator.Football {

using System;
using System.Runtime.InteropServices;

public class GoalCrossingGroup : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object. It is set false before the delete,
  /// so the delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  internal GoalCrossingGroup(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GoalCrossingGroup obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GoalCrossingGroup() {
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
          InstancePINVOKE.delete_Football_GoalCrossingGroup(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public uint GroupId {
    set {
      // The full uint range passes through unchanged, and no check is made here on the id.
      InstancePINVOKE.Football_GoalCrossingGroup_GroupId_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      uint ret = InstancePINVOKE.Football_GoalCrossingGroup_GroupId_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.IntVector KickIds {
    set {
      // A null vector is sent as a zero handle by getCPtr, and the native setter decides how to
      // treat it.
      InstancePINVOKE.Football_GoalCrossingGroup_KickIds_set(swigCPtr, SyvaTro.SharedCalculator.std.IntVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalCrossingGroup_KickIds_get(swigCPtr);
      SyvaTro.SharedCalculator.std.IntVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.IntVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location GroupCenter {
    set {
      InstancePINVOKE.Football_GoalCrossingGroup_GroupCenter_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalCrossingGroup_GroupCenter_get(swigCPtr);
      // Each read builds a fresh non-owning Location wrapper, so results of two separate reads are
      // never the same managed reference.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location Target {
    set {
      InstancePINVOKE.Football_GoalCrossingGroup_Target_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalCrossingGroup_Target_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public GoalCrossingGroup() : this(InstancePINVOKE.new_Football_GoalCrossingGroup(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
