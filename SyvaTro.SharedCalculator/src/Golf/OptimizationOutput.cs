/*
 * Wraps a native optimization-result record and exposes its fields to managed code: a level value
 * with two limit values each for optimization, distance and height, the launch and landing data,
 * and a set of trajectories. Scalar properties forward doubles through InstancePINVOKE;
 * object-valued properties pass or receive raw pointers and wrap results in non-owning wrappers.
 * Every accessor rethrows an exception left pending by the native call. Only an instance made by
 * the public constructor owns and deletes its native record, once, on Dispose or finalization.
 */
namespace SyvaTro.SharedCalculator.Golf {

using global::System;
using global::System.Runtime.InteropServices;

public class OptimizationOutput : IDisposable {
  /// <summary>
  /// The HandleRef ties the pointer to this wrapper so garbage collection cannot finalize it in the
  /// middle of a native call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose deletes the native record or merely drops the pointer.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Lets other code wrap an existing pointer; passing false makes the result a view that never
  /// frees the memory.
  /// </summary>
  internal OptimizationOutput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero handle for null, so setters that take another wrapper's pointer accept null.
  /// </summary>
  internal static HandleRef getCPtr(OptimizationOutput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Covers owning instances that were not disposed, through the same cleanup path as Dispose.
  /// </summary>
  ~OptimizationOutput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Serializes cleanup on this instance so the delete below runs at most once, even if two
    // Dispose calls race.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_OptimizationOutput(swigCPtr);
        }
        // With the handle zeroed, a later Dispose skips everything and accessors hand a null
        // pointer to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public double OptimizationLevel {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_OptimizationLevel_set(swigCPtr, value);
      // The pending-exception check follows every native call, because errors raised on the native
      // side are held rather than thrown across the boundary.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_OptimizationLevel_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double OptimizationLevelLimit1 {
    set {
      // Each level value has two limit fields next to it; the wrapper stores all three
      // independently and neither compares nor orders them.
      InstancePINVOKE.Golf_OptimizationOutput_OptimizationLevelLimit1_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_OptimizationLevelLimit1_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double OptimizationLevelLimit2 {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_OptimizationLevelLimit2_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_OptimizationLevelLimit2_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double DistanceLevel {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_DistanceLevel_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_DistanceLevel_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double DistanceLevelLimit1 {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_DistanceLevelLimit1_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_DistanceLevelLimit1_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double DistanceLevelLimit2 {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_DistanceLevelLimit2_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_DistanceLevelLimit2_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightLevel {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_HeightLevel_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_HeightLevel_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightLevelLimit1 {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_HeightLevelLimit1_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_HeightLevelLimit1_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightLevelLimit2 {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_HeightLevelLimit2_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationOutput_HeightLevelLimit2_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public OptimizedLaunchData LaunchData {
    set {
      // Only the pointer of the given launch data is handed over; the managed wrapper passed in is
      // not kept by this object.
      InstancePINVOKE.Golf_OptimizationOutput_LaunchData_set(swigCPtr, OptimizedLaunchData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_OptimizationOutput_LaunchData_get(swigCPtr);
      // Returns null for a zero pointer, else a fresh non-owning wrapper each time, so disposing
      // it frees nothing and two reads yield distinct objects.
      OptimizedLaunchData ret = (cPtr == IntPtr.Zero) ? null : new OptimizedLaunchData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public OptimizedLandingData LandingData {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_LandingData_set(swigCPtr, OptimizedLandingData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_OptimizationOutput_LandingData_get(swigCPtr);
      // Landing data follows the same rule as launch data: a new wrapper per read that does not
      // own the pointer.
      OptimizedLandingData ret = (cPtr == IntPtr.Zero) ? null : new OptimizedLandingData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector Trajectory {
    set {
      // Trajectory is a vector of vectors of ball positions, unlike the lower and upper
      // trajectories below, which are single vectors.
      InstancePINVOKE.Golf_OptimizationOutput_Trajectory_set(swigCPtr, SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_OptimizationOutput_Trajectory_get(swigCPtr);
      // The returned vector wrapper does not own its pointer, so it is only a view of this
      // record's trajectory collection.
      SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector TrajectoryLower {
    set {
      // Lower and upper trajectories share the single-vector type and the same getCPtr
      // pass-through, so a null value reaches native code as a zero pointer.
      InstancePINVOKE.Golf_OptimizationOutput_TrajectoryLower_set(swigCPtr, SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_OptimizationOutput_TrajectoryLower_get(swigCPtr);
      SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector TrajectoryUpper {
    set {
      InstancePINVOKE.Golf_OptimizationOutput_TrajectoryUpper_set(swigCPtr, SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_OptimizationOutput_TrajectoryUpper_get(swigCPtr);
      // Same non-owning wrap as TrajectoryLower; reading upper and lower gives two separate
      // wrapper objects.
      SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.TrajectoryBallPositionVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates and owns a new native result record; the chained constructor wraps the pointer
  /// before the pending-exception check runs.
  /// </summary>
  public OptimizationOutput() : this(InstancePINVOKE.new_Golf_OptimizationOutput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
