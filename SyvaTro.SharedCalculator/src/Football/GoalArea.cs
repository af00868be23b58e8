/*
 * Wraps a native goal-area record so managed code can read and write its area type, curve points
 * and area percentage through calls into InstancePINVOKE. The wrapper holds only a native pointer
 * in swigCPtr, and swigCMemOwn says whether Dispose or the finalizer must delete that native
 * object. The public constructor allocates a new native object and owns it. The internal
 * constructor adopts a pointer made elsewhere, with whatever ownership the caller passes. Each
 * accessor makes one native call and then rethrows any exception the native side left pending.
 */
namespace SyvaTro.SharedCalculator.Football {

using System;
using System.Runtime.InteropServices;

public class GoalArea : IDisposable {
  /// <summary>
  /// HandleRef keeps this wrapper reachable for the length of each native call that receives it, so
  /// the finalizer cannot free the native object mid-call.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GoalArea(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so passing null to a native setter sends a null pointer
  /// instead of throwing here.
  /// </summary>
  internal static HandleRef getCPtr(GoalArea obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GoalArea() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      // The handle is zeroed inside the lock, so a second Dispose finds IntPtr.Zero and does
      // nothing. Clearing swigCMemOwn before the delete keeps the delete from running twice.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_GoalArea(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public GoalAreaType AreaType {
    set {
      InstancePINVOKE.Football_GoalArea_AreaType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The int from native code is cast with no range check, so a value with no matching
      // GoalAreaType member still comes back as that raw number.
      GoalAreaType ret = (GoalAreaType)InstancePINVOKE.Football_GoalArea_AreaType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.KickLocationVector Curve {
    set {
      InstancePINVOKE.Football_GoalArea_Curve_set(swigCPtr, SyvaTro.SharedCalculator.std.KickLocationVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalArea_Curve_get(swigCPtr);
      // The returned vector wraps the native pointer with ownership false, so disposing it does
      // not delete the native curve.
      SyvaTro.SharedCalculator.std.KickLocationVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.KickLocationVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double AreaPercentage {
    set {
      InstancePINVOKE.Football_GoalArea_AreaPercentage_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_GoalArea_AreaPercentage_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public GoalArea() : this(InstancePINVOKE.new_Football_GoalArea(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
