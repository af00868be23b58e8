// Part of the RangeServer stand-in (see Program.cs): turns a simulate_shot request into measurement
// values with a plain ballistic formula (backspin lowers the effective gravity, a fixed factor stands
// in for drag, roll shrinks with spin), computed from what was posted, never canned.
using System;
using System.Linq;
using System.Text.Json.Nodes;

public static class Shot
{
    private const double Gravity = 9.81;
    private const double DragFactor = 0.8;

    /// <summary>
    /// Range balls leave the club about five percent slower than the premium ball the normalized
    /// ("pro ball") numbers stand for.
    /// </summary>
    private const double PremiumBallSpeedGain = 1.05;

    public record Launch(double BallSpeed, double LaunchAngle, double LaunchDirection, double SpinRate, double SpinAxis);

    /// <summary>
    /// Where a flight starts on the site (the bay's site location) and the bearing of the bay's
    /// line from the site's X axis toward Z, in radians.
    /// </summary>
    public record Place(double X, double Y, double Z, double Heading);

    /// <summary>
    /// The posted ball launch as given, else a 12 degree launch that carries the asked carry: a
    /// carry range, a carry with a spread in percent, or the target's distance when nothing is asked.
    /// Null when there is nothing to go on.
    /// </summary>
    public static Launch FromRequest(JsonObject request, double? targetDistance, Random random)
    {
        if (request["simulateBallLaunch"] is JsonObject given)
        {
            double Value(string name) => (double?)given[name] ?? 0;
            return new Launch(Value("ballSpeed"), Value("launchAngle"), Value("launchDirection"), Value("spinRate"), Value("spinAxis"));
        }

        var notRandom = (bool?)request["notRandom"] == true;
        var carry = (double?)request["carry"];
        if (request["carryFrom"] != null && request["carryTo"] != null)
        {
            var from = (double)request["carryFrom"];
            var to = (double)request["carryTo"];
            carry = notRandom ? (from + to) / 2 : from + random.NextDouble() * (to - from);
        }
        else if (carry != null && request["rangeAroundCarryInPct"] != null && !notRandom)
        {
            carry *= 1 + (random.NextDouble() * 2 - 1) * (double)request["rangeAroundCarryInPct"] / 100;
        }

        carry ??= targetDistance;
        if (carry is not > 0)
        {
            return null;
        }

        const double angle = 12, spin = 4000;
        var gravity = Gravity / (1 + spin / 6000);
        var radians = angle * Math.PI / 180;
        return new Launch(Math.Sqrt(carry.Value * gravity / (2 * DragFactor * Math.Sin(radians) * Math.Cos(radians))), angle, 0, spin, 0);
    }

    public static Launch PremiumBall(Launch launch) => launch with { BallSpeed = launch.BallSpeed * PremiumBallSpeedGain };

    public static JsonObject LaunchData(Launch launch, Guid id, DateTimeOffset time)
    {
        var f = new Flight(launch);
        return new JsonObject
        {
            ["id"] = id.ToString(),
            ["messageId"] = Guid.NewGuid().ToString(),
            ["kind"] = "LaunchData",
            ["time"] = time,
            ["ballSpeed"] = launch.BallSpeed,
            ["launchAngle"] = launch.LaunchAngle,
            ["launchDirection"] = launch.LaunchDirection,
            ["spinRate"] = launch.SpinRate,
            ["spinAxis"] = launch.SpinAxis,
            ["ballVelocity"] = new JsonArray(f.Vx, f.Vy, f.Vz)
        };
    }

    public static JsonObject Measurement(Launch launch, Guid id, DateTimeOffset time, double? targetDistance)
    {
        var f = new Flight(launch);
        var measurement = LaunchData(launch, id, time);
        measurement["kind"] = "Measurement";
        measurement["ballSpin"] = launch.SpinRate;
        measurement["carry"] = f.Carry;
        measurement["carryActual"] = f.Carry;
        measurement["carrySide"] = f.CarrySide;
        measurement["carrySideActual"] = f.CarrySide;
        measurement["total"] = f.Total;
        measurement["totalSide"] = f.TotalSide;
        measurement["side"] = f.TotalSide;
        measurement["curve"] = f.Curve;
        measurement["maxHeight"] = f.MaxHeight;
        measurement["hangTime"] = f.HangTime;
        measurement["landingAngle"] = f.LandingAngle;
        measurement["lastData"] = f.Total;
        if (targetDistance != null)
        {
            measurement["targetDistance"] = targetDistance;
        }

        var end = f.HangTime + f.RollTime;
        var rollX = (f.TotalX - f.CarryX) / f.RollTime;
        var rollZ = (f.TotalSide - f.CarrySide) / f.RollTime;
        measurement["ballTrajectory"] = new JsonArray(
            Trajectory("Flight", new[] { 0, f.Vx }, new[] { 0, f.Vy, -f.Gravity / 2 }, new[] { 0, f.Vz, f.CurveAcceleration / 2 }, 0, f.HangTime),
            Trajectory("Roll", new[] { f.CarryX - rollX * f.HangTime, rollX }, new[] { 0.0 }, new[] { f.CarrySide - rollZ * f.HangTime, rollZ }, f.HangTime, end));
        return measurement;
    }

