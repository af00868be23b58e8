/*
 * Wraps a native record of a goalkeeper's coverage: two point vectors (a coverage area and an
 * uncertainty area), the keeper's position and two margins. Vector and Location properties cross
 * the boundary as pointers, and their getters return wrappers that do not own the native data. The
 * two double margins are passed by value in both directions. The public constructor creates the
 * native object and the wrapper owns it, so Dispose or the finalizer deletes it once. A pointer
 * adopted through the internal constructor is deleted only if cMemoryOwn was true.
 */
namespace SyvaTro.SharedCalculator.Football {

using System;
using System.Runtime.InteropServices;

public class GoalKeeperCoverage : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GoalKeeperCoverage(IntPtr cPtr, bool cMemoryOwn) {
    // Ownership is fixed here at construction. A false value means this wrapper never deletes the
    // native object.
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GoalKeeperCoverage obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was not called, since Dispose suppresses finalization. It releases the
  /// native object through the same path.
  /// </summary>
  ~GoalKeeperCoverage() {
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
          InstancePINVOKE.delete_Football_GoalKeeperCoverage(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public SyvaTro.SharedCalculator.std.KickLocationVector CoverageArea {
    set {
      InstancePINVOKE.Football_GoalKeeperCoverage_CoverageArea_set(swigCPtr, SyvaTro.SharedCalculator.std.KickLocationVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalKeeperCoverage_CoverageArea_get(swigCPtr);
      // Reading CoverageArea twice yields two wrappers around the pointer the native getter
      // returns. Disposing either one leaves the native vector intact because neither owns it.
      SyvaTro.SharedCalculator.std.KickLocationVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.KickLocationVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.KickLocationVector UncertaintyArea {
    set {
      InstancePINVOKE.Football_GoalKeeperCoverage_UncertaintyArea_set(swigCPtr, SyvaTro.SharedCalculator.std.KickLocationVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalKeeperCoverage_UncertaintyArea_get(swigCPtr);
      // UncertaintyArea follows the same non-owning rule as CoverageArea. A zero pointer gives
      // null rather than an empty vector.
      SyvaTro.SharedCalculator.std.KickLocationVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.KickLocationVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location GoalKeeperPosition {
    set {
      InstancePINVOKE.Football_GoalKeeperCoverage_GoalKeeperPosition_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_GoalKeeperCoverage_GoalKeeperPosition_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double KeeperMargin {
    set {
      // The double is passed by value with no range check here, so negative or NaN margins reach
      // the native object as given.
      InstancePINVOKE.Football_GoalKeeperCoverage_KeeperMargin_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_GoalKeeperCoverage_KeeperMargin_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double PostMargin {
    set {
      InstancePINVOKE.Football_GoalKeeperCoverage_PostMargin_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_GoalKeeperCoverage_PostMargin_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public GoalKeeperCoverage() : this(InstancePINVOKE.new_Football_GoalKeeperCoverage(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
