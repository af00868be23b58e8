/*
 * Exposes one native kick measurement record to managed code: fourteen double measurements, each
 * matched by a bool flag of the same name plus Valid. Every getter and setter goes straight to the
 * native field through InstancePINVOKE. After the call returns, it throws any exception the native
 * layer left pending, so a failure surfaces at the property access that caused it. The wrapper
 * keeps no managed copies of values. A measurement and its flag are separate native fields, and
 * this class never sets one when the other changes.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {
using System;
using System.Runtime.InteropServices;

public class KickData : IDisposable {
  /// <summary>
  /// Native pointer for this record, wrapped in HandleRef so the wrapper stays reachable until each
  /// native call using it returns; it is set to a zero handle after disposal.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper is responsible for deleting the native record; it is protected so
  /// derived classes can read it.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Used when native code already holds a KickData pointer; passing false leaves deletion to
  /// whoever owns that pointer.
  /// </summary>
  internal KickData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null maps to a zero handle, so a missing KickData can be handed to native calls without a
  /// separate null check by the caller.
  /// </summary>
  internal static HandleRef getCPtr(KickData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~KickData() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking serializes concurrent Dispose calls, so only one of them can see a nonzero, owned
    // handle.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is dropped before the delete, so even a repeated call that reaches this
          // point cannot delete the record again.
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_KickData(swigCPtr);
        }
        // The handle is zeroed whether or not this wrapper owned it, so a non-owning wrapper is
        // also detached after Dispose.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Returns the raw native double whether or not AttemptDistanceValid is set, so check that flag
  /// before trusting the value.
  /// </summary>
  public double AttemptDistance { set {
      InstancePINVOKE.AmericanFootball_KickData_AttemptDistance_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_AttemptDistance_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Setting BallSpeed does not touch BallSpeedValid in this wrapper; a producer sets both, for
  /// example BallSpeed = 25.0 and then BallSpeedValid = true.
  /// </summary>
  public double BallSpeed { set {
      InstancePINVOKE.AmericanFootball_KickData_BallSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// No range check or unit conversion happens here; any rejection by the native setter shows up
  /// only through the pending-exception check that follows.
  /// </summary>
  public double LaunchAngle { set {
      InstancePINVOKE.AmericanFootball_KickData_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Each get is a fresh native call, so read the value once into a local when it is needed
  /// repeatedly.
  /// </summary>
  public double LaunchDirection { set {
      InstancePINVOKE.AmericanFootball_KickData_LaunchDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_LaunchDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// NaN and infinities pass through unchanged in both directions, since this wrapper inspects no
  /// values.
  /// </summary>
  public double GoodFrom { set {
      InstancePINVOKE.AmericanFootball_KickData_GoodFrom_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_GoodFrom_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// At this layer the value is independent of WallCrossingHeightValid; consult that flag before
  /// using the number.
  /// </summary>
  public double WallCrossingHeight { set {
      InstancePINVOKE.AmericanFootball_KickData_WallCrossingHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_WallCrossingHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The value lives only in native memory, so disposing an owning record loses it, because this
  /// wrapper keeps no managed copy.
  /// </summary>
  public double ApexHeight { set {
      InstancePINVOKE.AmericanFootball_KickData_ApexHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_ApexHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Passed as a double with no rounding; check SpinRateValid before use.
  /// </summary>
  public double SpinRate { set {
      InstancePINVOKE.AmericanFootball_KickData_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Follows the same accessor shape as the others: native call, then pending-exception check, then
  /// return. HangTimeValid carries its validity.
  /// </summary>
  public double HangTime { set {
      InstancePINVOKE.AmericanFootball_KickData_HangTime_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_HangTime_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Independent of CarryValid here: writing Carry = 0.0 leaves CarryValid at whatever it held
  /// before.
  /// </summary>
  public double Carry { set {
      InstancePINVOKE.AmericanFootball_KickData_Carry_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_Carry_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// A single double on the native side; its paired flag is
  /// ProjectedFieldGoalPlaneCrossingSideValid.
  /// </summary>
  public double ProjectedFieldGoalPlaneCrossingSide { set {
      InstancePINVOKE.AmericanFootball_KickData_ProjectedFieldGoalPlaneCrossingSide_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_ProjectedFieldGoalPlaneCrossingSide_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// A later get reads whatever the native field then holds, including changes made by native code
  /// in between, since nothing is cached here.
  /// </summary>
  public double Movement { set {
      InstancePINVOKE.AmericanFootball_KickData_Movement_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_Movement_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Check LengthValid before use; apart from that flag, the getter gives no sign of a missing
  /// value.
  /// </summary>
  public double Length { set {
      InstancePINVOKE.AmericanFootball_KickData_Length_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_Length_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Paired with LengthSideValid, which is kept as a separate native field.
  /// </summary>
  public double LengthSide { set {
      InstancePINVOKE.AmericanFootball_KickData_LengthSide_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_KickData_LengthSide_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Validity flag for AttemptDistance; set it after assigning the value, so readers that test the
  /// flag first find both in place.
  /// </summary>
  public bool AttemptDistanceValid { set {
      InstancePINVOKE.AmericanFootball_KickData_AttemptDistanceValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_AttemptDistanceValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Writing false does not clear or reset BallSpeed; the number stays in native memory.
  /// </summary>
  public bool BallSpeedValid { set {
      InstancePINVOKE.AmericanFootball_KickData_BallSpeedValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_BallSpeedValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for LaunchAngle, stored and read as its own native field.
  /// </summary>
  public bool LaunchAngleValid { set {
      InstancePINVOKE.AmericanFootball_KickData_LaunchAngleValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_LaunchAngleValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for LaunchDirection; a default-constructed record starts with whatever the native
  /// constructor put here.
  /// </summary>
  public bool LaunchDirectionValid { set {
      InstancePINVOKE.AmericanFootball_KickData_LaunchDirectionValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_LaunchDirectionValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for GoodFrom. The flag and the value are each fetched by their own native call, so read
  /// them together when the record may change between calls.
  /// </summary>
  public bool GoodFromValid { set {
      InstancePINVOKE.AmericanFootball_KickData_GoodFromValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_GoodFromValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for WallCrossingHeight; no managed code couples it to the value.
  /// </summary>
  public bool WallCrossingHeightValid { set {
      InstancePINVOKE.AmericanFootball_KickData_WallCrossingHeightValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_WallCrossingHeightValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for ApexHeight; the pending-exception check applies to flag accessors just as it does to
  /// the values.
  /// </summary>
  public bool ApexHeightValid { set {
      InstancePINVOKE.AmericanFootball_KickData_ApexHeightValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_ApexHeightValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool SpinRateValid { set {
      InstancePINVOKE.AmericanFootball_KickData_SpinRateValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_SpinRateValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for HangTime, read and written with its own native call.
  /// </summary>
  public bool HangTimeValid { set {
      InstancePINVOKE.AmericanFootball_KickData_HangTimeValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_HangTimeValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool CarryValid { set {
      InstancePINVOKE.AmericanFootball_KickData_CarryValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_CarryValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for ProjectedFieldGoalPlaneCrossingSide; setting it true does not fill in that value.
  /// </summary>
  public bool ProjectedFieldGoalPlaneCrossingSideValid { set {
      InstancePINVOKE.AmericanFootball_KickData_ProjectedFieldGoalPlaneCrossingSideValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_ProjectedFieldGoalPlaneCrossingSideValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool MovementValid { set {
      InstancePINVOKE.AmericanFootball_KickData_MovementValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_MovementValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for Length; setting it to false leaves the stored Length unchanged.
  /// </summary>
  public bool LengthValid { set {
      InstancePINVOKE.AmericanFootball_KickData_LengthValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_LengthValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Flag for LengthSide, the last of the fourteen value and flag pairs.
  /// </summary>
  public bool LengthSideValid { set {
      InstancePINVOKE.AmericanFootball_KickData_LengthSideValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_KickData_LengthSideValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates and owns a new native record. If the native constructor reports an error, the
  /// exception is thrown here after the wrapper already holds the pointer, so the finalizer still
  /// frees it later.
  /// </summary>
  public KickData() : this(InstancePINVOKE.new_AmericanFootball_KickData(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
