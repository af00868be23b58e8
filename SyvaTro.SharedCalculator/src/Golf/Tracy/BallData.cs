/*
 * Wraps one native ball-data record, holding speed, launch angle, launch direction, spin axis and
 * spin rate, behind a HandleRef. Nothing is stored on the managed side: every get or set calls the
 * matching InstancePINVOKE function and then rethrows any pending native exception. Ownership
 * decides cleanup. The public constructor owns its native object and deletes it on Dispose or
 * finalization, while a wrapper made through the internal constructor with cMemoryOwn false never
 * deletes it.
 */
namespace SyvaTro.SharedCalculator.Golf.Tracy {
  using System;
  
  public class BallData : IDisposable {
    /// <summary>
    /// Native pointer plus a reference to this wrapper, so the wrapper cannot be finalized while a
    /// call that uses the pointer is in progress.
    /// </summary>
    private global::System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;
    
    /// <summary>
    /// Used when a native BallData already exists. Pass true only if this wrapper should delete it.
    /// </summary>
    internal BallData(global::System.IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
    }
    
    /// <summary>
    /// Converts a wrapper for a native call, giving a zero handle for null so callers need no
    /// separate null branch.
    /// </summary>
    internal static global::System.Runtime.InteropServices.HandleRef getCPtr(BallData obj) {
      return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
    }
    
        ~BallData() {
            Dispose(false);
    }
    
    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Under the lock, ownership is cleared before the native delete and the handle is zeroed
    /// afterwards. A second Dispose, or the finalizer after an explicit Dispose, therefore finds a
    /// zero handle and does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != global::System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_Tracy_BallData(swigCPtr);
          }
          swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
        }
      }
    }
    
    public double BallSpeed { 
      set {
        InstancePINVOKE.Golf_Tracy_BallData_BallSpeed_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        // The value is read first and returned only if no native exception is pending. Otherwise
        // it is discarded and the exception is thrown.
        double ret = InstancePINVOKE.Golf_Tracy_BallData_BallSpeed_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double LaunchAngle { 
      set {
        InstancePINVOKE.Golf_Tracy_BallData_LaunchAngle_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_BallData_LaunchAngle_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double LaunchDirection { 
      set {
        InstancePINVOKE.Golf_Tracy_BallData_LaunchDirection_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_BallData_LaunchDirection_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double SpinAxis { 
      set {
        InstancePINVOKE.Golf_Tracy_BallData_SpinAxis_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_BallData_SpinAxis_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double SpinRate { 
      set {
        InstancePINVOKE.Golf_Tracy_BallData_SpinRate_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_BallData_SpinRate_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Allocates a new native record and owns it, so this instance must be disposed, or finalized,
    /// to free it.
    /// </summary>
    public BallData() : this(InstancePINVOKE.new_Golf_Tracy_BallData(), true) {
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }
    
  }
}
