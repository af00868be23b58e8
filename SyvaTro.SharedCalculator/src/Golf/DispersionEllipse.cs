/*
 * Carries a native ellipse description of five doubles and a visibility flag, each forwarded to
 * native memory on every access rather than stored in the wrapper. Reads and writes go through
 * InstancePINVOKE followed by a pending-exception check, so a native error surfaces as a C#
 * exception at the accessor that caused it. Instances from the public constructor own the native
 * object and delete it on Dispose or finalization, while instances wrapped with a false ownership
 * flag only drop their handle.
 */
namespace SyvaTro.SharedCalculator.Golf;

using System;
using System.Runtime.InteropServices;

public class DispersionEllipse : IDisposable {
  /// <summary>
  /// Set once in the constructor and zeroed by Dispose; the HandleRef target is this wrapper, so
  /// the wrapper stays alive while native code uses the pointer.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal DispersionEllipse(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(DispersionEllipse obj) {
    // A null argument gives a zero handle rather than a NullReferenceException.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~DispersionEllipse() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock guards the check-delete-reset sequence so the native delete runs once even when
    // Dispose is called from two threads.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_DispersionEllipse(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public double A { 
    set {
      InstancePINVOKE.Golf_DispersionEllipse_A_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The value is read before the pending check, but if an error was raised that value is
      // discarded and the exception is thrown instead.
      double ret = InstancePINVOKE.Golf_DispersionEllipse_A_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double B { 
    set {
      InstancePINVOKE.Golf_DispersionEllipse_B_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DispersionEllipse_B_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Angle { 
    set {
      InstancePINVOKE.Golf_DispersionEllipse_Angle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DispersionEllipse_Angle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double CtrX { 
    set {
      // No validation happens on the managed side; any double, including NaN or infinity, is
      // forwarded as given.
      InstancePINVOKE.Golf_DispersionEllipse_CtrX_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DispersionEllipse_CtrX_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double CtrY { 
    set {
      InstancePINVOKE.Golf_DispersionEllipse_CtrY_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DispersionEllipse_CtrY_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool Visible { 
    set {
      InstancePINVOKE.Golf_DispersionEllipse_Visible_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Golf_DispersionEllipse_Visible_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The public constructor always owns what it creates, so disposing the instance deletes the
  /// native ellipse.
  /// </summary>
  public DispersionEllipse() : this(InstancePINVOKE.new_Golf_DispersionEllipse(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}
