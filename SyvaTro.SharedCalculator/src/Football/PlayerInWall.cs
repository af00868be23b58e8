/*
 * Wraps a native record of four Location corners: LowerLeft, UpperLeft, UpperRight and LowerRight.
 * Each setter passes the given Location's pointer to its own InstancePINVOKE function. Each getter
 * wraps the returned pointer as a new Location with ownership false, or returns null when the
 * pointer is zero. After every call, any exception the native side left pending is thrown. The
 * record is deleted on Dispose only when this wrapper created it.
 */
namespace SyvaTro.SharedCalculator.Football;

using System;
using System.Runtime.InteropServices;

public class PlayerInWall : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal PlayerInWall(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null PlayerInWall maps to a zero pointer, so it can be passed to native calls without a null
  /// check here.
  /// </summary>
  internal static HandleRef getCPtr(PlayerInWall obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~PlayerInWall() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Locks the wrapper, deletes the record if owned, then zeroes the handle. Any later call
  /// therefore does nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_PlayerInWall(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location LowerLeft {
    set {
      InstancePINVOKE.Football_PlayerInWall_LowerLeft_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_PlayerInWall_LowerLeft_get(swigCPtr);
      // The returned Location does not own its pointer. Each get builds a new wrapper around the
      // pointer that native code returns.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location UpperLeft {
    set {
      InstancePINVOKE.Football_PlayerInWall_UpperLeft_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_PlayerInWall_UpperLeft_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location UpperRight {
    set {
      InstancePINVOKE.Football_PlayerInWall_UpperRight_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_PlayerInWall_UpperRight_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location LowerRight {
    set {
      InstancePINVOKE.Football_PlayerInWall_LowerRight_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_PlayerInWall_LowerRight_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Ownership true: this wrapper deletes the PlayerInWall record it allocates.
  /// </summary>
  public PlayerInWall() : this(InstancePINVOKE.new_Football_PlayerInWall(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}
