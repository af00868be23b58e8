/*
 * Describes a club delivery (club speed, path, face angle, loft, attack angle, impact location,
 * club, ball and surface) for a simulation run in native code, through a wrapper that only holds a
 * pointer to the native object. Reads and writes go straight to that object through
 * InstancePINVOKE, and every call is followed by a pending-exception check that rethrows native
 * errors. Scalar and enum properties copy values across the boundary. ImpactLocation instead hands
 * out a std.DoubleVector wrapper around a native pointer that this object does not transfer
 * ownership of. Disposal follows the same once-only pattern as the other wrappers.
 */
namespace SyvaTro.SharedCalculator.Golf {

using global::System;
using global::System.Runtime.InteropServices;

public class SimulateClubDeliveryInput : IDisposable {
  /// <summary>
  /// Pointer to the native club-delivery object, wrapped in HandleRef so this wrapper stays alive
  /// for the duration of each native call.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose deletes the native object. Instances made by the public constructor
  /// start with it set to true.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Used for pointers that come from native code; whether the wrapper owns the pointer comes
  /// entirely from cMemoryOwn.
  /// </summary>
  internal SimulateClubDeliveryInput(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero handle for a null argument, which lets callers pass a missing instance to
  /// native code without a separate branch.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(SimulateClubDeliveryInput obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Safety net for instances that were never disposed; it reaches the same release path as
  /// Dispose.
  /// </summary>
  ~SimulateClubDeliveryInput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Serialises disposal so the delete runs at most once, even when Dispose is called from
    // several threads.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          // Cleared first so that a throwing delete is never retried by a later call.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_SimulateClubDeliveryInput(swigCPtr);
        }
        // After this the instance is inert: any later property call passes a zero pointer to
        // native code.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double ClubSpeed {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_ClubSpeed_set(swigCPtr, value);
      // Rethrows any error the native setter recorded, before control returns to the caller.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateClubDeliveryInput_ClubSpeed_get(swigCPtr);
      // A native error in the getter is thrown before the value is returned, so callers never see
      // a result from a failed read.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LandingHeight {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_LandingHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateClubDeliveryInput_LandingHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double AttackAngle {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_AttackAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateClubDeliveryInput_AttackAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double ClubPath {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_ClubPath_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateClubDeliveryInput_ClubPath_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double FaceAngle {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_FaceAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateClubDeliveryInput_FaceAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double DynamicLoft {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_DynamicLoft_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_SimulateClubDeliveryInput_DynamicLoft_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public BallType BallType {
    set {
      // BallType goes over as an int. The same cast pattern applies to ClubType, SurfaceHardness
      // and SurfaceType below.
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      BallType ret = (BallType)InstancePINVOKE.Golf_SimulateClubDeliveryInput_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ClubType ClubType {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_ClubType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // There is no range check on the int that comes back, so values outside the declared
      // ClubType members come back as unnamed enum values.
      ClubType ret = (ClubType)InstancePINVOKE.Golf_SimulateClubDeliveryInput_ClubType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SurfaceHardness SurfaceHardness {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_SurfaceHardness_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      SurfaceHardness ret = (SurfaceHardness)InstancePINVOKE.Golf_SimulateClubDeliveryInput_SurfaceHardness_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SurfaceType SurfaceType {
    set {
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_SurfaceType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      SurfaceType ret = (SurfaceType)InstancePINVOKE.Golf_SimulateClubDeliveryInput_SurfaceType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public std.DoubleVector ImpactLocation {
    set {
      // Passes the native handle of the given vector; a null value turns into a zero handle
      // through getCPtr.
      InstancePINVOKE.Golf_SimulateClubDeliveryInput_ImpactLocation_set(swigCPtr, std.DoubleVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Each read fetches the native pointer again and builds a new wrapper, so two reads yield
      // two distinct C# objects.
      global::System.IntPtr cPtr = InstancePINVOKE.Golf_SimulateClubDeliveryInput_ImpactLocation_get(swigCPtr);
      // A zero pointer maps to null. Otherwise the wrapper is built with ownership false, so this
      // getter does not hand over responsibility for freeing that native vector.
      std.DoubleVector ret = (cPtr == global::System.IntPtr.Zero) ? null : new std.DoubleVector(cPtr, false);
      // The wrapper is created before the exception check, so on a native error the exception is
      // thrown and the new wrapper is simply dropped.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates and owns a new native club-delivery object; the caller should dispose it when done.
  /// </summary>
  public SimulateClubDeliveryInput() : this(InstancePINVOKE.new_Golf_SimulateClubDeliveryInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}

}
