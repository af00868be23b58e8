/*
 * Gathers the inputs for a shot normalization in a native object. These are club, ball, surface
 * type and surface hardness as enums; altitude, humidity and temperature; club speed and ball
 * speed; launch direction and launch angle; spin rate and spin axis; and landing height. All
 * values except the enums are doubles. Unlike the measurement input, it has no measurement string
 * and no club configuration, only scalar values. Each accessor is one native call followed by a
 * check that turns a pending native error into a managed exception. The public constructor creates
 * and owns the native object, and Dispose frees it once.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf {

public class NormalizationInput : IDisposable {
  /// <summary>
  /// The raw native pointer, wrapped so that this object stays alive for the length of each native
  /// call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Protected so a derived class can see whether this instance still owns the native object. It is
  /// cleared as soon as the delete is issued.
  /// </summary>
  protected bool swigCMemOwn;
  
  internal NormalizationInput(IntPtr cPtr, bool cMemoryOwn) {
    // Wrappers built with cMemoryOwn false only refer to the pointer; Dispose then zeroes the
    // handle without deleting the object.
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  internal static HandleRef getCPtr(NormalizationInput obj) {
    // Null becomes a zero handle. Otherwise the stored HandleRef is returned as it is, without any
    // new native call.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  ~NormalizationInput() {
    Dispose(false);
  }
  
  public void Dispose() {
    Dispose(true);
    // After Dispose has run, the handle is zero and the object no longer needs finalization, so
    // suppressing it saves a second trip through the lock.
    GC.SuppressFinalize(this);
  }
  
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing the flag before the delete means that even if the delete call throws, a later
          // Dispose will not try to delete again.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_NormalizationInput(swigCPtr);
        }
        // Zeroing the handle marks the wrapper as disposed for the check above, whether or not it
        // owned the object.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }
  
  public ClubType ClubType {
    set {
      // The enum goes over as its int value. No range check is made here, so invalid members reach
      // native code unchanged.
      InstancePINVOKE.Golf_NormalizationInput_ClubType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_NormalizationInput_ClubType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      // An int with no named member still converts to a ClubType without error, so callers cannot
      // assume the result is a defined member.
      return (ClubType)ret;
    } 
  }

  public BallType BallType {
    set {
      InstancePINVOKE.Golf_NormalizationInput_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_NormalizationInput_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (BallType)ret;
    } 
  }
  
  public SurfaceType SurfaceType {
    set {
      InstancePINVOKE.Golf_NormalizationInput_SurfaceType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_NormalizationInput_SurfaceType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      // Same unchecked int-to-enum conversion as ClubType and BallType, applied to the surface
      // type.
      return (SurfaceType)ret;
    } 
  }

  public SurfaceHardness SurfaceHardeness {
    set {
      // The property keeps the spelling SurfaceHardeness, which matches the native accessor names.
      // Renaming the property without also changing those calls would break the mapping.
      InstancePINVOKE.Golf_NormalizationInput_SurfaceHardeness_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_NormalizationInput_SurfaceHardeness_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (SurfaceHardness)ret;
    } 
  }

  public double Altitude {
    set {
      // Doubles are passed straight through. NaN or infinity goes to native code as it is, because
      // no managed check is made.
      InstancePINVOKE.Golf_NormalizationInput_Altitude_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizationInput_Altitude_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public double Humidity {
    set {
      InstancePINVOKE.Golf_NormalizationInput_Humidity_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizationInput_Humidity_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Temperature {
    set {
      InstancePINVOKE.Golf_NormalizationInput_Temperature_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizationInput_Temperature_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public double ClubSpeed {
    set {
      InstancePINVOKE.Golf_NormalizationInput_ClubSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Each getter makes its own native call, so reading club speed and ball speed together makes
      // two separate calls into native code.
      double ret = InstancePINVOKE.Golf_NormalizationInput_ClubSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double BallSpeed {
    set {
      // A pending exception here means the native setter failed. Whether the field changed is
      // decided by native code and is not checked here.
      InstancePINVOKE.Golf_NormalizationInput_BallSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizationInput_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public double LaunchDirection {
    set {
      InstancePINVOKE.Golf_NormalizationInput_LaunchDirection_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizationInput_LaunchDirection_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngle {
    set {
      InstancePINVOKE.Golf_NormalizationInput_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizationInput_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public double SpinRate {
    set {
      // Spin rate and spin axis are separate fields, so setting one does not touch the other on
      // the managed side.
      InstancePINVOKE.Golf_NormalizationInput_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizationInput_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double SpinAxis {
    set {
      InstancePINVOKE.Golf_NormalizationInput_SpinAxis_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_NormalizationInput_SpinAxis_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LandingHeight {
    set {
      InstancePINVOKE.Golf_NormalizationInput_LandingHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The returned value is discarded when an error is pending, and the exception is thrown in
      // its place.
      double ret = InstancePINVOKE.Golf_NormalizationInput_LandingHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates a native object, then the chained constructor stores it with ownership before the
  /// pending check runs. If that check throws, the pointer has already been stored with ownership.
  /// </summary>
  public NormalizationInput() : this(InstancePINVOKE.new_Golf_NormalizationInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
