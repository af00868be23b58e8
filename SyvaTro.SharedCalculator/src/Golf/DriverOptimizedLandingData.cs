/*
 * Wraps a native record of landing results: carry, total and height. Each value has a companion
 * lower and upper value. Every property call goes straight to native memory through
 * InstancePINVOKE and then rethrows any error the native side recorded. Instances created with the
 * public constructor own and free their native object. Instances returned from
 * DriverOptimizationOutput.LandingData do not own theirs, so disposing them only clears the
 * pointer.
 */
namespace SyvaTro.SharedCalculator.Golf {

using System;
using System.Runtime.InteropServices;

public class DriverOptimizedLandingData : IDisposable {
  /// <summary>
  /// Native address paired with this wrapper, so the wrapper stays alive for the length of each
  /// P/Invoke call that uses it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Decides whether Dispose deletes the native object (true) or only drops the pointer (false).
  /// </summary>
  protected bool swigCMemOwn;

  internal DriverOptimizedLandingData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null becomes a zero handle. DriverOptimizationOutput.LandingData's setter relies on this to
  /// accept null.
  /// </summary>
  internal static HandleRef getCPtr(DriverOptimizedLandingData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~DriverOptimizedLandingData() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The lock and the nonzero check together ensure the native delete runs at most once per
  /// wrapper, whether from Dispose or from the finalizer.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before the delete call, so no repeated path can reach delete a
          // second time.
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_DriverOptimizedLandingData(swigCPtr);
        }
        // After this, accessors pass a zero pointer to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Like every property here, the value lives in native memory, so a setter changes the shared
  /// native record that other wrappers of the same pointer also see.
  /// </summary>
  public double Carry {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_Carry_set(swigCPtr, value);
      // Turns an error recorded by the native setter into a managed exception.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_Carry_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// CarryLower and CarryUpper are stored independently of Carry. No setter checks Lower ≤ Carry ≤
  /// Upper.
  /// </summary>
  public double CarryLower {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_CarryLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_CarryLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double CarryUpper {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_CarryUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_CarryUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Total and its bounds follow the same independent storage as Carry, with no cross-field
  /// validation.
  /// </summary>
  public double Total {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_Total_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_Total_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double TotalLower {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_TotalLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_TotalLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double TotalUpper {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_TotalUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_TotalUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Height and its bounds are stored the same way; the getter throws instead of returning if the
  /// native side recorded an error during the read.
  /// </summary>
  public double Height {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_Height_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_Height_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightLower {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_HeightLower_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_HeightLower_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double HeightUpper {
    set {
      InstancePINVOKE.Golf_DriverOptimizedLandingData_HeightUpper_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_DriverOptimizedLandingData_HeightUpper_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a new native record owned by this wrapper. Any error recorded by native construction
  /// is thrown after ownership is already set.
  /// </summary>
  public DriverOptimizedLandingData() : this(InstancePINVOKE.new_Golf_DriverOptimizedLandingData(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
