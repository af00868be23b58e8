// Stand-in for the native ball-flight engine (the maker's library, not available). Handles point
// to managed records (field name to value) and vectors (lists) kept here. Normalization and stroke
// optimization fly the ball with a plain point-mass model: gravity, air drag and Magnus lift from
// the spin, in air whose density follows altitude, temperature and humidity, then a simple roll
// on the ground. Axes: X down range, Y up, Z to the right (m, m/s, rpm, degrees).
namespace SyvaTro.SharedCalculator {
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using System.Threading;

internal static class Engine {
  private const double Gravity = 9.81;
  private const double BallMass = 0.04593;
  private const double BallRadius = 0.02135;
  private static readonly ConcurrentDictionary<IntPtr, object> Objects = new ConcurrentDictionary<IntPtr, object>();
  private static long _next;

  public static IntPtr New(object value) {
    var handle = new IntPtr(Interlocked.Increment(ref _next));
    Objects[handle] = value;
    return handle;
  }

  public static object Get(HandleRef self) => Objects[self.Handle];

  public static void Delete(HandleRef self) => Objects.TryRemove(self.Handle, out _);

  /// <summary>
  /// Records and vectors are assigned by value, as in the engine, so later changes to the source
  /// do not reach the copy.
  /// </summary>
  public static IntPtr Copy(IntPtr handle) {
    if (handle == IntPtr.Zero) {
      return handle;
    }
    var value = Objects[handle];
    return New(value is List<object> list ? new List<object>(list) : new Dictionary<string, object>((Dictionary<string, object>)value));
  }

  /// <summary>
  /// The field is the last part of the entry point's name, e.g. Carry for
  /// Golf_OptimizationInput_Carry_set.
  /// </summary>
  private static string Field(string member) => member.Substring(0, member.Length - 4).Split('_').Last();

  public static void Set<T>(HandleRef self, T value, [CallerMemberName] string member = null) {
    ((Dictionary<string, object>)Get(self))[Field(member)] = value is HandleRef h ? Copy(h.Handle) : value;
  }

  /// <summary>
  /// A field never set reads as zero, false, null or a null handle.
  /// </summary>
  public static T Get<T>(HandleRef self, [CallerMemberName] string member = null) {
    return ((Dictionary<string, object>)Get(self)).TryGetValue(Field(member), out var value) ? (T)value : default;
  }

  private static double Number(Dictionary<string, object> record, string field) =>
    record.TryGetValue(field, out var value) ? Convert.ToDouble(value) : 0;

  /// <summary>
  /// Air density (kg/m3) from altitude (m), temperature (C) and relative humidity (0 to 1).
  /// </summary>
  private static double AirDensity(Dictionary<string, object> input) {
    var temperature = Number(input, "Temperature");
    var pressure = 101325 * Math.Pow(1 - 2.25577e-5 * Number(input, "Altitude"), 5.25588);
    var vapour = Number(input, "Humidity") * 610.78 * Math.Pow(10, 7.5 * temperature / (temperature + 237.3));
    return (pressure - 0.378 * vapour) / (287.05 * (temperature + 273.15));
  }

  /// <summary>
  /// One sample per 10 ms from launch until the ball comes down through landingHeight: time,
  /// position, velocity and spin rate.
  /// </summary>
  private static List<double[]> Fly(double ballSpeed, double launchAngle, double launchDirection, double spinRate, double spinAxis, double density, double landingHeight) {
    const double dt = 0.01;
    var area = Math.PI * BallRadius * BallRadius;
    double la = launchAngle * Math.PI / 180, dir = launchDirection * Math.PI / 180, axis = spinAxis * Math.PI / 180;
    double x = 0, y = 0, z = 0, t = 0;
    double vx = ballSpeed * Math.Cos(la) * Math.Cos(dir), vy = ballSpeed * Math.Sin(la), vz = ballSpeed * Math.Cos(la) * Math.Sin(dir);
    // Back spin turns about +Z; a positive spin axis tilts it so that the ball curves right.
    double wx = 0, wy = -Math.Sin(axis), wz = Math.Cos(axis);
    var samples = new List<double[]>();
    while (true) {
      var spin = spinRate * Math.Exp(-t / 20);
      samples.Add(new[] { t, x, y, z, vx, vy, vz, spin });
      if ((vy < 0 && y < landingHeight) || t > 20 || ballSpeed <= 0) {
        return samples;
      }
      var speed = Math.Sqrt(vx * vx + vy * vy + vz * vz);
      var spinFactor = spin * 2 * Math.PI / 60 * BallRadius / speed;
      var drag = 0.22 + 0.2 * spinFactor;
      var lift = 0.38 * spinFactor / (0.1 + spinFactor);
      double lx = wy * vz - wz * vy, ly = wz * vx - wx * vz, lz = wx * vy - wy * vx;
      var lNorm = Math.Max(1e-9, Math.Sqrt(lx * lx + ly * ly + lz * lz));
      var k = 0.5 * density * area * speed * speed / BallMass;
      vx += (-k * drag * vx / speed + k * lift * lx / lNorm) * dt;
      vy += (-Gravity - k * drag * vy / speed + k * lift * ly / lNorm) * dt;
      vz += (-k * drag * vz / speed + k * lift * lz / lNorm) * dt;
      x += vx * dt;
      y += vy * dt;
      z += vz * dt;
      t += dt;
    }
  }

