/*
 * Exposes a native score record with two double measures, Precision and Trajectory, and an Optimal
 * simulator output. All of them are read and written through native calls that rethrow pending
 * native errors.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy {

public class Score : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// When false, this wrapper is only a view, and Dispose merely forgets the pointer.
  /// </summary>
  protected bool swigCMemOwn;

  internal Score(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Score obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Score() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The non-zero handle check makes Dispose idempotent: a second call finds a zero handle and
    // does nothing.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_Tracy_Score(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public double Precision { 
    set {
      InstancePINVOKE.Golf_Tracy_Score_Precision_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_Tracy_Score_Precision_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Trajectory { 
    set {
      InstancePINVOKE.Golf_Tracy_Score_Trajectory_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_Tracy_Score_Trajectory_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SimulatorOutput Optimal { 
    set {
      // Setting Optimal to null passes a zero pointer, since getCPtr maps null to IntPtr.Zero;
      // what happens next is decided in native code.
      InstancePINVOKE.Golf_Tracy_Score_Optimal_set(swigCPtr, SimulatorOutput.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = InstancePINVOKE.Golf_Tracy_Score_Optimal_get(swigCPtr);
      // The returned SimulatorOutput does not own its native memory, so disposing it does not
      // delete the score's native data.
      SimulatorOutput ret = (tmp == IntPtr.Zero) ? null : new SimulatorOutput(tmp, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The new wrapper owns the native Score it allocates.
  /// </summary>
  public Score() : this(InstancePINVOKE.new_Golf_Tracy_Score(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
