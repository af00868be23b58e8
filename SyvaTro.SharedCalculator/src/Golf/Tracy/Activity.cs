/*
 * Wraps one native activity record behind a HandleRef, so managed code can read and write its
 * name, three improvement figures and a parameter vector. Each property call goes straight to an
 * InstancePINVOKE function and then rethrows any exception that the native call left pending. A
 * wrapper built with the public constructor owns its native object, while one built internally may
 * only borrow it. Dispose and the finalizer delete the native object only in the owning case.
 */
namespace SyvaTro.SharedCalculator.Golf.Tracy {
  using System;
  
  public class Activity : IDisposable {
    /// <summary>
    /// Pairs the native pointer with this wrapper. HandleRef keeps the wrapper reachable for the
    /// length of each native call, so the finalizer cannot delete the object in the middle of a
    /// call. After disposal it holds a zero handle.
    /// </summary>
    private global::System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// True while this wrapper is responsible for deleting the native object. Dispose clears it
    /// before deleting, so the delete runs at most once.
    /// </summary>
    protected bool swigCMemOwn;
    
    /// <summary>
    /// With cMemoryOwn false the wrapper only borrows the pointer, as Parameters does for the
    /// vectors it hands out. With true, deleting the native object becomes this wrapper's job.
    /// </summary>
    internal Activity(global::System.IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
    }
    
    /// <summary>
    /// Lets other wrappers pass an Activity into native calls. A null Activity maps to a zero
    /// handle instead of throwing.
    /// </summary>
    internal static global::System.Runtime.InteropServices.HandleRef getCPtr(Activity obj) {
      return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
    }
    
        ~Activity() {
            Dispose(false);
    }
    
    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// The lock serialises an explicit Dispose with the finalizer. Clearing the ownership flag and
    /// zeroing the handle make any repeat call do nothing, because a second call sees a zero handle
    /// and skips the delete.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != global::System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_Tracy_Activity(swigCPtr);
          }
          swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
        }
      }
    }
    
    public string Name { 
      set {
        InstancePINVOKE.Golf_Tracy_Activity_Name_set(swigCPtr, value);
        // An error raised inside the native setter waits in the pending slot until this check
        // turns it into a managed exception.
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        string ret = InstancePINVOKE.Golf_Tracy_Activity_Name_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double PrecisionImprovement { 
      set {
        InstancePINVOKE.Golf_Tracy_Activity_PrecisionImprovement_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_Activity_PrecisionImprovement_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double DistanceImprovement { 
      set {
        InstancePINVOKE.Golf_Tracy_Activity_DistanceImprovement_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_Activity_DistanceImprovement_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double TotalImprovement { 
      set {
        InstancePINVOKE.Golf_Tracy_Activity_TotalImprovement_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_Activity_TotalImprovement_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public SyvaTro.SharedCalculator.std.ParameterVector Parameters { 
      set {
        InstancePINVOKE.Golf_Tracy_Activity_Parameters_set(swigCPtr, SyvaTro.SharedCalculator.std.ParameterVector.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        global::System.IntPtr cPtr = InstancePINVOKE.Golf_Tracy_Activity_Parameters_get(swigCPtr);
        // A zero pointer comes back as null. Otherwise the vector wrapper is built as non-owning,
        // so disposing it leaves the native vector in place.
        SyvaTro.SharedCalculator.std.ParameterVector ret = (cPtr == global::System.IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.ParameterVector(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Creates a fresh native object and takes ownership of it. The check that follows reports any
    /// error raised during construction.
    /// </summary>
    public Activity() : this(InstancePINVOKE.new_Golf_Tracy_Activity(), true) {
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }
    
  }
}
