/*
 * Holds the result of a driver optimization as an object that lives in native memory and is
 * reached through P/Invoke calls on InstancePINVOKE. Nine numeric properties read and write scalar
 * fields directly. Three nested objects (launch data, landing data and trajectory vectors) come
 * back as further wrappers over native memory. After every native call, a pending-exception flag
 * is checked, so a native failure surfaces as a managed exception on the line that caused it. A
 * wrapper may or may not own its native object; ownership decides whether Dispose frees that
 * memory or only forgets the pointer.
 */
namespace SyvaTro.SharedCalculator.Golf {

using System;
using System.Runtime.InteropServices;

public class DriverOptimizationOutput : IDisposable {
  /// <summary>
  /// Native address of the wrapped object. The HandleRef pairs it with this wrapper so the wrapper
  /// cannot be collected while a P/Invoke call that receives the handle is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object on disposal. The public constructor
  /// sets it to true; wrappers handed out by property getters get false.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Adopts an existing native pointer. Callers choose cMemoryOwn according to who frees the
  /// memory; passing true for memory owned elsewhere would make Dispose delete it.
  /// </summary>
  internal DriverOptimizationOutput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets other wrappers pass this object to native code; a null argument becomes a zero handle
  /// instead of throwing.
  /// </summary>
  internal static HandleRef getCPtr(DriverOptimizationOutput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~DriverOptimizationOutput() {
    Dispose(false);
  }

  /// <summary>
  /// Frees native memory now and removes the object from the finalizer queue, so the finalizer
  /// cannot run the cleanup again.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The explicit path and the finalizer path do the same work here; the disposing flag does not
  /// change what happens.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    // Locking on the instance keeps two Dispose calls from both seeing a nonzero handle and
    // deleting the native object twice.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the native delete, so a repeated call cannot reach delete
          // again even if the handle were still set.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_DriverOptimizationOutput(swigCPtr);
        }
        // A zero handle makes later Dispose calls do nothing. Property accessors after this point
        // pass a zero pointer to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Each scalar property follows the same pattern: call the native accessor, then rethrow any
  /// exception the native side recorded during that call.
  /// </summary>
  public double OptimizationLevel {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_OptimizationLevel_set(swigCPtr, value);
      // The native side records errors in a pending slot instead of unwinding across the boundary.
      // Retrieve hands that exception back so it can be thrown here.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The value is read before the pending check. If an error was recorded, the exception is
      // thrown and this value is discarded.
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_OptimizationLevel_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The two limit values are stored separately from OptimizationLevel. No setter here checks any
  /// ordering between the level and its limits.
  /// </summary>
  public double OptimizationLevelLimit1 {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_OptimizationLevelLimit1_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_OptimizationLevelLimit1_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double OptimizationLevelLimit2 {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_OptimizationLevelLimit2_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_OptimizationLevelLimit2_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double DistanceLevel {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_DistanceLevel_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_DistanceLevel_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double DistanceLevelLimit1 {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_DistanceLevelLimit1_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_DistanceLevelLimit1_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double DistanceLevelLimit2 {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_DistanceLevelLimit2_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_DistanceLevelLimit2_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightLevel {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_HeightLevel_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_HeightLevel_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightLevelLimit1 {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_HeightLevelLimit1_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_HeightLevelLimit1_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightLevelLimit2 {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_HeightLevelLimit2_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationOutput_HeightLevelLimit2_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Gives access to a nested native object instead of a copied managed value.
  /// </summary>
  public DriverOptimizedLaunchData LaunchData {
    set {
      // A null value is sent to native code as a zero pointer; what the native setter does with it
      // is decided there.
      InstancePINVOKE.Golf_DriverOptimizationOutput_LaunchData_set(swigCPtr, DriverOptimizedLaunchData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_DriverOptimizationOutput_LaunchData_get(swigCPtr);
      // The getter wraps the returned pointer without ownership, so disposing the result never
      // frees that memory. It holds no reference to this wrapper, so it does not keep this object
      // alive. A zero pointer yields null, and each call builds a new wrapper instance.
      DriverOptimizedLaunchData ret = (cPtr == IntPtr.Zero) ? null : new DriverOptimizedLaunchData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public DriverOptimizedLandingData LandingData {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_LandingData_set(swigCPtr, DriverOptimizedLandingData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_DriverOptimizationOutput_LandingData_get(swigCPtr);
      DriverOptimizedLandingData ret = (cPtr == IntPtr.Zero) ? null : new DriverOptimizedLandingData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// A vector of position vectors, exposed through the same non-owning wrapper pattern as
  /// LaunchData.
  /// </summary>
  public SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector Trajectory {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_Trajectory_set(swigCPtr, SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_DriverOptimizationOutput_Trajectory_get(swigCPtr);
      SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// A single position vector, separate from Trajectory; nothing here ties its length to the
  /// elements of Trajectory.
  /// </summary>
  public SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector TrajectoryLower {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_TrajectoryLower_set(swigCPtr, SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_DriverOptimizationOutput_TrajectoryLower_get(swigCPtr);
      SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Mirrors TrajectoryLower; the two are read and written independently.
  /// </summary>
  public SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector TrajectoryUpper {
    set {
      InstancePINVOKE.Golf_DriverOptimizationOutput_TrajectoryUpper_set(swigCPtr, SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_DriverOptimizationOutput_TrajectoryUpper_get(swigCPtr);
      SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates a fresh native object and takes ownership of it, so this wrapper's Dispose or
  /// finalizer frees it.
  /// </summary>
  public DriverOptimizationOutput() : this(InstancePINVOKE.new_Golf_DriverOptimizationOutput(), true) {
    // The native constructor can record an error. In that case this throws after the handle has
    // already been stored.
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
