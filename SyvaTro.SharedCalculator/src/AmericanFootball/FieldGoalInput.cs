/*
 * Wraps a native field-goal input record held as an IntPtr, and exposes its fields as properties.
 * Each getter or setter calls the matching InstancePINVOKE function on the stored pointer. It then
 * checks SWIGPendingException.Pending and throws the stored exception if one is waiting. Objects
 * built with the public constructor own the native record and delete it on Dispose or
 * finalization. Objects built through the internal constructor with cMemoryOwn false only borrow
 * the pointer. Position returns a Location that wraps a native pointer without owning it.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball;

using System;
using System.Runtime.InteropServices;

public class FieldGoalInput : IDisposable {
  /// <summary>
  /// The HandleRef pairs the native pointer with this wrapper, so the wrapper stays reachable until
  /// each InstancePINVOKE call that takes it has returned. After Dispose it holds a zero pointer.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper must call delete_AmericanFootball_FieldGoalInput. It is cleared
  /// before that call, so the delete runs at most once per wrapper.
  /// </summary>
  protected bool swigCMemOwn;
  internal FieldGoalInput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets other wrappers hand this object to native calls. A null object maps to a zero pointer
  /// instead of throwing.
  /// </summary>
  internal static HandleRef getCPtr(FieldGoalInput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~FieldGoalInput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The lock stops two concurrent calls from both seeing a non-zero handle. After the first run
  /// the handle is zero, so later calls, including a finalizer run, do nothing. The handle is
  /// zeroed whether or not this wrapper owned it, so a borrowing wrapper also stops referring to
  /// the record.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_FieldGoalInput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location Position {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalInput_Position_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_FieldGoalInput_Position_get(swigCPtr);
      // A zero pointer from the native call becomes null. Otherwise the pointer is wrapped with
      // ownership false, so the returned Location is not responsible for freeing it. Each get
      // builds a new wrapper object.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      // The check runs only after the native call has returned. If an exception is pending, the
      // value just read is dropped and the exception is thrown instead.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double ClearanceSide {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalInput_ClearanceSide_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_FieldGoalInput_ClearanceSide_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double ClearanceHeight {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalInput_ClearanceHeight_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.AmericanFootball_FieldGoalInput_ClearanceHeight_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool IsShortOfGoalPlane {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalInput_IsShortOfGoalPlane_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_FieldGoalInput_IsShortOfGoalPlane_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool IsGood {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalInput_IsGood_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_FieldGoalInput_IsGood_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool HitPost {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalInput_HitPost_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_FieldGoalInput_HitPost_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// HitPostValid is read and written through its own native calls, separate from those for
  /// HitPost.
  /// </summary>
  public bool HitPostValid {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalInput_HitPostValid_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_FieldGoalInput_HitPostValid_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Chains to the internal constructor with ownership true, so this wrapper deletes the record it
  /// allocated. The pending check then surfaces any error raised while the native record was being
  /// created.
  /// </summary>
  public FieldGoalInput() : this(InstancePINVOKE.new_AmericanFootball_FieldGoalInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}
