/*
 * Represents one sample of a ball's trajectory: a time, a position (X, Y, Z), a velocity (Vx, Vy,
 * Vz) and a spin rate, all stored as doubles in a native object that this class wraps. Each
 * property call goes through InstancePINVOKE and is followed by a check that rethrows any
 * exception recorded by native code. Instances can be created here with ownership, or wrapped
 * around an existing native pointer without it. Dispose and the finalizer share one locked path
 * that deletes only an owned object and then zeroes the handle, so the wrapper becomes inert.
 */
namespace SyvaTro.SharedCalculator.Golf {

using global::System;
using global::System.Runtime.InteropServices;

public class TrajectoryBallPosition : IDisposable {
  /// <summary>
  /// The pointer to the native sample. HandleRef keeps this wrapper reachable during each native
  /// call so the object is not finalized mid-call.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// Only an owning wrapper deletes the native sample. A wrapper created from an existing pointer
  /// with cMemoryOwn false never does.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Stores ownership before the handle; both are set once here and changed afterwards only by
  /// Dispose.
  /// </summary>
  internal TrajectoryBallPosition(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Maps a null wrapper to a zero handle for use as a native argument.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(TrajectoryBallPosition obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Covers the case where the caller never disposed the instance, at the cost of freeing the
  /// native memory later than necessary.
  /// </summary>
  ~TrajectoryBallPosition() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Without this lock, two threads disposing together could both pass the handle check and
    // delete twice.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        // Non-owning wrappers skip the delete and only drop their pointer.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_TrajectoryBallPosition(swigCPtr);
        }
        // A zeroed handle makes later Dispose calls return immediately.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double Time {
    set {
      // Writes straight into the native sample; there is no managed copy, so the next read returns
      // whatever the native side holds.
      InstancePINVOKE.Golf_TrajectoryBallPosition_Time_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The value is read first and returned only after the pending-exception check passes.
      double ret = InstancePINVOKE.Golf_TrajectoryBallPosition_Time_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double X {
    set {
      InstancePINVOKE.Golf_TrajectoryBallPosition_X_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_TrajectoryBallPosition_X_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Y {
    set {
      InstancePINVOKE.Golf_TrajectoryBallPosition_Y_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_TrajectoryBallPosition_Y_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Z {
    set {
      InstancePINVOKE.Golf_TrajectoryBallPosition_Z_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_TrajectoryBallPosition_Z_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Vx {
    set {
      // The velocity components Vx, Vy and Vz are independent fields, each set with its own native
      // call.
      InstancePINVOKE.Golf_TrajectoryBallPosition_Vx_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_TrajectoryBallPosition_Vx_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Vy {
    set {
      InstancePINVOKE.Golf_TrajectoryBallPosition_Vy_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_TrajectoryBallPosition_Vy_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Vz {
    set {
      InstancePINVOKE.Golf_TrajectoryBallPosition_Vz_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_TrajectoryBallPosition_Vz_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRate {
    set {
      InstancePINVOKE.Golf_TrajectoryBallPosition_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Like every other getter here, this raises any recorded native error instead of returning
      // the value.
      double ret = InstancePINVOKE.Golf_TrajectoryBallPosition_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Builds a new owned native sample, whose fields start with whatever values the native
  /// constructor assigns.
  /// </summary>
  public TrajectoryBallPosition() : this(InstancePINVOKE.new_Golf_TrajectoryBallPosition(), true) {
    // Checked after the pointer has been wrapped, so a reported allocation error escapes before
    // the caller gets the instance.
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}

}
