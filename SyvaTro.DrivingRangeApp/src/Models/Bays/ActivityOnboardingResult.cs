/*
 * Outcome of activity onboarding as a single boolean.
 */
namespace SyvaTro.DrivingRangeApp.Models.Bays;

public class ActivityOnboardingResult
{
    public bool Result { get; set; }
}
