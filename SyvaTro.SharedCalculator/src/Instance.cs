/*
 * Exposes native calculation routines as static C# methods. They cover football free kicks and
 * penalties, goalkeeper timing, American football kicking layouts and statistics, and golf ball
 * flight, bounce, normalization and optimization. Every method forwards its arguments to a
 * matching InstancePINVOKE entry point, passing proxy objects as handles from getCPtr and enums as
 * their int values. Native objects that come back are wrapped in new proxies built with the
 * ownership flag set to true. After each call except the version query, the shared
 * SWIGPendingException state is checked, and any error stored by native code is rethrown as a
 * managed exception. The class has no fields, so any state carried between calls lives on the
 * native side.
 */
namespace SyvaTro.SharedCalculator {
  /// <summary>
  /// A stateless static facade. Callers never create an instance; every member is static and is a
  /// thin pass-through whose results and errors come entirely from the native library.
  /// </summary>
  public class Instance {
    /// <summary>
    /// The string comes straight from the native call. Unlike every other method here, no
    /// pending-exception check follows it.
    /// </summary>
    public static string SharedCalculatorVersion() {
      return InstancePINVOKE.SharedCalculatorVersion();
    }

    /// <summary>
    /// The level enum is cast to its underlying int before crossing the boundary. A LogLevel value
    /// that is not a named member still passes through unchanged, because a C# enum cast performs
    /// no range check.
    /// </summary>
    public static void WriteLog(LogLevel level, string text) {
      InstancePINVOKE.WriteLog((int)level, text);
      // A void native call has no return value to signal failure, so this check is the only way a
      // native error reaches the caller. Retrieve hands back the stored exception, and it is
      // thrown on the calling thread.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Only the native handle from Callback.getCPtr crosses the boundary. Nothing in this method
    /// keeps cb referenced after it returns, so keeping the callback object alive is left to the
    /// caller.
    /// </summary>
    public static void SetLogCallback(Callback cb) {
      InstancePINVOKE.SetLogCallback(Callback.getCPtr(cb));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Takes no arguments and pairs with SetLogCallback. It passes nothing of the earlier callback,
    /// so it acts on whatever callback the native side currently holds.
    /// </summary>
    public static void ResetLogCallback() {
      InstancePINVOKE.ResetLogCallback();
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// The int players and the double wall_height are passed as given. No range or sign check
    /// happens at this layer, so zero or negative counts reach native code unchanged.
    /// </summary>
    public static std.PlayerInWallVector GetStandardWall(Location kick_location, double wall_height, int players) {
      // The true argument marks the new vector as owning the native memory behind the returned
      // pointer. The managed wrapper is therefore responsible for releasing it, rather than the
      // native library keeping it.
      std.PlayerInWallVector ret = new std.PlayerInWallVector(InstancePINVOKE.GetStandardWall(Location.getCPtr(kick_location), wall_height, players), true);
      // The check runs after the wrapper is built. If native code stored an error, the freshly
      // constructed result is never returned and only the exception reaches the caller.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Follows the same steps as GetStandardWall but starts from a full ball trajectory handle
    /// instead of a kick location, and yields a wall crossing result that the caller owns.
    /// </summary>
    public static Football.WallCrossingData CrossingOnStandardWall(Football.BallTrajectory ball_trajectory, double wall_height, int players) {
      Football.WallCrossingData ret = new Football.WallCrossingData(InstancePINVOKE.CrossingOnStandardWall(Football.BallTrajectory.getCPtr(ball_trajectory), wall_height, players), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Both arguments and the result are plain values, so no handle or wrapper is involved. The
    /// bool is returned only after the pending-error check.
    /// </summary>
    public static bool IsAboveWall(double wall_crossing_y, double wall_height) {
      bool ret = InstancePINVOKE.IsAboveWall(wall_crossing_y, wall_height);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// This is the first of four ClassifyFreeKick overloads, each calling its own numbered native
    /// entry point. This one passes every argument, including first_location and physical_wall_hit.
    /// </summary>
    public static Football.FreeKickOutput ClassifyFreeKick(Football.LaunchData launch_data, Football.BallTrajectory ball_trajectory, Location first_location, double wall_height, bool physical_wall_hit) {
      Football.FreeKickOutput ret = new Football.FreeKickOutput(InstancePINVOKE.ClassifyFreeKick__SWIG_0(Football.LaunchData.getCPtr(launch_data), Football.BallTrajectory.getCPtr(ball_trajectory), Location.getCPtr(first_location), wall_height, physical_wall_hit), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Omits physical_wall_hit and calls a separate native entry point. The value used in its place
    /// is decided natively, not by anything in this method.
    /// </summary>
    public static Football.FreeKickOutput ClassifyFreeKick(Football.LaunchData launch_data, Football.BallTrajectory ball_trajectory, Location first_location, double wall_height) {
      Football.FreeKickOutput ret = new Football.FreeKickOutput(InstancePINVOKE.ClassifyFreeKick__SWIG_1(Football.LaunchData.getCPtr(launch_data), Football.BallTrajectory.getCPtr(ball_trajectory), Location.getCPtr(first_location), wall_height), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Omits first_location but keeps physical_wall_hit. The four overloads cover each combination
    /// of these two optional inputs.
    /// </summary>
    public static Football.FreeKickOutput ClassifyFreeKick(Football.LaunchData launch_data, Football.BallTrajectory ball_trajectory, double wall_height, bool physical_wall_hit) {
      Football.FreeKickOutput ret = new Football.FreeKickOutput(InstancePINVOKE.ClassifyFreeKick__SWIG_2(Football.LaunchData.getCPtr(launch_data), Football.BallTrajectory.getCPtr(ball_trajectory), wall_height, physical_wall_hit), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The minimal form passes only launch data, trajectory and wall height. The missing inputs are
    /// filled in on the native side.
    /// </summary>
    public static Football.FreeKickOutput ClassifyFreeKick(Football.LaunchData launch_data, Football.BallTrajectory ball_trajectory, double wall_height) {
      Football.FreeKickOutput ret = new Football.FreeKickOutput(InstancePINVOKE.ClassifyFreeKick__SWIG_3(Football.LaunchData.getCPtr(launch_data), Football.BallTrajectory.getCPtr(ball_trajectory), wall_height), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Needs only the trajectory handle. The returned penalty result owns its native memory through
    /// the true flag.
    /// </summary>
    public static Football.PenaltyOutput ClassifyPenalty(Football.BallTrajectory ball_trajectory) {
      Football.PenaltyOutput ret = new Football.PenaltyOutput(InstancePINVOKE.ClassifyPenalty(Football.BallTrajectory.getCPtr(ball_trajectory)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The fullest of three ClassifySpinType overloads. The two validity flags travel alongside the
    /// raw numbers so native code can tell measured values from unavailable ones.
    /// </summary>
    public static Football.SpinType ClassifySpinType(double spin_rate, double pull_direction, bool spin_rate_valid, bool spin_axis_valid) {
      // The native result arrives as an int rather than an enum.
      int ret = InstancePINVOKE.ClassifySpinType__SWIG_0(spin_rate, pull_direction, spin_rate_valid, spin_axis_valid);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      // The int is cast to SpinType without validation. For example, if native code returned 7 and
      // SpinType had no member with value 7, the caller would receive an unnamed SpinType whose
      // ToString is "7".
      return (Football.SpinType)ret;
    }

    /// <summary>
    /// Drops spin_axis_valid and calls a distinct native entry point.
    /// </summary>
    public static Football.SpinType ClassifySpinType(double spin_rate, double pull_direction, bool spin_rate_valid) {
      int ret = InstancePINVOKE.ClassifySpinType__SWIG_1(spin_rate, pull_direction, spin_rate_valid);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (Football.SpinType)ret;
    }

    /// <summary>
    /// Passes only the two numbers. Both validity flags are left to the native entry point.
    /// </summary>
    public static Football.SpinType ClassifySpinType(double spin_rate, double pull_direction) {
      int ret = InstancePINVOKE.ClassifySpinType__SWIG_2(spin_rate, pull_direction);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (Football.SpinType)ret;
    }

    /// <summary>
    /// Returns a plain double computed natively from the location handle. No unit conversion or
    /// rounding happens here.
    /// </summary>
    public static double GetKickLocationDistance(Location kick_location) {
      double ret = InstancePINVOKE.GetKickLocationDistance(Location.getCPtr(kick_location));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The input vector is passed by handle rather than converted element by element. An empty
    /// vector reaches native code as it is, and the returned group vector is owned by the caller.
    /// </summary>
    public static std.KickGroupVector CalculateGroups(std.KickLocationVector kick_locations) {
      std.KickGroupVector ret = new std.KickGroupVector(InstancePINVOKE.CalculateGroups(std.KickLocationVector.getCPtr(kick_locations)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The three vector handles are passed in the order given. Nothing in this method checks that
    /// kick_ids, goal_crossings and targets have matching lengths.
    /// </summary>
    public static std.GoalCrossingGroupVector CalculateGoalCrossingGroups(std.IntVector kick_ids, std.KickLocationVector goal_crossings, std.KickLocationVector targets) {
      std.GoalCrossingGroupVector ret = new std.GoalCrossingGroupVector(InstancePINVOKE.CalculateGoalCrossingGroups(std.IntVector.getCPtr(kick_ids), std.KickLocationVector.getCPtr(goal_crossings), std.KickLocationVector.getCPtr(targets)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Takes an explicit upper_mean_dist_limit. The overload below omits it and calls a different
    /// native entry point.
    /// </summary>
    public static Football.Consistency Football_CalculateConsistency(std.KickLocationVector goal_crossing_locations, double upper_mean_dist_limit) {
      Football.Consistency ret = new Football.Consistency(InstancePINVOKE.Football_CalculateConsistency__SWIG_0(std.KickLocationVector.getCPtr(goal_crossing_locations), upper_mean_dist_limit), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The limit is left to the native entry point for this overload.
    /// </summary>
    public static Football.Consistency Football_CalculateConsistency(std.KickLocationVector goal_crossing_locations) {
      Football.Consistency ret = new Football.Consistency(InstancePINVOKE.Football_CalculateConsistency__SWIG_1(std.KickLocationVector.getCPtr(goal_crossing_locations)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Returns a plain double. An empty ball_speed_vector or any upper_mean_dev_limit value is
    /// passed through without checks at this layer.
    /// </summary>
    public static double CalculateBallSpeedConsistency(std.DoubleVector ball_speed_vector, double upper_mean_dev_limit) {
      double ret = InstancePINVOKE.CalculateBallSpeedConsistency(std.DoubleVector.getCPtr(ball_speed_vector), upper_mean_dev_limit);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Combines several goal crossings with one target, its radius and a distance limit into a
    /// single double. Each argument is forwarded unchanged.
    /// </summary>
    public static double CalculateAccuracy(std.KickLocationVector goal_crossings, Location target, double target_radius, double upper_mean_dist_limit) {
      double ret = InstancePINVOKE.CalculateAccuracy(std.KickLocationVector.getCPtr(goal_crossings), Location.getCPtr(target), target_radius, upper_mean_dist_limit);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The average is produced natively and returned as a new owned KickData. Handling of an empty
    /// kick_data_vector is left to native code.
    /// </summary>
    public static Football.KickData Football_GetAverageKickData(std.KickDataVector kick_data_vector) {
      Football.KickData ret = new Football.KickData(InstancePINVOKE.Football_GetAverageKickData(std.KickDataVector.getCPtr(kick_data_vector)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The fullest of four ComputeGoalKeeperCoverage overloads, passing launch data, trajectory,
    /// first_location and the is_penalty flag.
    /// </summary>
    public static Football.GoalKeeperCoverage ComputeGoalKeeperCoverage(Football.LaunchData kick_data, Football.BallTrajectory ball_trajectory, Location first_location, bool is_penalty) {
      Football.GoalKeeperCoverage ret = new Football.GoalKeeperCoverage(InstancePINVOKE.ComputeGoalKeeperCoverage__SWIG_0(Football.LaunchData.getCPtr(kick_data), Football.BallTrajectory.getCPtr(ball_trajectory), Location.getCPtr(first_location), is_penalty), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Drops first_location. Its replacement is chosen by the native entry point for this overload.
    /// </summary>
    public static Football.GoalKeeperCoverage ComputeGoalKeeperCoverage(Football.LaunchData kick_data, Football.BallTrajectory ball_trajectory, bool is_penalty) {
      Football.GoalKeeperCoverage ret = new Football.GoalKeeperCoverage(InstancePINVOKE.ComputeGoalKeeperCoverage__SWIG_1(Football.LaunchData.getCPtr(kick_data), Football.BallTrajectory.getCPtr(ball_trajectory), is_penalty), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Drops the launch data and keeps the trajectory and first_location.
    /// </summary>
    public static Football.GoalKeeperCoverage ComputeGoalKeeperCoverage(Football.BallTrajectory ball_trajectory, Location first_location, bool is_penalty) {
      Football.GoalKeeperCoverage ret = new Football.GoalKeeperCoverage(InstancePINVOKE.ComputeGoalKeeperCoverage__SWIG_2(Football.BallTrajectory.getCPtr(ball_trajectory), Location.getCPtr(first_location), is_penalty), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Keeps only the trajectory and is_penalty, the smallest input set among the coverage
    /// overloads.
    /// </summary>
    public static Football.GoalKeeperCoverage ComputeGoalKeeperCoverage(Football.BallTrajectory ball_trajectory, bool is_penalty) {
      Football.GoalKeeperCoverage ret = new Football.GoalKeeperCoverage(InstancePINVOKE.ComputeGoalKeeperCoverage__SWIG_3(Football.BallTrajectory.getCPtr(ball_trajectory), is_penalty), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Builds goal areas from launch data, a first location and wall height. The next overload
    /// leaves out the location.
    /// </summary>
    public static Football.GoalAreas ComputeOpportunityAreas(Football.LaunchData launch_data, Location first_location, double wall_height) {
      Football.GoalAreas ret = new Football.GoalAreas(InstancePINVOKE.ComputeOpportunityAreas__SWIG_0(Football.LaunchData.getCPtr(launch_data), Location.getCPtr(first_location), wall_height), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Calls a separate native entry point without first_location.
    /// </summary>
    public static Football.GoalAreas ComputeOpportunityAreas(Football.LaunchData launch_data, double wall_height) {
      Football.GoalAreas ret = new Football.GoalAreas(InstancePINVOKE.ComputeOpportunityAreas__SWIG_1(Football.LaunchData.getCPtr(launch_data), wall_height), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Angles are forwarded as given. The _deg suffix marks the direction in degrees, and no
    /// conversion from radians or any other unit happens here. The result is an owned vector of
    /// locations.
    /// </summary>
    public static std.KickLocationVector SimulateKick(Football.LaunchData Launch_data, double launch_angle, double launch_direction_deg, Football.GoalPosition goal_position) {
      std.KickLocationVector ret = new std.KickLocationVector(InstancePINVOKE.SimulateKick__SWIG_0(Football.LaunchData.getCPtr(Launch_data), launch_angle, launch_direction_deg, Football.GoalPosition.getCPtr(goal_position)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Leaves out goal_position, so the goal placement comes from the native entry point.
    /// </summary>
    public static std.KickLocationVector SimulateKick(Football.LaunchData Launch_data, double launch_angle, double launch_direction_deg) {
      std.KickLocationVector ret = new std.KickLocationVector(InstancePINVOKE.SimulateKick__SWIG_1(Football.LaunchData.getCPtr(Launch_data), launch_angle, launch_direction_deg), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Returns a vector of double vectors. The dimensions of the inner and outer vectors are set
    /// entirely by native code.
    /// </summary>
    public static std.DoubleVectorOfVectors ComputeFlightTime(Football.LaunchData launch_data) {
      std.DoubleVectorOfVectors ret = new std.DoubleVectorOfVectors(InstancePINVOKE.ComputeFlightTime(Football.LaunchData.getCPtr(launch_data)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The fullest of four ComputeGKSavingTime overloads, with launch data, trajectory, first
    /// position and is_penalty.
    /// </summary>
    public static std.DoubleVectorOfVectors ComputeGKSavingTime(Football.LaunchData Launch_data, Football.BallTrajectory ball_trajectory, Location first_position, bool is_penalty) {
      std.DoubleVectorOfVectors ret = new std.DoubleVectorOfVectors(InstancePINVOKE.ComputeGKSavingTime__SWIG_0(Football.LaunchData.getCPtr(Launch_data), Football.BallTrajectory.getCPtr(ball_trajectory), Location.getCPtr(first_position), is_penalty), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Drops first_position and keeps the trajectory.
    /// </summary>
    public static std.DoubleVectorOfVectors ComputeGKSavingTime(Football.LaunchData Launch_data, Football.BallTrajectory ball_trajectory, bool is_penalty) {
      std.DoubleVectorOfVectors ret = new std.DoubleVectorOfVectors(InstancePINVOKE.ComputeGKSavingTime__SWIG_1(Football.LaunchData.getCPtr(Launch_data), Football.BallTrajectory.getCPtr(ball_trajectory), is_penalty), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Drops the trajectory but keeps first_position. These overloads differ in which of those two
    /// optional inputs they supply.
    /// </summary>
    public static std.DoubleVectorOfVectors ComputeGKSavingTime(Football.LaunchData Launch_data, Location first_position, bool is_penalty) {
      std.DoubleVectorOfVectors ret = new std.DoubleVectorOfVectors(InstancePINVOKE.ComputeGKSavingTime__SWIG_2(Football.LaunchData.getCPtr(Launch_data), Location.getCPtr(first_position), is_penalty), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Only launch data and is_penalty are sent. Everything else is resolved natively.
    /// </summary>
    public static std.DoubleVectorOfVectors ComputeGKSavingTime(Football.LaunchData Launch_data, bool is_penalty) {
      std.DoubleVectorOfVectors ret = new std.DoubleVectorOfVectors(InstancePINVOKE.ComputeGKSavingTime__SWIG_3(Football.LaunchData.getCPtr(Launch_data), is_penalty), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The fullest of four CreateOmniscientDefence overloads, taking a trajectory, first position,
    /// wall height and goal position. The result is an owned FreeKickSituation.
    /// </summary>
    public static Football.FreeKickSituation CreateOmniscientDefence(Football.BallTrajectory trajectory, Location first_position, double wall_height, Football.GoalPosition goal_position) {
      Football.FreeKickSituation ret = new Football.FreeKickSituation(InstancePINVOKE.CreateOmniscientDefence__SWIG_0(Football.BallTrajectory.getCPtr(trajectory), Location.getCPtr(first_position), wall_height, Football.GoalPosition.getCPtr(goal_position)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Omits goal_position.
    /// </summary>
    public static Football.FreeKickSituation CreateOmniscientDefence(Football.BallTrajectory trajectory, Location first_position, double wall_height) {
      Football.FreeKickSituation ret = new Football.FreeKickSituation(InstancePINVOKE.CreateOmniscientDefence__SWIG_1(Football.BallTrajectory.getCPtr(trajectory), Location.getCPtr(first_position), wall_height), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Omits first_position but keeps goal_position.
    /// </summary>
    public static Football.FreeKickSituation CreateOmniscientDefence(Football.BallTrajectory trajectory, double wall_height, Football.GoalPosition goal_position) {
      Football.FreeKickSituation ret = new Football.FreeKickSituation(InstancePINVOKE.CreateOmniscientDefence__SWIG_2(Football.BallTrajectory.getCPtr(trajectory), wall_height, Football.GoalPosition.getCPtr(goal_position)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The minimal form, with only the trajectory and wall height.
    /// </summary>
    public static Football.FreeKickSituation CreateOmniscientDefence(Football.BallTrajectory trajectory, double wall_height) {
      Football.FreeKickSituation ret = new Football.FreeKickSituation(InstancePINVOKE.CreateOmniscientDefence__SWIG_3(Football.BallTrajectory.getCPtr(trajectory), wall_height), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The trailing underscore in in_ is needed because in is a reserved C# keyword. The whole
    /// input structure crosses the boundary as a single handle.
    /// </summary>
    public static AmericanFootball.FieldGoalOutput ClassifyFieldGoal(AmericanFootball.FieldGoalInput in_) {
      AmericanFootball.FieldGoalOutput ret = new AmericanFootball.FieldGoalOutput(InstancePINVOKE.ClassifyFieldGoal(AmericanFootball.FieldGoalInput.getCPtr(in_)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// A single input object yields an owned vector of tagging results. Its length is decided
    /// natively.
    /// </summary>
    public static std.FieldGoalTaggingVector TagFieldGoals(AmericanFootball.TagFieldGoalsInput in_) {
      std.FieldGoalTaggingVector ret = new std.FieldGoalTaggingVector(InstancePINVOKE.TagFieldGoals(AmericanFootball.TagFieldGoalsInput.getCPtr(in_)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Mirrors TagFieldGoals for kick-offs, with its own input and output types.
    /// </summary>
    public static std.KickOffTaggingVector TagKickOffs(AmericanFootball.TagKickOffsInput in_) {
      std.KickOffTaggingVector ret = new std.KickOffTaggingVector(InstancePINVOKE.TagKickOffs(AmericanFootball.TagKickOffsInput.getCPtr(in_)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The American football kick-data vector is passed by handle, and the statistics come back as
    /// a new owned object.
    /// </summary>
    public static AmericanFootball.KickStatistics GetKickStatistics(std.AFKickDataVector kick_data_vector) {
      AmericanFootball.KickStatistics ret = new AmericanFootball.KickStatistics(InstancePINVOKE.GetKickStatistics(std.AFKickDataVector.getCPtr(kick_data_vector)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// field_type is sent as its int value, which makes the same unchecked-cast rule apply as for
    /// LogLevel. The next two methods follow this same pattern for kick-offs and punts.
    /// </summary>
    public static std.RadarLocationVector GetFieldGoalRadarLocations(AmericanFootball.FieldType field_type) {
      std.RadarLocationVector ret = new std.RadarLocationVector(InstancePINVOKE.GetFieldGoalRadarLocations((int)field_type), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Same steps as GetFieldGoalRadarLocations, backed by a different native entry point.
    /// </summary>
    public static std.RadarLocationVector GetKickOffRadarLocations(AmericanFootball.FieldType field_type) {
      std.RadarLocationVector ret = new std.RadarLocationVector(InstancePINVOKE.GetKickOffRadarLocations((int)field_type), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Same steps again, for punts.
    /// </summary>
    public static std.RadarLocationVector GetPuntRadarLocations(AmericanFootball.FieldType field_type) {
      std.RadarLocationVector ret = new std.RadarLocationVector(InstancePINVOKE.GetPuntRadarLocations((int)field_type), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Maps one radar location to a rectangular kicking area that owns its native memory.
    /// </summary>
    public static AmericanFootball.Rectangle GetFieldGoalKickingArea(AmericanFootball.RadarLocation radar) {
      AmericanFootball.Rectangle ret = new AmericanFootball.Rectangle(InstancePINVOKE.GetFieldGoalKickingArea(AmericanFootball.RadarLocation.getCPtr(radar)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Unlike the field goal and punt areas, this method yields a Line rather than a Rectangle.
    /// </summary>
    public static AmericanFootball.Line GetKickOffKickingArea(AmericanFootball.RadarLocation radar) {
      AmericanFootball.Line ret = new AmericanFootball.Line(InstancePINVOKE.GetKickOffKickingArea(AmericanFootball.RadarLocation.getCPtr(radar)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Returns a Rectangle, like GetFieldGoalKickingArea, but from the punt entry point.
    /// </summary>
    public static AmericanFootball.Rectangle GetPuntKickingArea(AmericanFootball.RadarLocation radar) {
      AmericanFootball.Rectangle ret = new AmericanFootball.Rectangle(InstancePINVOKE.GetPuntKickingArea(AmericanFootball.RadarLocation.getCPtr(radar)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Only the int value of field_type is passed. The corner geometry is built natively and
    /// wrapped with ownership.
    /// </summary>
    public static AmericanFootball.GoalCorners GetGoalCorners(AmericanFootball.FieldType field_type) {
      AmericanFootball.GoalCorners ret = new AmericanFootball.GoalCorners(InstancePINVOKE.GetGoalCorners((int)field_type), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Golf routines begin here, and each takes one input structure by handle. This one returns an
    /// owned conversion result.
    /// </summary>
    public static Golf.BallConversionOutput BallConversion(Golf.BallConversionInput input) {
      Golf.BallConversionOutput ret = new Golf.BallConversionOutput(InstancePINVOKE.BallConversion(Golf.BallConversionInput.getCPtr(input)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// reduced_accuracy is passed as a native vector handle alongside the input. Only the bool
    /// result is returned directly.
    /// </summary>
    public static bool IsBallConversionFeasibleDRv2(Golf.BallConversionInput input, std.StringVector reduced_accuracy) {
      bool ret = InstancePINVOKE.IsBallConversionFeasibleDRv2(Golf.BallConversionInput.getCPtr(input), std.StringVector.getCPtr(reduced_accuracy));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Returns a plain double computed from the input structure, with no wrapper object.
    /// </summary>
    public static double ConstrainSpin(Golf.ConstrainSpinInput input) {
      double ret = InstancePINVOKE.ConstrainSpin(Golf.ConstrainSpinInput.getCPtr(input));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Both the model input and weather_conditions are passed as handles. The next three simulation
    /// methods take weather the same way.
    /// </summary>
    public static Golf.BounceAndRollModelOutput BounceAndRollModel(Golf.BounceAndRollModelInput input, Golf.WeatherConditions weather_conditions) {
      Golf.BounceAndRollModelOutput ret = new Golf.BounceAndRollModelOutput(InstancePINVOKE.BounceAndRollModel(Golf.BounceAndRollModelInput.getCPtr(input), Golf.WeatherConditions.getCPtr(weather_conditions)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Produces the same output type as BounceAndRollModel but takes a different input type and
    /// calls a different native entry point.
    /// </summary>
    public static Golf.BounceAndRollModelOutput SimulateBounceAndRoll(Golf.SimulateBounceAndRollInput input, Golf.WeatherConditions weather_conditions) {
      Golf.BounceAndRollModelOutput ret = new Golf.BounceAndRollModelOutput(InstancePINVOKE.SimulateBounceAndRoll(Golf.SimulateBounceAndRollInput.getCPtr(input), Golf.WeatherConditions.getCPtr(weather_conditions)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// SimulateBallLaunch and SimulateClubDelivery share the SimulatorOutput result type and differ
    /// only in their input and native entry point.
    /// </summary>
    public static Golf.SimulatorOutput SimulateBallLaunch(Golf.SimulateBallLaunchInput input, Golf.WeatherConditions weather_conditions) {
      Golf.SimulatorOutput ret = new Golf.SimulatorOutput(InstancePINVOKE.SimulateBallLaunch(Golf.SimulateBallLaunchInput.getCPtr(input), Golf.WeatherConditions.getCPtr(weather_conditions)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Starts from club delivery data rather than ball launch data.
    /// </summary>
    public static Golf.SimulatorOutput SimulateClubDelivery(Golf.SimulateClubDeliveryInput input, Golf.WeatherConditions weather_conditions) {
      Golf.SimulatorOutput ret = new Golf.SimulatorOutput(InstancePINVOKE.SimulateClubDelivery(Golf.SimulateClubDeliveryInput.getCPtr(input), Golf.WeatherConditions.getCPtr(weather_conditions)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Three inputs arrive as JSON text and are forwarded unparsed, so any parsing or format error
    /// happens natively and surfaces through the pending-exception check. ball_type is sent as its
    /// int value.
    /// </summary>
    public static Golf.ImpactLocation CalculateImpactLocation(string impact_location_detail_json, string club_configuration_json, string measurement_json, Golf.BallType ball_type, double ball_size) {
      Golf.ImpactLocation ret = new Golf.ImpactLocation(InstancePINVOKE.CalculateImpactLocation(impact_location_detail_json, club_configuration_json, measurement_json, (int)ball_type, ball_size), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// One input handle in and one owned output out. NormalizeMeasurement below follows the same
    /// pattern for measurements.
    /// </summary>
    public static Golf.NormalizationOutput NormalizeStroke(Golf.NormalizationInput input) {
      Golf.NormalizationOutput ret = new Golf.NormalizationOutput(InstancePINVOKE.NormalizeStroke(Golf.NormalizationInput.getCPtr(input)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Same steps as NormalizeStroke, with measurement-specific types.
    /// </summary>
    public static Golf.MeasurementNormalizationOutput NormalizeMeasurement(Golf.MeasurementNormalizationInput input) {
      Golf.MeasurementNormalizationOutput ret = new Golf.MeasurementNormalizationOutput(InstancePINVOKE.NormalizeMeasurement(Golf.MeasurementNormalizationInput.getCPtr(input)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// OptimizeStroke and DriverOptimizeStroke call separate native entry points with their own
    /// input and output types.
    /// </summary>
    public static Golf.OptimizationOutput OptimizeStroke(Golf.OptimizationInput input) {
      Golf.OptimizationOutput ret = new Golf.OptimizationOutput(InstancePINVOKE.OptimizeStroke(Golf.OptimizationInput.getCPtr(input)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The driver-specific variant of OptimizeStroke.
    /// </summary>
    public static Golf.DriverOptimizationOutput DriverOptimizeStroke(Golf.DriverOptimizationInput input) {
      Golf.DriverOptimizationOutput ret = new Golf.DriverOptimizationOutput(InstancePINVOKE.DriverOptimizeStroke(Golf.DriverOptimizationInput.getCPtr(input)), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// x and y are passed as two separate vectors together with margin. Nothing here checks that
    /// they have the same length or are non-empty before native code uses them.
    /// </summary>
    public static Golf.DispersionEllipse CalculateDispersionEllipse(std.DoubleVector x, std.DoubleVector y, double margin) {
      Golf.DispersionEllipse ret = new Golf.DispersionEllipse(InstancePINVOKE.CalculateDispersionEllipse(std.DoubleVector.getCPtr(x), std.DoubleVector.getCPtr(y), margin), true);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

  }

}
