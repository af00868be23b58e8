/*
 * Holds a native name/value pair, Name as a string and Value as a double, behind a disposable
 * wrapper that follows the same ownership and error-rethrow pattern as the other Tracy records.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy {

public class Parameter : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Parameter(IntPtr cPtr, bool cMemoryOwn) {
    // Ownership is stored before the handle is built; a wrapper made with cMemoryOwn false never
    // calls the native delete.
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Parameter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Parameter() {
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
          InstancePINVOKE.delete_Golf_Tracy_Parameter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public string Name { 
    set {
      // Name and Value each take one native call per access, so reading them in a loop crosses the
      // managed/native boundary every time.
      InstancePINVOKE.Golf_Tracy_Parameter_Name_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = InstancePINVOKE.Golf_Tracy_Parameter_Name_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double Value { 
    set {
      InstancePINVOKE.Golf_Tracy_Parameter_Value_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Golf_Tracy_Parameter_Value_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates and owns a new native Parameter, which is freed by Dispose or, failing that, by the
  /// finalizer.
  /// </summary>
  public Parameter() : this(InstancePINVOKE.new_Golf_Tracy_Parameter(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
