/*
 * Wraps a ProStroke together with its site measurement and an optional pro-ball measurement, and
 * works out the first, carry and total ball positions for each when the object is built. The first
 * constructor takes separate site and pro measurements plus a club. The second uses one pro
 * measurement for both roles. Both constructors give the wrapper a new Guid Id and then call
 * EvaluateBallPositions, so the positions are set only in the constructor.
 */
using System;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
	public class ProStrokeWrapper : StrokeWrapper
	{
		public StrokeTag[]? Tags { get; set; }

		public ProStrokeWrapper(
			bool useNormalisedData,
			BaseMeasurement? measurement,
			ProMeasurement? proBallMeasurement,
			ProStroke stroke,
			Club? club)
			: base(useNormalisedData, measurement, proBallMeasurement)
		{
			Club = club;
			SiteMeasurement = measurement;
			// A null stroke throws ArgumentException here, whose message is the parameter name,
			// before any positions are evaluated.
			Stroke = stroke ?? throw new ArgumentException(nameof(stroke));
			Id = Guid.NewGuid();
			EvaluateBallPositions(measurement, proBallMeasurement);
		}

		public ProStrokeWrapper(
			bool useNormalisedData,
			ProMeasurement? proBallMeasurement,
			ProStroke stroke)
			: base(useNormalisedData, proBallMeasurement, proBallMeasurement)
		{
			SiteMeasurement = proBallMeasurement;
			Stroke = stroke ?? throw new ArgumentException(nameof(stroke));
			Id = Guid.NewGuid();
			// The same measurement is passed twice. The site positions come from the base Evaluate
			// and the pro positions from EvaluateNormalised, both over the same data.
			EvaluateBallPositions(proBallMeasurement, proBallMeasurement);
		}

		private void EvaluateBallPositions(BaseMeasurement? measurement, ProMeasurement? proBallMeasurement)
		{
			SiteFirstBallPosition = Evaluate(measurement, true, false);
			SiteCarryBallPosition = Evaluate(measurement, true);
			SiteTotalBallPosition = Evaluate(measurement, false);

			// Without a pro measurement the ProBall positions are left unassigned, but
			// CalculateMaximumPosition still runs.
			if (proBallMeasurement != null)
			{
				ProBallFirstBallPosition = EvaluateNormalised(proBallMeasurement, true, false);
				ProBallCarryBallPosition = EvaluateNormalised(proBallMeasurement, true);
				ProBallTotalBallPosition = EvaluateNormalised(proBallMeasurement, false);
			}

			CalculateMaximumPosition();
		}

		/// <summary>
		/// BallPositions is read as a sequence of intervals of points: carry takes the first
		/// interval and total the last, then useEndTimeInterval takes that interval's last point,
		/// else its first. With intervals [[a,b],[c,d]], carry gives b, first-ball gives a and
		/// total gives d. A null or empty sequence yields null.
		/// </summary>
		private Vector3? EvaluateNormalised(ProMeasurement measurement, bool useCarry, bool useEndTimeInterval = true)
		{
			var ballPositions = measurement.BallPositions;
			if (ballPositions is null)
				return null;

			if (!ballPositions.Any())
				return null;

			var interval = useCarry ? ballPositions.First() : ballPositions.Last();
			var ballPosition = useEndTimeInterval ? interval.Last() : interval.First();

			// Each coordinate is cast to float because Vector3 stores floats.
			var x = (float)ballPosition.Position.X;
			var y = (float)ballPosition.Position.Y;
			var z = (float)ballPosition.Position.Z;

			return new Vector3(x, y, z);
		}
	}
}
