/*
 * Bundles the inputs of a single stroke (club data, club type, ball data and ball type) in a
 * native object reached through managed properties. Object-valued properties hand over or return
 * native pointers, while enum properties are converted to and from int at the boundary. The public
 * constructor owns its native object; the internal one wraps a pointer owned elsewhere.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy {

public class Stroke : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Stroke(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Other wrappers use this when they pass a Stroke to native code; a null Stroke yields a zero
  /// handle.
  /// </summary>
  internal static HandleRef getCPtr(Stroke obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Stroke() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_Tracy_Stroke(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ClubData ClubData { 
    set {
      // The ClubData is passed by its native pointer; this wrapper keeps no managed reference to
      // value.
      InstancePINVOKE.Golf_Tracy_Stroke_ClubData_set(swigCPtr, ClubData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = InstancePINVOKE.Golf_Tracy_Stroke_ClubData_get(swigCPtr);
      // A zero pointer gives null. Otherwise a new non-owning ClubData is created on every get, so
      // two reads return distinct managed wrappers.
      ClubData ret = (tmp == IntPtr.Zero) ? null : new ClubData(tmp, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ClubType ClubType { 
    set {
      // The enum is sent as its int value, so the native side sees whatever integer the caller
      // cast, including values outside ClubType.
      InstancePINVOKE.Golf_Tracy_Stroke_ClubType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_Tracy_Stroke_ClubType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (ClubType)ret;
    } 
  }

  public BallData BallData { 
    set {
      InstancePINVOKE.Golf_Tracy_Stroke_BallData_set(swigCPtr, BallData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = InstancePINVOKE.Golf_Tracy_Stroke_BallData_get(swigCPtr);
      BallData ret = (tmp == IntPtr.Zero) ? null : new BallData(tmp, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public BallType BallType { 
    set {
      InstancePINVOKE.Golf_Tracy_Stroke_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_Tracy_Stroke_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (BallType)ret;
    } 
  }

  public Stroke() : this(InstancePINVOKE.new_Golf_Tracy_Stroke(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
