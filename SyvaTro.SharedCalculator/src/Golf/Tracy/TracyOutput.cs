/*
 * Exposes a native golf shot result as a disposable managed class whose properties read and write
 * fields of the native object through InstancePINVOKE. A handle and an ownership flag are set at
 * construction. Dispose, called directly or from the finalizer, deletes the native object only
 * when this wrapper owns it and then zeroes the handle. Each accessor makes one native call and
 * rethrows any pending native exception before returning. The record pairs player figures with
 * optimal ones (carry, total, height, trajectory type, shot shape) and adds two dispersion records
 * and an activity vector, returned as non-owning wrappers.
 */
namespace SyvaTro.SharedCalculator.Golf.Tracy {
    /// <summary>
    /// Create it with the public constructor and dispose it when done, or wrap a pointer already
    /// obtained from native code through the internal constructor.
    /// </summary>
    public class TracyOutput : System.IDisposable {
        /// <summary>
        /// HandleRef ties the native pointer to this wrapper so it stays reachable during native
        /// calls; it holds a zero pointer after disposal.
        /// </summary>
        private System.Runtime.InteropServices.HandleRef swigCPtr;
        /// <summary>
        /// Decides whether disposal deletes the native object; it is cleared before the delete so
        /// the delete cannot run twice.
        /// </summary>
        protected bool swigCMemOwn;

        /// <summary>
        /// cMemoryOwn true hands this wrapper responsibility for deleting the native object; false
        /// leaves it to whoever owns the pointer.
        /// </summary>
        internal TracyOutput(nint cPtr, bool cMemoryOwn) {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
        }

        /// <summary>
        /// A null argument yields a zero-pointer HandleRef rather than an exception, so it reaches
        /// native setters as a null pointer.
        /// </summary>
        internal static System.Runtime.InteropServices.HandleRef getCPtr(TracyOutput obj) {
            return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Fallback release when Dispose was not called.
        /// </summary>
        ~TracyOutput() {
            Dispose(false);
        }

        /// <summary>
        /// Deterministic release; the finalizer is suppressed because the handle is already zero
        /// afterwards.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both paths do the same work. Under the lock, an owned handle is deleted once, with the
        /// flag cleared first, and the handle is then zeroed. A second call therefore sees a zero
        /// handle and returns without touching native code.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            lock(this) {
                if (swigCPtr.Handle != System.IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        InstancePINVOKE.delete_Golf_Tracy_TracyOutput(swigCPtr);
                    }
                    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Stored natively as an int. The cast back to State is unchecked, so a native value
        /// outside the enum's members is returned as its raw number.
        /// </summary>
        public State OutputState { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_OutputState_set(swigCPtr, (int)value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                int ret = InstancePINVOKE.Golf_Tracy_TracyOutput_OutputState_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return (State)ret;
            } 
        }

        /// <summary>
        /// Each double is forwarded as is; no unit conversion or validation occurs in this wrapper.
        /// </summary>
        public double Distance { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_Distance_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Golf_Tracy_TracyOutput_Distance_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public double Precision { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_Precision_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Golf_Tracy_TracyOutput_Precision_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        /// <summary>
        /// A read returns whatever the native field holds at that moment, and a write replaces it
        /// directly.
        /// </summary>
        public double PlayerCarry { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerCarry_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerCarry_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public double PlayerTotal { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerTotal_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerTotal_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public double OptimalCarry { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalCarry_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalCarry_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public double OptimalTotal { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalTotal_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalTotal_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public double PlayerHeight { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerHeight_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerHeight_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public double OptimalHeight { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalHeight_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalHeight_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        /// <summary>
        /// Same unchecked int round trip as OutputState; an undefined TrajectoryType value is
        /// passed through rather than rejected.
        /// </summary>
        public TrajectoryType PlayerType { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerType_set(swigCPtr, (int)value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                int ret = InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerType_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return (TrajectoryType)ret;
            } 
        }

        public TrajectoryType OptimalType { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalType_set(swigCPtr, (int)value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                int ret = InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalType_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return (TrajectoryType)ret;
            } 
        }

        /// <summary>
        /// ShotShape travels as an int in both directions; setting a value outside the enum still
        /// sends its number to the native side.
        /// </summary>
        public ShotShape PlayerShape { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerShape_set(swigCPtr, (int)value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                int ret = InstancePINVOKE.Golf_Tracy_TracyOutput_PlayerShape_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return (ShotShape)ret;
            } 
        }

        public ShotShape OptimalShape { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalShape_set(swigCPtr, (int)value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                int ret = InstancePINVOKE.Golf_Tracy_TracyOutput_OptimalShape_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return (ShotShape)ret;
            } 
        }

        /// <summary>
        /// The property and its type share the name Dispersion, so the setter uses the fully
        /// qualified type name to reach the static getCPtr unambiguously.
        /// </summary>
        public Dispersion Dispersion { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_Dispersion_set(swigCPtr, SyvaTro.SharedCalculator.Golf.Tracy.Dispersion.getCPtr(value));
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                // A zero pointer gives null; otherwise the result is a new wrapper with the
                // ownership flag false, built afresh on every read.
                nint cPtr = InstancePINVOKE.Golf_Tracy_TracyOutput_Dispersion_get(swigCPtr);
                Dispersion ret = (cPtr == System.IntPtr.Zero) ? null : new Dispersion(cPtr, false);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public DispersionDriver DispersionDriver { 
            set {
                // A null DispersionDriver reaches the native setter as a zero pointer through
                // getCPtr.
                InstancePINVOKE.Golf_Tracy_TracyOutput_DispersionDriver_set(swigCPtr, SyvaTro.SharedCalculator.Golf.Tracy.DispersionDriver.getCPtr(value));
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                nint cPtr = InstancePINVOKE.Golf_Tracy_TracyOutput_DispersionDriver_get(swigCPtr);
                DispersionDriver ret = (cPtr == System.IntPtr.Zero) ? null : new DispersionDriver(cPtr, false);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public SyvaTro.SharedCalculator.std.ActivityVector Activities { 
            set {
                InstancePINVOKE.Golf_Tracy_TracyOutput_Activities_set(swigCPtr, SyvaTro.SharedCalculator.std.ActivityVector.getCPtr(value));
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                // The activity vector is wrapped with the ownership flag false, and a zero pointer
                // yields null rather than an empty vector.
                nint cPtr = InstancePINVOKE.Golf_Tracy_TracyOutput_Activities_get(swigCPtr);
                SyvaTro.SharedCalculator.std.ActivityVector ret = (cPtr == System.IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.ActivityVector(cPtr, false);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        /// <summary>
        /// Creates and owns a new native output; a pending exception from native construction is
        /// thrown once the handle is already stored.
        /// </summary>
        public TracyOutput() : this(InstancePINVOKE.new_Golf_Tracy_TracyOutput(), true) {
            if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        }
    }
}
