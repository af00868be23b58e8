/*
 * Wraps a native record holding three numeric values, exposed as read-write properties backed by
 * InstancePINVOKE accessors. The public constructor creates the native object and owns it; Dispose
 * or the finalizer deletes it once and zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy
{
  public class DispersionDriver : IDisposable {
    /// <summary>
    /// Held as a HandleRef so the wrapper stays reachable for the length of each native call.
    /// </summary>
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal DispersionDriver(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(DispersionDriver obj) {
      // Null maps to a zero handle rather than a null reference.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~DispersionDriver() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            // Ownership is dropped before the delete, so repeated or concurrent disposal frees the
            // native object only once.
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_Tracy_DispersionDriver(swigCPtr);
          }
          // Zeroed whether or not this wrapper owned the object, so it no longer refers to it.
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public double Left {
      set {
        InstancePINVOKE.Golf_Tracy_DispersionDriver_Left_set(swigCPtr, value);
        // Errors raised natively are only marked pending; this check turns them into a managed
        // exception after the call.
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_DispersionDriver_Left_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double Straight {
      set {
        InstancePINVOKE.Golf_Tracy_DispersionDriver_Straight_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_DispersionDriver_Straight_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double Right {
      set {
        InstancePINVOKE.Golf_Tracy_DispersionDriver_Right_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_DispersionDriver_Right_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public DispersionDriver() : this(InstancePINVOKE.new_Golf_Tracy_DispersionDriver(), true) {
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }

  }
}
