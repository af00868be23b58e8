/*
 * Gives managed code access to one native field goal output record, holding a result code and a
 * distance. The public constructor creates a native object that this wrapper owns, while the
 * internal one wraps an existing pointer with whatever ownership the caller states. Each property
 * reads or writes the native field directly, then throws any exception the native layer left
 * pending during that call. Dispose or the finalizer deletes the native object only when this
 * wrapper owns it.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {
using System;
using System.Runtime.InteropServices;

public class FieldGoalOutput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal FieldGoalOutput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(FieldGoalOutput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~FieldGoalOutput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before the delete and under the lock, so a later Dispose call or
          // the finalizer finds nothing left to free.
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_FieldGoalOutput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public FieldGoalOutputResult Result { set {
      InstancePINVOKE.AmericanFootball_FieldGoalOutput_Result_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.AmericanFootball_FieldGoalOutput_Result_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (FieldGoalOutputResult)ret;
    } 
  }

  public double Distance { set {
      InstancePINVOKE.AmericanFootball_FieldGoalOutput_Distance_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_FieldGoalOutput_Distance_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public FieldGoalOutput() : this(InstancePINVOKE.new_AmericanFootball_FieldGoalOutput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
