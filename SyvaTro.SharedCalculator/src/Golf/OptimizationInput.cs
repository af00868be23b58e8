/*
 * Wraps a native optimization-input record so managed callers can fill in conditions, club and
 * ball choices, measured shot values and a club configuration. Every property forwards to a
 * matching InstancePINVOKE getter or setter on the held pointer, then rethrows any exception the
 * native side left pending. Enum fields cross as int and the club configuration crosses as a
 * pointer. The object owns its native memory only when created through the public constructor;
 * Dispose or the finalizer then deletes it once and zeroes the handle.
 */
namespace SyvaTro.SharedCalculator.Golf {

using global::System;
using global::System.Runtime.InteropServices;

public class OptimizationInput : IDisposable {
  /// <summary>
  /// Kept as a HandleRef so this wrapper stays reachable while a native call that uses the pointer
  /// is in progress.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// When false, Dispose only forgets the pointer and leaves the native object to whoever owns it.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Used by other wrappers to view a native object they already hold; cMemoryOwn decides whether
  /// this instance may delete it.
  /// </summary>
  internal OptimizationInput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields a zero handle, so a null reference reaches native code as a null
  /// pointer.
  /// </summary>
  internal static HandleRef getCPtr(OptimizationInput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Frees owned native memory for a wrapper that was never disposed explicitly, through the same
  /// cleanup path as Dispose.
  /// </summary>
  ~OptimizationInput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    // After explicit disposal the finalizer has nothing left to do, so it is suppressed.
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking the instance keeps two concurrent Dispose calls from both seeing a live handle and
    // deleting the native object twice.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete so a repeated call cannot reach the delete
          // again.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_OptimizationInput(swigCPtr);
        }
        // The handle is zeroed even for non-owning wrappers, so any accessor used afterwards
        // passes a null pointer to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public double Altitude {
    set {
      InstancePINVOKE.Golf_OptimizationInput_Altitude_set(swigCPtr, value);
      // Setters check for a pending native exception after the write, so an error reported by the
      // native setter surfaces here rather than being lost.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The value is read before the pending-exception check; if an exception is pending it is
      // thrown and the value is discarded.
      double ret = InstancePINVOKE.Golf_OptimizationInput_Altitude_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Temperature {
    set {
      InstancePINVOKE.Golf_OptimizationInput_Temperature_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_Temperature_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Humidity {
    set {
      InstancePINVOKE.Golf_OptimizationInput_Humidity_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_Humidity_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double ClubSpeed {
    set {
      InstancePINVOKE.Golf_OptimizationInput_ClubSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_ClubSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ClubType ClubType {
    set {
      // Enums are passed as their underlying int, so the native side receives the numeric value of
      // each member.
      InstancePINVOKE.Golf_OptimizationInput_ClubType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The int coming back is cast without a range check; a native value that matches no declared
      // member still yields a ClubType, just one that equals no named member.
      ClubType ret = (ClubType)InstancePINVOKE.Golf_OptimizationInput_ClubType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public BallType BallType {
    set {
      InstancePINVOKE.Golf_OptimizationInput_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      BallType ret = (BallType)InstancePINVOKE.Golf_OptimizationInput_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public TrajectoryType TrajectoryType {
    set {
      InstancePINVOKE.Golf_OptimizationInput_TrajectoryType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      TrajectoryType ret = (TrajectoryType)InstancePINVOKE.Golf_OptimizationInput_TrajectoryType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ClubConfiguration ClubConfiguration {
    set {
      // Only the configuration's handle is passed, via getCPtr, so a null value becomes a zero
      // pointer; the managed wrapper passed in is not kept by this object.
      InstancePINVOKE.Golf_OptimizationInput_ClubConfiguration_set(swigCPtr, ClubConfiguration.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_OptimizationInput_ClubConfiguration_get(swigCPtr);
      // A zero pointer becomes null; otherwise a new non-owning wrapper is created on every read,
      // so two reads give distinct objects and disposing one frees nothing.
      ClubConfiguration ret = (cPtr == IntPtr.Zero) ? null : new ClubConfiguration(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Dexterity Dexterity {
    set {
      // Like the other enum fields, Dexterity crosses the boundary as an int and is cast back on
      // read without a range check.
      InstancePINVOKE.Golf_OptimizationInput_Dexterity_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      Dexterity ret = (Dexterity)InstancePINVOKE.Golf_OptimizationInput_Dexterity_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Carry {
    set {
      // Measured and target doubles such as this one are stored exactly as given; the managed side
      // does no range or unit checking.
      InstancePINVOKE.Golf_OptimizationInput_Carry_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_Carry_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Total {
    set {
      InstancePINVOKE.Golf_OptimizationInput_Total_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_Total_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double MaxHeight {
    set {
      InstancePINVOKE.Golf_OptimizationInput_MaxHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_MaxHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double BallSpeed {
    set {
      InstancePINVOKE.Golf_OptimizationInput_BallSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngle {
    set {
      InstancePINVOKE.Golf_OptimizationInput_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRate {
    set {
      InstancePINVOKE.Golf_OptimizationInput_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinLoft {
    set {
      InstancePINVOKE.Golf_OptimizationInput_SpinLoft_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_OptimizationInput_SpinLoft_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool FullSwing {
    set {
      InstancePINVOKE.Golf_OptimizationInput_FullSwing_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.Golf_OptimizationInput_FullSwing_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates a new native record and owns it; the pending-exception check runs only after the
  /// pointer has been wrapped by the chained constructor.
  /// </summary>
  public OptimizationInput() : this(InstancePINVOKE.new_Golf_OptimizationInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