    /// <summary>
    /// The measurement as the site sees it: its trajectory fits turned onto the bay's line and
    /// started at the bay.
    /// </summary>
    public static JsonObject OnSite(JsonObject measurement, Place at)
    {
        var site = measurement.DeepClone().AsObject();
        foreach (var trajectory in site["ballTrajectory"]?.AsArray() ?? new JsonArray())
        {
            var x = trajectory["xFit"].AsArray().Select(c => (double)c).ToArray();
            var z = trajectory["zFit"].AsArray().Select(c => (double)c).ToArray();
            trajectory["xFit"] = Fit(at.X, x, Math.Cos(at.Heading), z, -Math.Sin(at.Heading));
            trajectory["yFit"] = Fit(at.Y, trajectory["yFit"].AsArray().Select(c => (double)c).ToArray(), 1, Array.Empty<double>(), 0);
            trajectory["zFit"] = Fit(at.Z, x, Math.Sin(at.Heading), z, Math.Cos(at.Heading));
        }

        return site;
    }

    /// <summary>
    /// LiveTrajectory positions as the site sees them: turned onto the bay's line and started at
    /// the bay.
    /// </summary>
    public static JsonArray OnSite(JsonArray positions, Place at)
    {
        foreach (var position in positions)
        {
            position["position"] = Turn(position["position"], at, true);
            position["velocity"] = Turn(position["velocity"], at, false);
        }

        return positions;
    }

    /// <summary>
    /// The flight sampled every tenth of a second, as LiveTrajectory positions.
    /// </summary>
    public static JsonArray Positions(Launch launch)
    {
        var f = new Flight(launch);
        var steps = (int)(f.HangTime / 0.1);
        return new JsonArray(Enumerable.Range(0, steps + 1).Select(i => Math.Min(i * 0.1, f.HangTime)).Select(t => (JsonNode)new JsonObject
        {
            ["time"] = t,
            ["position"] = new JsonArray(f.Vx * t, f.Vy * t - f.Gravity / 2 * t * t, f.Vz * t + f.CurveAcceleration / 2 * t * t),
            ["velocity"] = new JsonArray(f.Vx, f.Vy - f.Gravity * t, f.Vz + f.CurveAcceleration * t),
            ["spinRate"] = launch.SpinRate,
            ["spinAxis"] = launch.SpinAxis
        }).ToArray());
    }

    public static double HangTime(Launch launch) => new Flight(launch).HangTime;

    /// <summary>
    /// The polynomial start + a x(t) + b z(t), by its coefficients.
    /// </summary>
    private static JsonArray Fit(double start, double[] x, double a, double[] z, double b) =>
        new(Enumerable.Range(0, Math.Max(x.Length, z.Length))
            .Select(i => (JsonNode)((i == 0 ? start : 0) + a * x.ElementAtOrDefault(i) + b * z.ElementAtOrDefault(i))).ToArray());

    private static JsonArray Turn(JsonNode vector, Place at, bool move)
    {
        var (x, y, z) = ((double)vector[0], (double)vector[1], (double)vector[2]);
        var (cos, sin) = (Math.Cos(at.Heading), Math.Sin(at.Heading));
        return new JsonArray((move ? at.X : 0) + cos * x - sin * z, (move ? at.Y : 0) + y, (move ? at.Z : 0) + sin * x + cos * z);
    }

    private static JsonObject Trajectory(string kind, double[] x, double[] y, double[] z, double start, double end) => new()
    {
        ["kind"] = kind,
        ["xFit"] = new JsonArray(x.Select(c => (JsonNode)c).ToArray()),
        ["yFit"] = new JsonArray(y.Select(c => (JsonNode)c).ToArray()),
        ["zFit"] = new JsonArray(z.Select(c => (JsonNode)c).ToArray()),
        ["timeInterval"] = new JsonArray(start, end),
        ["timeIntervalActual"] = new JsonArray(start, end)
    };

    /// <summary>
    /// x along the launch line, y up, z to the side, in metres and seconds from impact.
    /// </summary>
    private class Flight
    {
        public Flight(Launch launch)
        {
            var angle = launch.LaunchAngle * Math.PI / 180;
            var direction = launch.LaunchDirection * Math.PI / 180;
            var speed = Math.Max(launch.BallSpeed, 0.1);
            var spin = Math.Max(launch.SpinRate, 0);
            Gravity = Shot.Gravity / (1 + spin / 6000);
            Vy = speed * Math.Sin(Math.Max(angle, 0.01));
            var horizontal = speed * Math.Cos(angle) * DragFactor;
            HangTime = 2 * Vy / Gravity;
            Carry = horizontal * HangTime;
            Curve = Carry * Math.Sin(launch.SpinAxis * Math.PI / 180) * 0.3;
            Vx = horizontal * Math.Cos(direction);
            Vz = horizontal * Math.Sin(direction);
            CurveAcceleration = 2 * Curve / (HangTime * HangTime);
            CarryX = Vx * HangTime;
            CarrySide = Vz * HangTime + Curve;
            MaxHeight = Vy * Vy / (2 * Gravity);
            LandingAngle = Math.Atan(4 * MaxHeight / Carry) * 180 / Math.PI;
            var roll = Carry * 0.12 * Math.Max(0, 1 - spin / 7000);
            RollTime = 1 + roll / 10;
            Total = Carry + roll;
            TotalX = CarryX * Total / Carry;
            TotalSide = CarrySide * Total / Carry;
        }

        public double Gravity { get; }
        public double Vx { get; }
        public double Vy { get; }
        public double Vz { get; }
        public double HangTime { get; }
        public double Carry { get; }
        public double Curve { get; }
        public double CurveAcceleration { get; }
        public double CarryX { get; }
        public double CarrySide { get; }
        public double MaxHeight { get; }
        public double LandingAngle { get; }
        public double RollTime { get; }
        public double Total { get; }
        public double TotalX { get; }
        public double TotalSide { get; }
    }
}
