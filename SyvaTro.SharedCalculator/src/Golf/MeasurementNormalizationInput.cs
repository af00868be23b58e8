/*
 * Carries the inputs for normalizing a measurement in a native object. These are club, ball,
 * surface type and surface hardness as enums, a club configuration object, a measurement string,
 * and altitude, humidity, temperature and landing height as doubles. Each property reads or writes
 * one native field through InstancePINVOKE and then rethrows any exception the native call left
 * pending. Enums cross the boundary as plain ints. The club configuration comes back as a wrapper
 * that does not own its native object. Dispose an instance you created yourself so its native
 * object is freed without waiting for the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf {

public class MeasurementNormalizationInput : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Set from the constructor argument: true for objects built by the public constructor, false for
  /// wrappers around pointers that native code still manages.
  /// </summary>
  protected bool swigCMemOwn;
  
  internal MeasurementNormalizationInput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  internal static HandleRef getCPtr(MeasurementNormalizationInput obj) {
    // Returns the wrapper's stored HandleRef, or a zero handle for null. Other wrappers in this
    // namespace use it to pass this object to native setters.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  ~MeasurementNormalizationInput() {
    // The finalizer reaches the same cleanup as Dispose, because the disposing flag is never read
    // inside Dispose(bool).
    Dispose(false);
  }
  
  public void Dispose() {
    Dispose(true);
    // Once the native object is freed here, the finalizer has nothing left to do, so it is
    // suppressed.
    GC.SuppressFinalize(this);
  }
  
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // The delete runs inside the lock and after the ownership flag is cleared, so it happens
          // at most once per native object.
          InstancePINVOKE.delete_Golf_MeasurementNormalizationInput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }
  
  public ClubType ClubType {
    set {
      // The enum is cast to int for the native call. Any int, including one with no named member,
      // is passed on unchanged.
      InstancePINVOKE.Golf_MeasurementNormalizationInput_ClubType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_ClubType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      // The cast back to ClubType is not validated. If the native field holds 99, the result is
      // (ClubType)99 and not an exception.
      return (ClubType)ret;
    } 
  }

  public BallType BallType {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationInput_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (BallType)ret;
    } 
  }
  
  public SurfaceType SurfaceType {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationInput_SurfaceType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_SurfaceType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (SurfaceType)ret;
    } 
  }

  public SurfaceHardness SurfaceHardeness {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationInput_SurfaceHardeness_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_SurfaceHardeness_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (SurfaceHardness)ret;
    } 
  }

  public ClubConfiguration ClubConfiguration {
    set {
      // Passes the native handle of the given configuration, so the native setter receives a
      // pointer and not a managed object.
      InstancePINVOKE.Golf_MeasurementNormalizationInput_ClubConfiguration_set(swigCPtr, ClubConfiguration.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_MeasurementNormalizationInput_ClubConfiguration_get(swigCPtr);
      // A zero pointer gives null. Otherwise the wrapper is built with ownership false, so
      // disposing or finalizing it never deletes the native configuration. Every read builds a new
      // wrapper.
      ClubConfiguration ret = (cPtr == IntPtr.Zero) ? null : new ClubConfiguration(cPtr, false);
      // The check comes after the wrapper is built, so when an error is pending that wrapper is
      // dropped and the exception is thrown.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public string Measurement {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationInput_Measurement_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Each read makes a fresh native call. Nothing is cached, so two reads can differ if native
      // code changed the field in between.
      string ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_Measurement_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Altitude {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationInput_Altitude_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_Altitude_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  public double Humidity {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationInput_Humidity_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_Humidity_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Temperature {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationInput_Temperature_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_Temperature_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
  
  /// <summary>
  /// Stored as a double, like altitude, humidity and temperature. Units and ranges are not checked
  /// on the managed side.
  /// </summary>
  public double LandingHeight {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationInput_LandingHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_MeasurementNormalizationInput_LandingHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates the native object and takes ownership of it before the pending-exception check runs.
  /// </summary>
  public MeasurementNormalizationInput() : this(InstancePINVOKE.new_Golf_MeasurementNormalizationInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
