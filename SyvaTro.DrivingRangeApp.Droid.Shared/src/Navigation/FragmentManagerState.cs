/*
 * Names six fragment lifecycle callbacks that a fragment manager can report as states.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Navigation
{
 public enum FragmentManagerState
 {
  OnFragmentAttached,
  OnFragmentResumed,
  OnFragmentViewCreated,
  OnFragmentStarted,
  OnFragmentCreated,
  OnFragmentActivityCreated
 }
}
