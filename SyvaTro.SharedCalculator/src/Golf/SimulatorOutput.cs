/*
 * Holds a simulation's results natively and exposes them through this handle: launch data, landing
 * data and the full trajectory as a vector of vectors of ball positions. Each getter fetches a
 * native pointer and wraps it in a new object that does not take ownership, with a zero pointer
 * becoming null. Each setter passes the given wrapper's handle. Native errors are rethrown after
 * every call, and disposal frees the native result object once.
 */
namespace SyvaTro.SharedCalculator.Golf {

using global::System;
using global::System.Runtime.InteropServices;

public class SimulatorOutput : IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True for instances made by the public constructor, which owns the native result object; false
  /// for wrappers that only borrow a pointer.
  /// </summary>
  protected bool swigCMemOwn;

  internal SimulatorOutput(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(SimulatorOutput obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~SimulatorOutput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock and zero-handle check make repeated or concurrent disposal harmless.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_SimulatorOutput(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public LaunchData LaunchData {
    set {
      // A null LaunchData is passed as a zero handle through getCPtr.
      InstancePINVOKE.Golf_SimulatorOutput_LaunchData_set(swigCPtr, LaunchData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = InstancePINVOKE.Golf_SimulatorOutput_LaunchData_get(swigCPtr);
      // A new non-owning wrapper is made on every read. Disposing it leaves this result's
      // ownership flag untouched.
      LaunchData ret = (cPtr == global::System.IntPtr.Zero) ? null : new LaunchData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public TrajectoryLandingData LandingData {
    set {
      InstancePINVOKE.Golf_SimulatorOutput_LandingData_set(swigCPtr, TrajectoryLandingData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = InstancePINVOKE.Golf_SimulatorOutput_LandingData_get(swigCPtr);
      // A zero pointer from the native getter is returned as null rather than as a wrapper around
      // address zero.
      TrajectoryLandingData ret = (cPtr == global::System.IntPtr.Zero) ? null : new TrajectoryLandingData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public std.TrajectoryBallPositionVectorVector Trajectory {
    set {
      InstancePINVOKE.Golf_SimulatorOutput_Trajectory_set(swigCPtr, std.TrajectoryBallPositionVectorVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = InstancePINVOKE.Golf_SimulatorOutput_Trajectory_get(swigCPtr);
      // Trajectory is exposed as nested native vectors; this wrapper is also created without
      // ownership and is rebuilt on each access.
      std.TrajectoryBallPositionVectorVector ret = (cPtr == global::System.IntPtr.Zero) ? null : new std.TrajectoryBallPositionVectorVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates an owned, empty native result object; the caller should dispose it when done.
  /// </summary>
  public SimulatorOutput() : this(InstancePINVOKE.new_Golf_SimulatorOutput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}

}
