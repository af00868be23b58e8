/*
 * Five free-kick outcomes, numbered 0 for Goal through 4 for Grounded.
 */
namespace SyvaTro.SharedCalculator.Football {

public enum FreeKickResult {
  Goal,
  Saved,
  WallHit,
  Out,
  Grounded
}

}
