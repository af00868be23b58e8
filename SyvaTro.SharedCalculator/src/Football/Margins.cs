/*
 * Wraps a native record of two double margins, GoalKeeperMargin and PostMargin. Each is read and
 * written through its own InstancePINVOKE call, and each call is followed by a rethrow of any
 * pending native exception. The wrapper deletes the record only if it created it, once, on Dispose
 * or finalization.
 */
namespace SyvaTro.SharedCalculator.Football;

using System;
using System.Runtime.InteropServices;

public class Margins : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal Margins(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Margins obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Margins() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Clears ownership before the delete call and zeroes the handle afterwards, so a later Dispose
  /// or finalizer run finds nothing to free.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_Margins(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Both margins are passed and returned by value as doubles. This class applies no range checks,
  /// so any double, including NaN or a negative number, reaches native code unchanged.
  /// </summary>
  public double GoalKeeperMargin {
    set {
      InstancePINVOKE.Football_Margins_GoalKeeperMargin_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_Margins_GoalKeeperMargin_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double PostMargin {
    set {
      InstancePINVOKE.Football_Margins_PostMargin_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_Margins_PostMargin_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates an owned native Margins record.
  /// </summary>
  public Margins() : this(InstancePINVOKE.new_Football_Margins(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}
