/*
 * Wraps a native record describing impact: three double values (offset, height and dynamic lie)
 * and a bool telling whether the club hits the ball. Each property forwards to InstancePINVOKE and
 * rethrows any error the native side recorded during the call. Disposal follows the same ownership
 * rule as the other wrappers: only an owning instance deletes its native object, and the handle is
 * zeroed so later Dispose calls do nothing.
 */
namespace SyvaTro.SharedCalculator.Golf {

using System;
using System.Runtime.InteropServices;

public class ImpactLocation : IDisposable {
  /// <summary>
  /// Native address held with this wrapper so the wrapper is not collected during a call that uses
  /// it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Set to true by the public constructor, meaning this wrapper frees the native record on
  /// disposal.
  /// </summary>
  protected bool swigCMemOwn;

  internal ImpactLocation(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ImpactLocation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ImpactLocation() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Locked so the explicit and finalizer paths cannot both delete the native object; ownership is
  /// dropped before the delete.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_ImpactLocation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The value lives in native memory and is read or written on each access; the pending-exception
  /// check turns native errors into managed ones.
  /// </summary>
  public double ImpactOffset {
    set {
      InstancePINVOKE.Golf_ImpactLocation_ImpactOffset_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ImpactLocation_ImpactOffset_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double ImpactHeight {
    set {
      InstancePINVOKE.Golf_ImpactLocation_ImpactHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ImpactLocation_ImpactHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double DynamicLie {
    set {
      InstancePINVOKE.Golf_ImpactLocation_DynamicLie_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ImpactLocation_DynamicLie_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The bool is passed to and from the native field through P/Invoke marshalling; nothing here
  /// ties it to the three numeric values.
  /// </summary>
  public bool ClubHitsBall {
    set {
      InstancePINVOKE.Golf_ImpactLocation_ClubHitsBall_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Golf_ImpactLocation_ClubHitsBall_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates and owns a new native record. An error recorded by native construction is thrown after
  /// the wrapper already holds the handle.
  /// </summary>
  public ImpactLocation() : this(InstancePINVOKE.new_Golf_ImpactLocation(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
