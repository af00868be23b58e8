/*
 * Gathers the inputs for a native driver optimization in one native object: weather values, club
 * and ball measurements, a nested club configuration and two enum choices. Each property forwards
 * to InstancePINVOKE and then checks for a pending native error, so no managed copies are held and
 * every read reflects the native state. The nested ClubConfiguration is passed as a raw handle on
 * set and wrapped without ownership on get, while the enums cross as ints. Create it with the
 * public constructor, fill the properties, and dispose it when done to release the native memory.
 */
namespace SyvaTro.SharedCalculator.Golf;

using System;
using System.Runtime.InteropServices;

public class DriverOptimizationInput : IDisposable {
  /// <summary>
  /// Pointer to the owned or borrowed native input; the HandleRef keeps this wrapper from being
  /// collected during a native call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose deletes the native input; it is true for the public constructor and
  /// chosen by the caller for the internal one.
  /// </summary>
  protected bool swigCMemOwn;

  internal DriverOptimizationInput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(DriverOptimizationInput obj) {
    // A null argument gives a zero handle rather than throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~DriverOptimizationInput() {
    // Runs only if Dispose was never called, since Dispose suppresses finalization; it then
    // deletes an owned native input on the finalizer thread.
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    // Suppressing finalization after cleanup stops the finalizer from repeating work that Dispose
    // has already done.
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Deletion happens under the lock and only once, because the ownership flag is cleared
          // first and the handle is zeroed afterwards.
          InstancePINVOKE.delete_Golf_DriverOptimizationInput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public double Altitude { 
    set {
      // Doubles are forwarded unchanged, with no range check on the managed side, so any bounds
      // are left to the native code.
      InstancePINVOKE.Golf_DriverOptimizationInput_Altitude_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_Altitude_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Temperature { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_Temperature_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_Temperature_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Humidity { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_Humidity_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_Humidity_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double ClubSpeed { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_ClubSpeed_set(swigCPtr, value);
      // Each access makes one native call, so reading this or any other property in a loop crosses
      // the boundary every time.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_ClubSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double AttackAngle { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_AttackAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_AttackAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Carry { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_Carry_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_Carry_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Total { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_Total_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_Total_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double MaxHeight { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_MaxHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_MaxHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double BallSpeed { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_BallSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngle { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinRate { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinLoft { 
    set {
      InstancePINVOKE.Golf_DriverOptimizationInput_SpinLoft_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizationInput_SpinLoft_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ClubConfiguration ClubConfiguration { 
    set {
      // Only the native pointer of value crosses, or a zero handle for null; the ownership flag of
      // the value wrapper is not changed here.
      InstancePINVOKE.Golf_DriverOptimizationInput_ClubConfiguration_set(swigCPtr, ClubConfiguration.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_DriverOptimizationInput_ClubConfiguration_get(swigCPtr);
      // The nested configuration is wrapped with false, so disposing the returned object only
      // zeroes its handle and never deletes native data; a zero pointer gives null, and each get
      // creates a new wrapper.
      ClubConfiguration ret = (cPtr == IntPtr.Zero) ? null : new ClubConfiguration(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SurfaceHardness SurfaceHardeness { 
    set {
      // SurfaceHardeness crosses as the int value of the SurfaceHardness member.
      InstancePINVOKE.Golf_DriverOptimizationInput_SurfaceHardeness_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Casting back from int accepts any value, so an out-of-range native value appears as an
      // undefined SurfaceHardness rather than as an exception.
      SurfaceHardness ret = (SurfaceHardness)InstancePINVOKE.Golf_DriverOptimizationInput_SurfaceHardeness_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public DriverOptimizationType OptimizationType { 
    set {
      // OptimizationType follows the same int round trip; for instance, a member whose value is 1
      // is stored natively as 1 and read back as that member.
      InstancePINVOKE.Golf_DriverOptimizationInput_OptimizationType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      DriverOptimizationType ret = (DriverOptimizationType)InstancePINVOKE.Golf_DriverOptimizationInput_OptimizationType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates and owns a new native input; dispose it once it is no longer needed so the native
  /// memory is released without waiting for the finalizer.
  /// </summary>
  public DriverOptimizationInput() : this(InstancePINVOKE.new_Golf_DriverOptimizationInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}
