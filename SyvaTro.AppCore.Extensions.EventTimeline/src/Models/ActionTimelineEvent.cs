using System;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Models
{
	/// <summary>
	/// Should be used to track events that happen once (like show a popup with a timed animation or do some calculation).
	/// An way to describe them could be; "An Action, was started at 18:03:12.6944".
	/// </summary>
	public abstract class ActionTimelineEvent : BaseTimelineEvent
	{
		/// <summary>
		/// Creates a new instance of <see cref="ActionTimelineEvent"/>
		/// </summary>
		public ActionTimelineEvent(){}

		/// <summary>
		/// Creates a new instance of <see cref="ActionTimelineEvent"/>
		/// </summary>
		/// <param name="estimatedDuration">The duration of the action (use this if you don't know the end time)</param>
		public ActionTimelineEvent(TimeSpan estimatedDuration)
		{
			// EndTime stays unset here, and the lane derives it from StartTime plus this value
			// when the event is added.
			EstimatedDuration = estimatedDuration;
		}

		/// <summary>
		/// Creates a new instance of <see cref="ActionTimelineEvent"/>
		/// </summary>
		/// <param name="startTime">The start time of the event</param>
		/// <param name="estimatedDuration">The duration of the action (use this if you don't know the end time)</param>
		public ActionTimelineEvent(DateTime startTime, TimeSpan estimatedDuration) : this(estimatedDuration)
		{
			// Setting both times here means AddEventAfter would reject this event, because its
			// StartTime is already set.
			StartTime = startTime;
			// Example: a start of 10:00:00 with a 2 s duration gives an end of 10:00:02, which is
			// a change above the precision, so EndTimeUpdated fires.
			EndTime = startTime + estimatedDuration;
		}

		/// <summary>
		/// Called whenever the event is updated.
		/// <para>
		/// If your <see cref="ActionTimelineEvent"/> has a fixed duration you don't need this, but if you don't know how long the 
		/// action takes to complete, you'll need this to check if the action is still running (e.g. waiting for the server to return a result).
		/// </para>
		/// </summary>
		public override bool Updated(DateTime now)
		{
			// Returning false means the lane never raises EventUpdated for this event and never
			// refreshes its ElapsedTime.
			return false;
		}
	}
}
