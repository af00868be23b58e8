/*
 * Holds normalization results in a native object: normalized launch data, normalized landing data
 * and a normalized trajectory. Each getter returns a new non-owning wrapper around the pointer
 * native code hands back, or null for a zero pointer. Each setter passes the handle of the wrapper
 * it is given. The results are read by the caller after native code fills them in. Only an
 * instance made by the public constructor frees its native object on Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf {

public class NormalizationOutput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  
  internal NormalizationOutput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  internal static HandleRef getCPtr(NormalizationOutput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  ~NormalizationOutput() {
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
          // Only the owning wrapper reaches this delete. Non-owning wrappers returned by the
          // getters below never do.
          InstancePINVOKE.delete_Golf_NormalizationOutput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }
  
  public NormalizedLaunchData NormalizedLaunchData {
    set {
      // The handle of the given launch data wrapper is passed to native code, not a managed copy
      // of its values.
      InstancePINVOKE.Golf_NormalizationOutput_NormalizedLaunchData_set(swigCPtr, NormalizedLaunchData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_NormalizationOutput_NormalizedLaunchData_get(swigCPtr);
      // Built with ownership false. Disposing the returned NormalizedLaunchData does not delete
      // the native data held by this output.
      NormalizedLaunchData ret = (cPtr == IntPtr.Zero) ? null : new NormalizedLaunchData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public TrajectoryLandingData NormalizedLandingData {
    set {
      // Landing data is set by handle in the same way as launch data, using the
      // TrajectoryLandingData wrapper's getCPtr.
      InstancePINVOKE.Golf_NormalizationOutput_NormalizedLandingData_set(swigCPtr, TrajectoryLandingData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_NormalizationOutput_NormalizedLandingData_get(swigCPtr);
      // Null only when native code returns a zero pointer. Otherwise each read gives a distinct
      // wrapper around whatever pointer came back.
      TrajectoryLandingData ret = (cPtr == IntPtr.Zero) ? null : new TrajectoryLandingData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector NormalizedTrajectory {
    set {
      InstancePINVOKE.Golf_NormalizationOutput_NormalizedTrajectory_set(swigCPtr, SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_NormalizationOutput_NormalizedTrajectory_get(swigCPtr);
      // Built with ownership false, the same way the measurement output builds its trajectory
      // wrapper, so the native vector is not freed through this wrapper.
      SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates and owns a native output object. Dispose it when done so the native memory is released
  /// without waiting for the finalizer.
  /// </summary>
  public NormalizationOutput() : this(InstancePINVOKE.new_Golf_NormalizationOutput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
