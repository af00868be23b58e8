/*
 * Wraps a native penalty output that holds a single PenaltyResult. The value crosses the boundary
 * as an int, and every accessor rethrows any exception the native call left pending. Only wrappers
 * made with the public constructor delete the native record.
 */
namespace SyvaTro.SharedCalculator.Football;

using System;
using System.Runtime.InteropServices;

public class PenaltyOutput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal PenaltyOutput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(PenaltyOutput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~PenaltyOutput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_PenaltyOutput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public PenaltyResult Result {
    set {
      // The enum is cast to int for the native call. C# allows casting a number outside
      // PenaltyResult's named values, so such a value is passed on as its plain integer.
      InstancePINVOKE.Football_PenaltyOutput_Result_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The int returned from native code is cast back to PenaltyResult without checking that it
      // names a defined member.
      PenaltyResult ret = (PenaltyResult)InstancePINVOKE.Football_PenaltyOutput_Result_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public PenaltyOutput() : this(InstancePINVOKE.new_Football_PenaltyOutput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}
