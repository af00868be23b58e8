/*
 * Four penalty outcomes numbered 0 to 3; there is no WallHit member here.
 */
namespace SyvaTro.SharedCalculator.Football {

public enum PenaltyResult {
  Goal,
  Saved,
  Out,
  Grounded
}

}
