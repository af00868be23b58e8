/*
 * Wraps a native dispersion record of five numeric values that managed code reads and writes
 * through properties. Every accessor calls InstancePINVOKE with the stored handle and then
 * rethrows any error the native call left pending. Lifetime follows the same rule as the other
 * wrappers: the wrapper deletes the native object on Dispose or finalization only when it owns it,
 * then zeroes its handle.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy
{
  public class Dispersion : IDisposable {
    private HandleRef swigCPtr;
    /// <summary>
    /// True only for objects made by the public constructor or wrapped with cMemoryOwn set. It
    /// decides whether Dispose deletes the native object.
    /// </summary>
    protected bool swigCMemOwn;

    internal Dispersion(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Dispersion obj) {
      // Null gives a zero handle, which the native side receives as a null pointer.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Dispersion() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      // Serializes disposal between an explicit call and the finalizer, so the delete happens at
      // most once.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            // Cleared before the delete, so a second Dispose cannot free the same native object.
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_Tracy_Dispersion(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public double Left {
      set {
        InstancePINVOKE.Golf_Tracy_Dispersion_Left_set(swigCPtr, value);
        // Any error recorded during the native set is rethrown here as a managed exception; the
        // getters do the same after reading.
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_Dispersion_Left_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double Right {
      set {
        InstancePINVOKE.Golf_Tracy_Dispersion_Right_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_Dispersion_Right_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double TooShort {
      set {
        InstancePINVOKE.Golf_Tracy_Dispersion_TooShort_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_Dispersion_TooShort_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double TooLong {
      set {
        InstancePINVOKE.Golf_Tracy_Dispersion_TooLong_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_Dispersion_TooLong_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double Center {
      set {
        InstancePINVOKE.Golf_Tracy_Dispersion_Center_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_Dispersion_Center_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    /// <summary>
    /// Creates a new native object and takes ownership of it before checking for a pending native
    /// error.
    /// </summary>
    public Dispersion() : this(InstancePINVOKE.new_Golf_Tracy_Dispersion(), true) {
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }

  }
}
