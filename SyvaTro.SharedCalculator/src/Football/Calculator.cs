/*
 * Wraps four native football records as disposable managed classes: a fitted ball path, a
 * consistency summary, a free-kick outcome and a free-kick setup. Each class holds a pointer to
 * its native object and forwards every property read and write through InstancePINVOKE. All four
 * follow one pattern: a handle and an ownership flag set at construction, a static getCPtr that
 * lets other wrappers pass the handle into native calls, and a Dispose path that deletes the
 * native object only when this wrapper owns it. Every property accessor and public constructor
 * checks SWIGPendingException right after its native call, so a failure reported on the native
 * side surfaces here as a managed exception.
 */
namespace SyvaTro.SharedCalculator.Football {
    public class BallTrajectory : System.IDisposable {
        /// <summary>
        /// Pairs the native pointer with this wrapper; HandleRef keeps the wrapper reachable while
        /// a native call that receives it is running, so the finalizer cannot delete the native
        /// object in the middle of that call. It is reset to a zero pointer once disposed.
        /// </summary>
        private System.Runtime.InteropServices.HandleRef swigCPtr;
        /// <summary>
        /// True when this wrapper must delete the native object on disposal, false when it was
        /// built through the internal constructor with cMemoryOwn false. Protected, so derived
        /// classes can read or clear it.
        /// </summary>
        protected bool swigCMemOwn;

        /// <summary>
        /// Adopts an existing native pointer; cMemoryOwn decides whether Dispose will delete it.
        /// The public constructor below routes through here with true.
        /// </summary>
        internal BallTrajectory(nint cPtr, bool cMemoryOwn) {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
        }

