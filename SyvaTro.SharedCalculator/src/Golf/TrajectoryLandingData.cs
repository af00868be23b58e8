/*
 * Wraps one native record of landing results. It holds carry and total positions as X, Y and Z
 * components, their scalar and side values, maximum height, hang time and landing angle, ball
 * speed and spin rate. The wrapper caches nothing: each property get or set crosses to a dedicated
 * InstancePINVOKE function on the shared handle, then rethrows any exception the native call left
 * pending. The native object is deleted by Dispose or the finalizer only when this wrapper owns
 * it, which the public constructor arranges.
 */
namespace SyvaTro.SharedCalculator.Golf {
  using System;
  
  public class TrajectoryLandingData : IDisposable {
    /// <summary>
    /// The HandleRef ties the wrapper's lifetime to each native call, so garbage collection cannot
    /// finalize and delete the object while a call is still using the pointer.
    /// </summary>
    private global::System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// Ownership flag read by Dispose. False means another owner frees the native record and this
    /// wrapper only points at it.
    /// </summary>
    protected bool swigCMemOwn;
    
    /// <summary>
    /// Adopts an existing native pointer. cMemoryOwn chooses whether Dispose will delete it.
    /// </summary>
    internal TrajectoryLandingData(global::System.IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
    }
    
    /// <summary>
    /// Gives other wrappers access to the handle. A null argument yields a zero handle rather than
    /// a NullReferenceException.
    /// </summary>
    internal static global::System.Runtime.InteropServices.HandleRef getCPtr(TrajectoryLandingData obj) {
      return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
    }
    
        ~TrajectoryLandingData() {
            Dispose(false);
    }
    
    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Locking on the instance keeps an explicit Dispose and the finalizer from both reaching the
    /// delete. Clearing swigCMemOwn first and zeroing the handle last leave the object in a state
    /// where any later Dispose skips straight past the pointer check.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != global::System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_TrajectoryLandingData(swigCPtr);
          }
          swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
        }
      }
    }
    
    /// <summary>
    /// Each coordinate is its own native field with its own setter. Writing CarryX does not touch
    /// Carry or CarrySide anywhere in this wrapper, so callers keep them consistent themselves if
    /// they need to.
    /// </summary>
    public double CarryX { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_CarryX_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_CarryX_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double CarryY { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_CarryY_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_CarryY_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double CarryZ { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_CarryZ_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_CarryZ_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Stored separately from CarryX, CarryY and CarryZ. No code here derives it from them.
    /// </summary>
    public double Carry { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_Carry_set(swigCPtr, value);
        // Rethrows an error that the native setter recorded, so a rejected value surfaces at the
        // assignment rather than at a later read.
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_Carry_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Separate native field, read and written on its own like Carry.
    /// </summary>
    public double CarrySide { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_CarrySide_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_CarrySide_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// The total coordinates follow the same layout as the carry ones: three independent fields,
    /// each with its own native accessors.
    /// </summary>
    public double TotalX { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_TotalX_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_TotalX_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double TotalY { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_TotalY_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_TotalY_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double TotalZ { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_TotalZ_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_TotalZ_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Independent of TotalX, TotalY and TotalZ on the managed side. Setting one does not change
    /// the others through this wrapper.
    /// </summary>
    public double Total { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_Total_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_Total_get(swigCPtr);
        // The native result is read before the pending check, and it is dropped if an exception is
        // waiting.
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double TotalSide { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_TotalSide_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_TotalSide_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Plain stored value, returned exactly as the native getter reports it, with no conversion or
    /// clamping here.
    /// </summary>
    public double MaxHeight { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_MaxHeight_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_MaxHeight_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Like every property here, a read after Dispose passes the zero handle to the native call.
    /// </summary>
    public double HangTime { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_HangTime_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_HangTime_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Stored value. The wrapper applies no unit conversion or range check to it.
    /// </summary>
    public double LandingAngle { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_LandingAngle_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_LandingAngle_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Each access is a fresh native call, so reading several landing values means one call per
    /// property.
    /// </summary>
    public double LandingBallSpeed { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_LandingBallSpeed_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_LandingBallSpeed_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Last of the stored values. Like the rest, it is exposed with both a getter and a setter.
    /// </summary>
    public double LandingSpinRate { 
      set {
        InstancePINVOKE.Golf_TrajectoryLandingData_LandingSpinRate_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_TrajectoryLandingData_LandingSpinRate_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Creates a native record owned by this wrapper. The constructor throws if the native side
    /// recorded an error while building it.
    /// </summary>
    public TrajectoryLandingData() : this(InstancePINVOKE.new_Golf_TrajectoryLandingData(), true) {
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }
    
  }
}
