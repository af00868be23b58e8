/*
 * Wraps a native stroke record that groups club data, ball data, club and ball types, a set of
 * Score values, an impact-location detail and two plain numbers. Getters for nested objects return
 * new wrappers around pointers read from the native record. Most of these are created with
 * ownership false and return null for a zero pointer. Setters pass the given wrapper's handle, and
 * null is sent as a zero pointer. Each accessor checks for a pending native error afterwards, and
 * the stroke deletes its own native object on Dispose only when it owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy
{
  public class NormalizedStroke : IDisposable {
    /// <summary>
    /// Handle to the native stroke; every nested wrapper returned by a getter holds a pointer
    /// obtained through it.
    /// </summary>
    private HandleRef swigCPtr;
    /// <summary>
    /// Whether this wrapper deletes the native stroke; it is true when the object comes from the
    /// public constructor.
    /// </summary>
    protected bool swigCMemOwn;

    internal NormalizedStroke(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(NormalizedStroke obj) {
      // A null stroke becomes a zero handle.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~NormalizedStroke() {
      // Frees an owned native stroke only if Dispose was never called.
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      // Guards against the finalizer and an explicit Dispose deleting the native stroke twice.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_Tracy_NormalizedStroke(swigCPtr);
          }
          // From here on, the stroke's accessors pass a zero handle.
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public ClubData ClubData {
      set {
        // The wrapper's handle, not the managed object, is passed, and null becomes a zero
        // pointer. The argument's own ownership flag is left unchanged.
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_ClubData_set(swigCPtr, ClubData.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_ClubData_get(swigCPtr);
        // The ClubData is built with ownership false, so its Dispose only zeroes its own handle
        // and never deletes the native data. Each call returns a new wrapper, and a zero pointer
        // gives null.
        ClubData ret = (cPtr == IntPtr.Zero) ? null : new ClubData(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public ClubType ClubType {
      set {
        // The enum crosses the native boundary as an int. The getter casts it back, so an int with
        // no matching ClubType member comes back as an unnamed enum value rather than failing.
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_ClubType_set(swigCPtr, (int)value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        int ret = InstancePINVOKE.Golf_Tracy_NormalizedStroke_ClubType_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return (ClubType)ret;
      } 
    }

    public BallData BallData {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_BallData_set(swigCPtr, BallData.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_BallData_get(swigCPtr);
        // Same pattern as the ClubData getter: null for a zero pointer, otherwise a new wrapper
        // created with ownership false.
        BallData ret = (cPtr == IntPtr.Zero) ? null : new BallData(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public BallType BallType {
      set {
        // Cast to int for the native call; the getter casts the int back without checking that it
        // is a defined BallType.
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_BallType_set(swigCPtr, (int)value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        int ret = InstancePINVOKE.Golf_Tracy_NormalizedStroke_BallType_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return (BallType)ret;
      } 
    }

    public SWIGTYPE_p_impact_location__ImpactLocationDetail ImpactLocationDetail {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_ImpactLocationDetail_set(swigCPtr, SWIGTYPE_p_impact_location__ImpactLocationDetail.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        // Unlike the other object getters, this one has no zero-pointer check and passes true as
        // the ownership flag. Every read therefore creates a separate wrapper marked as owning
        // what it points to.
        SWIGTYPE_p_impact_location__ImpactLocationDetail ret = new SWIGTYPE_p_impact_location__ImpactLocationDetail(InstancePINVOKE.Golf_Tracy_NormalizedStroke_ImpactLocationDetail_get(swigCPtr), true);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score ClubDelivery {
      set {
        // Score values are set by handle; passing null sends a zero pointer to the native setter.
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_ClubDelivery_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_ClubDelivery_get(swigCPtr);
        // Returns null for a zero pointer, otherwise a new Score wrapper with ownership false. Two
        // reads give two distinct managed objects, so reference equality between them is false.
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score BallLaunch {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_BallLaunch_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_BallLaunch_get(swigCPtr);
        // Same Score pattern as ClubDelivery. This and the Score properties that follow differ
        // only in the native accessor they call.
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score AttackAngle {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_AttackAngle_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_AttackAngle_get(swigCPtr);
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score FaceToPath {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_FaceToPath_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_FaceToPath_get(swigCPtr);
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score ClubPath {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_ClubPath_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_ClubPath_get(swigCPtr);
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score SwingDirection {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_SwingDirection_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_SwingDirection_get(swigCPtr);
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score SpinLoft {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_SpinLoft_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_SpinLoft_get(swigCPtr);
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score ImpactLocation {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_ImpactLocation_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_ImpactLocation_get(swigCPtr);
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public Score FaceAngle {
      set {
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_FaceAngle_set(swigCPtr, Score.getCPtr(value));
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        IntPtr cPtr = InstancePINVOKE.Golf_Tracy_NormalizedStroke_FaceAngle_get(swigCPtr);
        Score ret = (cPtr == IntPtr.Zero) ? null : new Score(cPtr, false);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double Curve {
      set {
        // A plain double passed by value, with no wrapper or ownership involved.
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_Curve_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_NormalizedStroke_Curve_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    public double Dexterity {
      set {
        // Like Curve, a plain double passed by value; no range check is made on the managed side.
        InstancePINVOKE.Golf_Tracy_NormalizedStroke_Dexterity_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_Tracy_NormalizedStroke_Dexterity_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }

    /// <summary>
    /// Creates a new native stroke and owns it. Nested objects set later are passed by handle, and
    /// their wrappers keep their own ownership flags.
    /// </summary>
    public NormalizedStroke() : this(InstancePINVOKE.new_Golf_Tracy_NormalizedStroke(), true) {
      // If the native constructor left an error pending, it is thrown here after the handle is
      // stored, so a non-zero pointer is still deleted by the finalizer.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }

  }
}
