/*
 * Wraps a native optimal-stroke record so managed code can read and write its fields; each
 * property getter and setter forwards to a matching native function through InstancePINVOKE, then
 * rethrows any error that call left pending. An instance either owns its native object, when made
 * by the public constructor, or only views one, when made by the internal constructor with
 * ownership false. Only owners free native memory on Dispose or finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy {

public class OptimalStroke : IDisposable {
  /// <summary>
  /// HandleRef keeps this wrapper reachable for the duration of each native call, so the finalizer
  /// cannot free the object while the call is still using the pointer.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object; it is cleared before deletion so a
  /// repeated Dispose cannot delete twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal OptimalStroke(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(OptimalStroke obj) {
    // A null wrapper maps to a zero handle, so setters given null pass a null pointer to native
    // code instead of throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OptimalStroke() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock serializes concurrent Dispose calls on one instance. Zeroing the handle after
    // deletion means later property calls pass a null pointer rather than a freed one.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_Tracy_OptimalStroke(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ClubData ClubData { 
    set {
      InstancePINVOKE.Golf_Tracy_OptimalStroke_ClubData_set(swigCPtr, ClubData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = InstancePINVOKE.Golf_Tracy_OptimalStroke_ClubData_get(swigCPtr);
      // A zero pointer from native code becomes null. Otherwise the wrapper is built with
      // ownership false, so disposing it frees nothing and the memory stays under native control.
      ClubData ret = (tmp == IntPtr.Zero) ? null : new ClubData(tmp, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinLoft { 
    set {
      InstancePINVOKE.Golf_Tracy_OptimalStroke_SpinLoft_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_Tracy_OptimalStroke_SpinLoft_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double FacePath { 
    set {
      InstancePINVOKE.Golf_Tracy_OptimalStroke_FacePath_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_Tracy_OptimalStroke_FacePath_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public TrajectoryType TrajectoryType { 
    set {
      InstancePINVOKE.Golf_Tracy_OptimalStroke_TrajectoryType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_Tracy_OptimalStroke_TrajectoryType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (TrajectoryType)ret;
    } 
  }

  public ShotShape ShotShape { 
    set {
      InstancePINVOKE.Golf_Tracy_OptimalStroke_ShotShape_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_Tracy_OptimalStroke_ShotShape_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (ShotShape)ret;
    } 
  }

  public SimulatorOutput SimulatorOutputClubDelivery { 
    set {
      InstancePINVOKE.Golf_Tracy_OptimalStroke_SimulatorOutputClubDelivery_set(swigCPtr, SimulatorOutput.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = InstancePINVOKE.Golf_Tracy_OptimalStroke_SimulatorOutputClubDelivery_get(swigCPtr);
      SimulatorOutput ret = (tmp == IntPtr.Zero) ? null : new SimulatorOutput(tmp, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public OptimalStroke() : this(InstancePINVOKE.new_Golf_Tracy_OptimalStroke(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