  /// <summary>
  /// After landing the ball keeps the part of its ground speed that the landing angle and the
  /// remaining back spin leave, and rolls to a stop against friction; softer and rougher ground
  /// stops it sooner.
  /// </summary>
  private static List<double[]> Roll(double[] landing, double friction) {
    double vx = landing[4], vz = landing[6], ground = Math.Sqrt(vx * vx + vz * vz);
    var cosAngle = ground / Math.Sqrt(ground * ground + landing[5] * landing[5]);
    var speed = ground * cosAngle * (1 - Math.Min(0.9, landing[7] / 12000));
    var samples = new List<double[]>();
    for (double t = 0; ; t += 0.05) {
      var v = Math.Max(0, speed - friction * Gravity * t);
      var d = (speed * speed - v * v) / (2 * friction * Gravity);
      samples.Add(new[] { landing[0] + t, landing[1] + d * vx / ground, landing[2], landing[3] + d * vz / ground, v * vx / ground, 0, v * vz / ground, 0 });
      if (v <= 0 || ground <= 0) {
        return samples;
      }
    }
  }

  private static double Friction(Dictionary<string, object> input, string surfaceTypeField) {
    var friction = new[] { 0.6, 0.45, 0.3 }[(int)Number(input, "SurfaceHardeness")];
    var surface = surfaceTypeField == null ? Golf.SurfaceType.Fairway : (Golf.SurfaceType)(int)Number(input, surfaceTypeField);
    return friction * (surface == Golf.SurfaceType.Rough ? 2 : surface == Golf.SurfaceType.Bunker ? 5 : surface == Golf.SurfaceType.Green ? 0.8 : 1);
  }

  private static IntPtr Positions(IEnumerable<double[]> samples) {
    return New(samples.Select(s => (object)New(new Dictionary<string, object> {
      { "Time", s[0] }, { "X", s[1] }, { "Y", s[2] }, { "Z", s[3] }, { "Vx", s[4] }, { "Vy", s[5] }, { "Vz", s[6] }, { "SpinRate", s[7] }
    })).ToList());
  }

  public static IntPtr NormalizeMeasurement(HandleRef in_) {
    var input = (Dictionary<string, object>)Get(in_);
    var measurement = JsonNode.Parse((string)input["Measurement"]).AsObject();
    double Value(string name) => measurement[name]?.GetValue<double>() ?? 0;
    if (measurement["BallSpeed"] == null) {
      throw new ArgumentException("The measurement has no ball speed to normalize from.");
    }

    var flight = Fly(Value("BallSpeed"), Value("LaunchAngle"), Value("LaunchDirection"), Value("SpinRate"), Value("SpinAxis"), AirDensity(input), Number(input, "LandingHeight"));
    var landing = flight.Last();
    var roll = Roll(landing, Friction(input, "SurfaceType"));
    var end = roll.Last();
    measurement["Carry"] = landing[1];
    measurement["CarrySide"] = landing[3];
    measurement["Curve"] = landing[3] - landing[1] * Math.Tan(Value("LaunchDirection") * Math.PI / 180);
    measurement["MaxHeight"] = flight.Max(s => s[2]);
    measurement["HangTime"] = landing[0];
    measurement["LandingAngle"] = Math.Atan2(-landing[5], Math.Sqrt(landing[4] * landing[4] + landing[6] * landing[6])) * 180 / Math.PI;
    measurement["LandingHeight"] = landing[2];
    measurement["Total"] = end[1];
    measurement["TotalSide"] = end[3];

    return New(new Dictionary<string, object> {
      { "NormalizedMeasurement", measurement.ToJsonString() },
      { "NormalizedTrajectory", New(new List<object> { Positions(flight), Positions(roll) }) }
    });
  }

