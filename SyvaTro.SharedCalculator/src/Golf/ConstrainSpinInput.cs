/*
 * Holds the inputs for a native spin constraint, three doubles and two enum choices, in a native
 * object reached through a handle. Doubles pass as they are, while the enums travel as their int
 * values and are cast back on read. Each accessor calls InstancePINVOKE and rethrows a pending
 * native error, and disposal deletes the native object only when this wrapper owns it.
 */
namespace SyvaTro.SharedCalculator.Golf;

using System;
using System.Runtime.InteropServices;

public class ConstrainSpinInput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ConstrainSpinInput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ConstrainSpinInput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ConstrainSpinInput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Both the finalizer and Dispose end up here; once the handle is zeroed the block is skipped,
    // so repeated disposal has no further effect.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_ConstrainSpinInput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public double SpinRate { 
    set {
      InstancePINVOKE.Golf_ConstrainSpinInput_SpinRate_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ConstrainSpinInput_SpinRate_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double BallSpeed { 
    set {
      InstancePINVOKE.Golf_ConstrainSpinInput_BallSpeed_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ConstrainSpinInput_BallSpeed_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double LaunchAngle { 
    set {
      InstancePINVOKE.Golf_ConstrainSpinInput_LaunchAngle_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_ConstrainSpinInput_LaunchAngle_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public BallType BallType { 
    set {
      // The enum is sent as its underlying int; for example, a member whose value is 2 crosses as
      // 2.
      InstancePINVOKE.Golf_ConstrainSpinInput_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // C# casts any int to the enum without checking, so a native value that matches no BallType
      // member comes back as an unnamed enum value rather than as an error.
      BallType ret = (BallType)InstancePINVOKE.Golf_ConstrainSpinInput_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ClubType ClubType { 
    set {
      InstancePINVOKE.Golf_ConstrainSpinInput_ClubType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Same int round trip as BallType, so a switch on the result needs a default branch for
      // values outside the declared members.
      ClubType ret = (ClubType)InstancePINVOKE.Golf_ConstrainSpinInput_ClubType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Owns the newly created native input; a native error during creation surfaces as an exception
  /// thrown from here.
  /// </summary>
  public ConstrainSpinInput() : this(InstancePINVOKE.new_Golf_ConstrainSpinInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}
