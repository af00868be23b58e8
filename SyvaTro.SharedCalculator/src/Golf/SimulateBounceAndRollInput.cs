/*
 * Holds the inputs for a bounce-and-roll simulation in an object that lives in native memory, and
 * this class is only a handle to it. Each property getter or setter forwards to a matching
 * InstancePINVOKE entry point and then checks InstancePINVOKE.SWIGPendingException, so an error
 * raised on the native side becomes a managed exception right after the call. The public
 * constructor allocates the native object and takes ownership of it. Dispose or the finalizer
 * releases that object at most once. Enum-typed properties cross the boundary as int values.
 */
namespace SyvaTro.SharedCalculator.Golf {

using global::System;
using global::System.Runtime.InteropServices;

public class SimulateBounceAndRollInput : IDisposable {
  /// <summary>
  /// Handle to the native object. HandleRef ties this wrapper to the pointer, so the garbage
  /// collector cannot finalize the wrapper while a native call that uses the pointer is still
  /// running.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object on disposal; when false, Dispose only
  /// forgets the pointer.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps an existing native pointer. cMemoryOwn alone decides whether Dispose will delete it.
  /// </summary>
  internal SimulateBounceAndRollInput(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Gives native calls the raw handle of obj, or a zero handle when obj is null, so callers can
  /// marshal without a null check.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(SimulateBounceAndRollInput obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, so an owned native object is still freed, but at an
  /// unpredictable time and on the finalizer thread.
  /// </summary>
  ~SimulateBounceAndRollInput() {
    Dispose(false);
  }

  public void Dispose() {
    // Frees now, then suppresses finalization because the finalizer has nothing left to do.
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock stops two concurrent Dispose calls from both seeing a non-zero handle and deleting
    // the same object.
    lock(this) {
      // A zero handle means the wrapper is already disposed, so repeat calls do nothing.
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before the delete call, so even if that call throws, a later
          // Dispose skips the delete and only zeroes the handle.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_SimulateBounceAndRollInput(swigCPtr);
        }
        // The handle is zeroed even for wrappers that do not own the object, so later property
        // access passes a zero pointer instead of a stale one.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double LandingBallSpeed {
    set {
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_LandingBallSpeed_set(swigCPtr, value);
      // If the native setter recorded an exception, it is rethrown here on the managed side.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBounceAndRollInput_LandingBallSpeed_get(swigCPtr);
      // The check comes after the read but before the return, so a failing read throws instead of
      // handing back whatever value came out of the native call.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LandingAngle {
    set {
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_LandingAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBounceAndRollInput_LandingAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LandingDirection {
    set {
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_LandingDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBounceAndRollInput_LandingDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchSpinRateBounceAndRoll {
    set {
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_LaunchSpinRateBounceAndRoll_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBounceAndRollInput_LaunchSpinRateBounceAndRoll_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchSpinRateFlight {
    set {
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_LaunchSpinRateFlight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBounceAndRollInput_LaunchSpinRateFlight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LandingSpinRateFlight {
    set {
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_LandingSpinRateFlight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateBounceAndRollInput_LandingSpinRateFlight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public BallType BallType {
    set {
      // The enum is sent as its underlying int, with no check here that the value is a named
      // member.
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The native int is cast back without a range check, so an int with no matching BallType
      // member still comes back as that numeric enum value.
      BallType ret = (BallType)InstancePINVOKE.Golf_SimulateBounceAndRollInput_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SurfaceHardness SurfaceHardness {
    set {
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_SurfaceHardness_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      SurfaceHardness ret = (SurfaceHardness)InstancePINVOKE.Golf_SimulateBounceAndRollInput_SurfaceHardness_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SurfaceType SurfaceType {
    set {
      InstancePINVOKE.Golf_SimulateBounceAndRollInput_SurfaceType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      SurfaceType ret = (SurfaceType)InstancePINVOKE.Golf_SimulateBounceAndRollInput_SurfaceType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a fresh native object and wraps it with ownership true, so this instance must be
  /// disposed or finalized to free it.
  /// </summary>
  public SimulateBounceAndRollInput() : this(InstancePINVOKE.new_Golf_SimulateBounceAndRollInput(), true) {
    // This runs after the chained constructor has already wrapped the pointer. If the allocation
    // reported an error, the exception leaves the constructor and the caller never receives the
    // object.
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}

}
