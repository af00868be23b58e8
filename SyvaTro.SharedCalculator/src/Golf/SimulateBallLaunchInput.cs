/*
 * Wraps a native record of launch values and simulation settings: ball speed, launch angle and
 * direction, spin axis, spin rate, a bounce-and-roll spin rate, landing height, and three enum
 * choices for ball type, surface hardness and surface type. Every property forwards to one native
 * getter or setter and then rethrows any exception the native side left pending. Enum properties
 * cross the boundary as plain ints. The record is allocated and owned by the public constructor
 * and freed once by Dispose or the finalizer.
 */
namespace SyvaTro.SharedCalculator.Golf {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// SimulateBallLaunchInput struct, containing Launch data and simulation-parameters
/// </summary>
public class SimulateBallLaunchInput : IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper, keeping the wrapper reachable while a native call
  /// uses the pointer.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// When true, disposal deletes the native record; it is turned off before the delete.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps a pointer created elsewhere; passing false leaves deletion to the creator.
  /// </summary>
  internal SimulateBallLaunchInput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null input yields a zero-pointer handle for native calls.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(SimulateBallLaunchInput obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Fallback release for an undisposed input; it never runs after Dispose, because Dispose
  /// suppresses finalization.
  /// </summary>
  ~SimulateBallLaunchInput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock prevents two release paths from deleting the record at once.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Example: calling Dispose twice deletes once; the first call clears this flag and
          // zeroes the handle, and the second finds a zero handle and returns.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_SimulateBallLaunchInput(swigCPtr);
        }
        // Zeroed for owning and non-owning wrappers alike.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Written straight into the native record; no range check is made in this wrapper.
  /// </summary>
  public double BallSpeed {
    set {
      InstancePINVOKE.Golf_SimulateBallLaunchInput_BallSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBallLaunchInput_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LandingHeight {
    set {
      InstancePINVOKE.Golf_SimulateBallLaunchInput_LandingHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBallLaunchInput_LandingHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngle {
    set {
      InstancePINVOKE.Golf_SimulateBallLaunchInput_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBallLaunchInput_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchDirection {
    set {
      InstancePINVOKE.Golf_SimulateBallLaunchInput_LaunchDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBallLaunchInput_LaunchDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinAxis {
    set {
      InstancePINVOKE.Golf_SimulateBallLaunchInput_SpinAxis_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBallLaunchInput_SpinAxis_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRate {
    set {
      InstancePINVOKE.Golf_SimulateBallLaunchInput_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBallLaunchInput_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// A spin-rate field kept alongside SpinRate; each is set on its own, and writing one does not
  /// change the other here.
  /// </summary>
  public double SpinRateBounceAndRoll {
    set {
      InstancePINVOKE.Golf_SimulateBallLaunchInput_SpinRateBounceAndRoll_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBallLaunchInput_SpinRateBounceAndRoll_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public BallType BallType {
    set {
      // The enum is sent as its int value; the native side receives only the number.
      InstancePINVOKE.Golf_SimulateBallLaunchInput_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Casting an int to a C# enum does not validate it, so a number with no named member comes
      // back as an unnamed BallType value rather than an error.
      BallType ret = (BallType)InstancePINVOKE.Golf_SimulateBallLaunchInput_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SurfaceHardness SurfaceHardness {
    set {
      // Same int conversion as BallType; numbers without a named member pass through unchecked in
      // both directions.
      InstancePINVOKE.Golf_SimulateBallLaunchInput_SurfaceHardness_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      SurfaceHardness ret = (SurfaceHardness)InstancePINVOKE.Golf_SimulateBallLaunchInput_SurfaceHardness_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// SurfaceType uses the same int round trip as the other two enums.
  /// </summary>
  public SurfaceType SurfaceType {
    set {
      InstancePINVOKE.Golf_SimulateBallLaunchInput_SurfaceType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      SurfaceType ret = (SurfaceType)InstancePINVOKE.Golf_SimulateBallLaunchInput_SurfaceType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a fresh native input record owned by this wrapper, so it is freed on disposal.
  /// </summary>
  public SimulateBallLaunchInput() : this(InstancePINVOKE.new_Golf_SimulateBallLaunchInput(), true) {
    // Native errors pending from the allocation are thrown before the constructor returns.
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
