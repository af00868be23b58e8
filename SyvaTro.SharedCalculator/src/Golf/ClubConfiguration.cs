/*
 * Exposes a native club setup record to C#: one sequence of doubles and five double values, each
 * read and written straight through InstancePINVOKE. The managed side keeps no state beyond the
 * handle and the ownership flag, so every get returns the current native value rather than a
 * cached one. Objects made with the public constructor own their native memory, while objects
 * built by a getter such as DriverOptimizationInput.ClubConfiguration receive false and never
 * delete it.
 */
namespace SyvaTro.SharedCalculator.Golf;

using System;
using System.Runtime.InteropServices;

public class ClubConfiguration : IDisposable {
  /// <summary>
  /// Zeroed in Dispose; property calls made after that pass the zero handle on to native code.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ClubConfiguration(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ClubConfiguration obj) {
    // Used by other wrappers, such as the DriverOptimizationInput setter, to hand this object's
    // native pointer across; null yields a zero handle.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ClubConfiguration() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Called with true from Dispose and with false from the finalizer; either way the native object
  /// is deleted only if swigCMemOwn is still true, so a borrowed instance just drops its handle.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_ClubConfiguration(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public SyvaTro.SharedCalculator.std.DoubleVector HoselOffset { 
    set {
      InstancePINVOKE.Golf_ClubConfiguration_HoselOffset_set(swigCPtr, SyvaTro.SharedCalculator.std.DoubleVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_ClubConfiguration_HoselOffset_get(swigCPtr);
      // Each get builds a new sequence wrapper with false as its ownership flag, so two gets
      // return two distinct wrapper objects.
      SyvaTro.SharedCalculator.std.DoubleVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.DoubleVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double StaticLoft { 
    set {
      // Doubles cross the boundary by value; the check that follows reports any native error
      // raised while storing.
      InstancePINVOKE.Golf_ClubConfiguration_StaticLoft_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ClubConfiguration_StaticLoft_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double StaticLie { 
    set {
      InstancePINVOKE.Golf_ClubConfiguration_StaticLie_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ClubConfiguration_StaticLie_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Roll { 
    set {
      InstancePINVOKE.Golf_ClubConfiguration_Roll_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ClubConfiguration_Roll_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Bulge { 
    set {
      InstancePINVOKE.Golf_ClubConfiguration_Bulge_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ClubConfiguration_Bulge_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double BallCompression { 
    set {
      InstancePINVOKE.Golf_ClubConfiguration_BallCompression_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ClubConfiguration_BallCompression_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a new native configuration owned by this wrapper; if it is not disposed, the
  /// finalizer deletes it later.
  /// </summary>
  public ClubConfiguration() : this(InstancePINVOKE.new_Golf_ClubConfiguration(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}