        /// <summary>
        /// Returns the handle used to pass this object to native calls; for null it returns a
        /// zero-pointer HandleRef instead of throwing, so a null argument reaches the native side
        /// as a null pointer.
        /// </summary>
        internal static System.Runtime.InteropServices.HandleRef getCPtr(BallTrajectory obj) {
            return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Runs only if Dispose was never called, and releases the native object through the same
        /// path.
        /// </summary>
        ~BallTrajectory() {
            Dispose(false);
        }

        /// <summary>
        /// Releases now and suppresses finalization, since after this nothing is left for the
        /// finalizer to free.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer and Dispose() both end here and take the same route. The lock serialises
        /// concurrent calls. The ownership flag is cleared before the delete and the handle zeroed
        /// after it, so a second Dispose finds a zero handle and does nothing. A non-owning wrapper
        /// only drops its pointer.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            lock(this) {
                if (swigCPtr.Handle != System.IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        InstancePINVOKE.delete_Football_BallTrajectory(swigCPtr);
                    }
                    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Plain double forwarded to the native field; a pending native exception is thrown before
        /// the value is returned, so a failed read never yields a value.
        /// </summary>
        public double LastValidTime { 
            set {
                InstancePINVOKE.Football_BallTrajectory_LastValidTime_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Football_BallTrajectory_LastValidTime_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public SyvaTro.SharedCalculator.std.DoubleVector XFit { 
            set {
                // Sends the vector's handle; getCPtr turns a null vector into a zero pointer.
                InstancePINVOKE.Football_BallTrajectory_XFit_set(swigCPtr, SyvaTro.SharedCalculator.std.DoubleVector.getCPtr(value));
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                // A zero pointer becomes null. Otherwise the pointer is wrapped with the ownership
                // flag false, the same flag that, in this file's classes, stops Dispose from
                // deleting the native object.
                nint cPtr = InstancePINVOKE.Football_BallTrajectory_XFit_get(swigCPtr);
                SyvaTro.SharedCalculator.std.DoubleVector ret = (cPtr == System.IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.DoubleVector(cPtr, false);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public SyvaTro.SharedCalculator.std.DoubleVector YFit { 
            set {
                InstancePINVOKE.Football_BallTrajectory_YFit_set(swigCPtr, SyvaTro.SharedCalculator.std.DoubleVector.getCPtr(value));
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                nint cPtr = InstancePINVOKE.Football_BallTrajectory_YFit_get(swigCPtr);
                SyvaTro.SharedCalculator.std.DoubleVector ret = (cPtr == System.IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.DoubleVector(cPtr, false);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public SyvaTro.SharedCalculator.std.DoubleVector ZFit { 
            set {
                InstancePINVOKE.Football_BallTrajectory_ZFit_set(swigCPtr, SyvaTro.SharedCalculator.std.DoubleVector.getCPtr(value));
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                nint cPtr = InstancePINVOKE.Football_BallTrajectory_ZFit_get(swigCPtr);
                SyvaTro.SharedCalculator.std.DoubleVector ret = (cPtr == System.IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.DoubleVector(cPtr, false);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        /// <summary>
        /// Creates a fresh native object and takes ownership of it. If native construction left a
        /// pending exception, it is thrown after the handle has already been stored.
        /// </summary>
        public BallTrajectory() : this(InstancePINVOKE.new_Football_BallTrajectory(), true) {
            if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        }

    }
}
namespace SyvaTro.SharedCalculator.Football {
    /// <summary>
    /// Native consistency record: a mean Location and two doubles, with the same ownership and
    /// disposal rules as BallTrajectory.
    /// </summary>
    public class Consistency : System.IDisposable {
        private System.Runtime.InteropServices.HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal Consistency(nint cPtr, bool cMemoryOwn) {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
        }

        internal static System.Runtime.InteropServices.HandleRef getCPtr(Consistency obj) {
            return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
        }

        ~Consistency() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Same release sequence as BallTrajectory: lock, delete only if owned, then zero the
        /// handle so repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            lock(this) {
                if (swigCPtr.Handle != System.IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        InstancePINVOKE.delete_Football_Consistency(swigCPtr);
                    }
                    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
                }
            }
        }

        public Location MeanPosition { 
            set {
                // Location.getCPtr sends a null value as a zero pointer.
                InstancePINVOKE.Football_Consistency_MeanPosition_set(swigCPtr, Location.getCPtr(value));
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                // Each read builds a new Location wrapper around the returned pointer, so two
                // reads give two distinct managed objects even if the native pointer is the same;
                // compare contents, not references.
                nint cPtr = InstancePINVOKE.Football_Consistency_MeanPosition_get(swigCPtr);
                Location ret = (cPtr == System.IntPtr.Zero) ? null : new Location(cPtr, false);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public double MeanDistance { 
            set {
                InstancePINVOKE.Football_Consistency_MeanDistance_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Football_Consistency_MeanDistance_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        /// <summary>
        /// No range check happens on this side; any double stored or returned by the native side
        /// passes through unchanged.
        /// </summary>
        public double ConsistencyPercentage { 
            set {
                InstancePINVOKE.Football_Consistency_ConsistencyPercentage_set(swigCPtr, value);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
            } 
            get {
                double ret = InstancePINVOKE.Football_Consistency_ConsistencyPercentage_get(swigCPtr);
                if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
                return ret;
            } 
        }

        public Consistency() : this(InstancePINVOKE.new_Football_Consistency(), true) {
            if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        }

    }

}
namespace SyvaTro.SharedCalculator.Football {

/// <summary>
/// Native free-kick outcome: an enum result, wall-crossing data and a vector of players, held and
/// released under the same ownership rules as the classes above.
/// </summary>
public class FreeKickOutput : System.IDisposable {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal FreeKickOutput(nint cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(FreeKickOutput obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~FreeKickOutput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes the native output only if owned, then zeroes the handle; the lock keeps two threads
  /// from deleting it twice.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_FreeKickOutput(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The enum crosses the boundary as an int. C# casts do not validate, so a native value with no
  /// matching FreeKickResult member, say 9 when no member is 9, comes back as that raw number and
  /// callers must handle it.
  /// </summary>
  public FreeKickResult Result {
    set {
      InstancePINVOKE.Football_FreeKickOutput_Result_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Football_FreeKickOutput_Result_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (FreeKickResult)ret;
    } 
  }

  public WallCrossingData WallCrossing {
    set {
      InstancePINVOKE.Football_FreeKickOutput_WallCrossing_set(swigCPtr, WallCrossingData.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Null when the native getter returns a zero pointer. The pending-exception check runs after
      // the wrapper is built, so on failure the new wrapper is simply dropped.
      nint cPtr = InstancePINVOKE.Football_FreeKickOutput_WallCrossing_get(swigCPtr);
      WallCrossingData ret = (cPtr == System.IntPtr.Zero) ? null : new WallCrossingData(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.PlayerInWallVector ObstructingPlayers {
    set {
      InstancePINVOKE.Football_FreeKickOutput_ObstructingPlayers_set(swigCPtr, SyvaTro.SharedCalculator.std.PlayerInWallVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Wraps the native player vector with the ownership flag false, as the vector getters above
      // do.
      nint cPtr = InstancePINVOKE.Football_FreeKickOutput_ObstructingPlayers_get(swigCPtr);
      SyvaTro.SharedCalculator.std.PlayerInWallVector ret = (cPtr == System.IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.PlayerInWallVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates and owns a new native output; Dispose it, or rely on the finalizer, to delete it.
  /// </summary>
  public FreeKickOutput() : this(InstancePINVOKE.new_Football_FreeKickOutput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}
}
namespace SyvaTro.SharedCalculator.Football {

/// <summary>
/// Native free-kick setup: two posts, keeper position and reach, kick spot and the players in the
/// wall, each read back through a new wrapper.
/// </summary>
public class FreeKickSituation : System.IDisposable {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal FreeKickSituation(nint cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(FreeKickSituation obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~FreeKickSituation() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Same guarded release as the other classes: zero handle means already released or never set,
  /// and nothing is deleted.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_FreeKickSituation(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Setting passes the Location's handle; reading returns a fresh non-owning wrapper on every
  /// call.
  /// </summary>
  public Location LeftPost { 
    set {
      InstancePINVOKE.Football_FreeKickSituation_LeftPost_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      nint cPtr = InstancePINVOKE.Football_FreeKickSituation_LeftPost_get(swigCPtr);
      Location ret = (cPtr == System.IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location RightPost { 
    set {
      InstancePINVOKE.Football_FreeKickSituation_RightPost_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      nint cPtr = InstancePINVOKE.Football_FreeKickSituation_RightPost_get(swigCPtr);
      Location ret = (cPtr == System.IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location GoalKeeperPos { 
    set {
      InstancePINVOKE.Football_FreeKickSituation_GoalKeeperPos_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      nint cPtr = InstancePINVOKE.Football_FreeKickSituation_GoalKeeperPos_get(swigCPtr);
      Location ret = (cPtr == System.IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The only scalar on this type; stored as a double with no unit or range enforced in this
  /// wrapper.
  /// </summary>
  public double GoalKeeperReach { 
    set {
      InstancePINVOKE.Football_FreeKickSituation_GoalKeeperReach_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_FreeKickSituation_GoalKeeperReach_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location KickLocation { 
    set {
      InstancePINVOKE.Football_FreeKickSituation_KickLocation_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      nint cPtr = InstancePINVOKE.Football_FreeKickSituation_KickLocation_get(swigCPtr);
      Location ret = (cPtr == System.IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same non-owning wrap as FreeKickOutput.ObstructingPlayers, and null for a zero pointer.
  /// </summary>
  public SyvaTro.SharedCalculator.std.PlayerInWallVector PlayersInWall { 
    set {
      InstancePINVOKE.Football_FreeKickSituation_PlayersInWall_set(swigCPtr, SyvaTro.SharedCalculator.std.PlayerInWallVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      nint cPtr = InstancePINVOKE.Football_FreeKickSituation_PlayersInWall_get(swigCPtr);
      SyvaTro.SharedCalculator.std.PlayerInWallVector ret = (cPtr == System.IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.PlayerInWallVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates and owns a new native situation; Dispose (or a using block) deletes it
  /// deterministically, otherwise only the finalizer does.
  /// </summary>
  public FreeKickSituation() : this(InstancePINVOKE.new_Football_FreeKickSituation(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
