/*
 * Represents one measured shot outcome (shape, carry, total, height and trajectory class) that is
 * stored in native memory and exposed as managed properties. Each access is a separate native call
 * followed by a check that rethrows any pending native error, so a failing set throws after the
 * native call returns. Disposal and finalization free the native object only when this wrapper
 * created it.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy {

public class PlayerShot : IDisposable {
  /// <summary>
  /// Handle to the native PlayerShot. It is zeroed after disposal, and from then on every property
  /// passes a null pointer to native code.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal PlayerShot(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(PlayerShot obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization; it releases an
  /// owned native object that was left behind.
  /// </summary>
  ~PlayerShot() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The flag is cleared first. The handle is zeroed afterwards whether or not this wrapper
        // owned it, so a non-owning view also stops pointing at the native object.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_Tracy_PlayerShot(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ShotShape ShotShape { 
    set {
      InstancePINVOKE.Golf_Tracy_PlayerShot_ShotShape_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_Tracy_PlayerShot_ShotShape_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      // The native int is cast without range checking, so ShotShape may hold a value that matches
      // no named member.
      return (ShotShape)ret;
    } 
  }

  /// <summary>
  /// Carry, Total and Height are plain doubles passed through unchanged; no units or ranges are
  /// enforced on this side.
  /// </summary>
  public double Carry { 
    set {
      InstancePINVOKE.Golf_Tracy_PlayerShot_Carry_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_Tracy_PlayerShot_Carry_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Total { 
    set {
      InstancePINVOKE.Golf_Tracy_PlayerShot_Total_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_Tracy_PlayerShot_Total_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Height { 
    set {
      InstancePINVOKE.Golf_Tracy_PlayerShot_Height_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_Tracy_PlayerShot_Height_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public TrajectoryType TrajectoryType { 
    set {
      InstancePINVOKE.Golf_Tracy_PlayerShot_TrajectoryType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_Tracy_PlayerShot_TrajectoryType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (TrajectoryType)ret;
    } 
  }

  public PlayerShot() : this(InstancePINVOKE.new_Golf_Tracy_PlayerShot(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
