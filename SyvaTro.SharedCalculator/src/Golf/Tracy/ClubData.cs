/*
 * Wraps a native club-measurement record so managed code can read and write its numeric fields and
 * an impact-location vector. Each property forwards to a native accessor in InstancePINVOKE
 * through the stored handle, then rethrows any error the native side left pending. The public
 * constructor creates a new native object and owns it; the internal constructor wraps an existing
 * pointer, owned or not. Dispose, or the finalizer if Dispose is never called, deletes the native
 * object only when this wrapper owns it, and afterwards the handle is zero.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy
{
  public class ClubData : IDisposable {
    /// <summary>
    /// HandleRef ties the native pointer to this wrapper, so the wrapper is not collected while a
    /// native call that uses it is still running.
    /// </summary>
    private HandleRef swigCPtr;
    /// <summary>
    /// True when this wrapper must delete the native object. NormalizedStroke's ClubData getter
    /// passes false, so the wrappers it hands out never free it.
    /// </summary>
    protected bool swigCMemOwn;

    /// <summary>
    /// Wraps a pointer already obtained from native code; cMemoryOwn decides whether Dispose will
    /// delete the object.
    /// </summary>
    internal ClubData(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(ClubData obj) {
      // A null wrapper becomes a zero handle, so passing null to a native setter sends a null
      // pointer instead of throwing here.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~ClubData() {
      // Runs only if Dispose was not called, because Dispose suppresses finalization; it still
      // frees an owned native object.
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      // Finalization is suppressed after the native delete, so the finalizer does not call Dispose
      // a second time.
      global::System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      // The lock serializes an explicit Dispose with the finalizer or another thread, so the
      // delete runs once.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            // Ownership is cleared before the delete, so a repeated call skips the delete even if
            // the handle has not yet been reset.
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_Tracy_ClubData(swigCPtr);
          }
          // The handle is reset in both cases, so a non-owning wrapper also stops pointing at the
          // native object. Later property calls then pass a zero pointer.
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public double ClubSpeed {
      set {
        InstancePINVOKE.Golf_Tracy_ClubData_ClubSpeed_set(swigCPtr, value);
        // Native errors are not thrown across the call. They are stored as pending and rethrown
        // here, after the value has been passed. The same check follows every accessor below.
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_ClubData_ClubSpeed_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double ClubPath {
      set {
        InstancePINVOKE.Golf_Tracy_ClubData_ClubPath_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_ClubData_ClubPath_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double AttackAngle {
      set {
        InstancePINVOKE.Golf_Tracy_ClubData_AttackAngle_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_ClubData_AttackAngle_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double DynamicLoft {
      set {
        InstancePINVOKE.Golf_Tracy_ClubData_DynamicLoft_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_ClubData_DynamicLoft_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double FaceAngle {
      set {
        InstancePINVOKE.Golf_Tracy_ClubData_FaceAngle_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_ClubData_FaceAngle_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double SpinLoft {
      set {
        InstancePINVOKE.Golf_Tracy_ClubData_SpinLoft_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_ClubData_SpinLoft_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double SwingDirection {
      set {
        InstancePINVOKE.Golf_Tracy_ClubData_SwingDirection_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_ClubData_SwingDirection_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public std.DoubleVector ImpactLocation {
      set {
        InstancePINVOKE.Golf_Tracy_ClubData_ImpactLocation_set(swigCPtr, std.DoubleVector.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_ClubData_ImpactLocation_get(swigCPtr);
        // A zero pointer maps to null. Otherwise the vector wrapper is created with false as its
        // ownership flag, the same flag this class uses to mean it must not delete the object.
        std.DoubleVector ret = (cPtr == IntPtr.Zero) ? null : new std.DoubleVector(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    /// <summary>
    /// Ownership is true, so this wrapper deletes the new native object on Dispose. If the pending
    /// check then throws, the finalizer is left to free it.
    /// </summary>
    public ClubData() : this(InstancePINVOKE.new_Golf_Tracy_ClubData(), true) {
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }

  }
}