  /// <summary>
  /// Keeps the ball speed and searches launch angle and spin rate for the longest carry (or total,
  /// when a driver optimization asks for it). The lower and upper launches are the lowest and
  /// highest that still reach 97 % of that distance. Levels compare the measured shot with the
  /// optimum, in percent.
  /// </summary>
  public static IntPtr OptimizeStroke(HandleRef in_) {
    var input = (Dictionary<string, object>)Get(in_);
    var density = AirDensity(input);
    var friction = Friction(input, null);
    var ballSpeed = Number(input, "BallSpeed") > 0 ? Number(input, "BallSpeed") : 1.4 * Number(input, "ClubSpeed");
    var byTotal = input.TryGetValue("OptimizationType", out var type) && (Golf.DriverOptimizationType)(int)type != Golf.DriverOptimizationType.Carry;
    var loft = input.TryGetValue("ClubConfiguration", out var club) && (IntPtr)club != IntPtr.Zero ? Number((Dictionary<string, object>)Objects[(IntPtr)club], "StaticLoft") : 0;
    var maxLaunch = loft > 0 ? loft + 5 : 40;

    (double Carry, double Total, double Height, List<double[]> Flight, List<double[]> Roll) Shot(double launchAngle, double spinRate) {
      var flight = Fly(ballSpeed, launchAngle, 0, spinRate, 0, density, 0);
      var roll = Roll(flight.Last(), friction);
      return (flight.Last()[1], roll.Last()[1], flight.Max(s => s[2]), flight, roll);
    }
    double Distance((double Carry, double Total, double Height, List<double[]>, List<double[]>) shot) => byTotal ? shot.Total : shot.Carry;

    var grid = new List<(double Launch, double Spin, double Distance)>();
    for (var launch = 2.0; launch <= maxLaunch; launch += 1) {
      for (var spin = 1500.0; spin <= 11000; spin += 500) {
        grid.Add((launch, spin, Distance(Shot(launch, spin))));
      }
    }
    var best = grid.OrderByDescending(g => g.Distance).First();
    var window = grid.Where(g => g.Distance >= 0.97 * best.Distance).ToList();
    var lowest = window.OrderBy(g => g.Launch).ThenBy(g => g.Spin).First();
    var highest = window.OrderByDescending(g => g.Launch).ThenByDescending(g => g.Spin).First();
    var optimum = Shot(best.Launch, best.Spin);
    var lower = Shot(lowest.Launch, lowest.Spin);
    var upper = Shot(highest.Launch, highest.Spin);
    var measured = Shot(Number(input, "LaunchAngle"), Number(input, "SpinRate"));
    var measuredCarry = Number(input, "Carry") > 0 ? Number(input, "Carry") : measured.Carry;
    var measuredHeight = Number(input, "MaxHeight") > 0 ? Number(input, "MaxHeight") : measured.Height;

    // Spin loft follows spin per ball speed; the launch angle is taken as 0.85 of dynamic loft.
    double SpinLoft(double spin) => spin / (5.3 * ballSpeed);
    double AttackAngle(double launch, double spin) => launch / 0.85 - SpinLoft(spin);
    var launchData = new Dictionary<string, object> {
      { "BallSpeed", ballSpeed }, { "BallSpeedLower", ballSpeed }, { "BallSpeedUpper", ballSpeed },
      { "LaunchAngle", best.Launch }, { "LaunchAngleLower", lowest.Launch }, { "LaunchAngleUpper", highest.Launch },
      { "SpinRate", best.Spin }, { "SpinRateLower", lowest.Spin }, { "SpinRateUpper", highest.Spin },
      { "SpinLoft", SpinLoft(best.Spin) }, { "SpinLoftLower", SpinLoft(lowest.Spin) }, { "SpinLoftUpper", SpinLoft(highest.Spin) },
      { "AttackAngle", AttackAngle(best.Launch, best.Spin) }, { "AttackAngleLower", AttackAngle(lowest.Launch, lowest.Spin) }, { "AttackAngleUpper", AttackAngle(highest.Launch, highest.Spin) }
    };
    var landingData = new Dictionary<string, object> {
      { "Carry", optimum.Carry }, { "CarryLower", lower.Carry }, { "CarryUpper", upper.Carry },
      { "Total", optimum.Total }, { "TotalLower", lower.Total }, { "TotalUpper", upper.Total },
      { "Height", optimum.Height }, { "HeightLower", lower.Height }, { "HeightUpper", upper.Height }
    };
    return New(new Dictionary<string, object> {
      { "OptimizationLevel", 100 * Distance(measured) / best.Distance },
      { "OptimizationLevelLimit1", 100 * Distance(lower) / best.Distance },
      { "OptimizationLevelLimit2", 100 * Distance(upper) / best.Distance },
      { "DistanceLevel", 100 * measuredCarry / optimum.Carry },
      { "DistanceLevelLimit1", 100 * lower.Carry / optimum.Carry },
      { "DistanceLevelLimit2", 100 * upper.Carry / optimum.Carry },
      { "HeightLevel", 100 * measuredHeight / optimum.Height },
      { "HeightLevelLimit1", 100 * lower.Height / optimum.Height },
      { "HeightLevelLimit2", 100 * upper.Height / optimum.Height },
      { "LaunchData", New(launchData) },
      { "LandingData", New(landingData) },
      { "Trajectory", New(new List<object> { Positions(optimum.Flight), Positions(optimum.Roll) }) },
      { "TrajectoryLower", Positions(lower.Flight) },
      { "TrajectoryUpper", Positions(upper.Flight) }
    });
  }
}

}
