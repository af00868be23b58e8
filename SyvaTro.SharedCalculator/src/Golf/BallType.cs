/*
 * Thirteen ball kinds numbered 0 to 12 in declaration order, with Premium first.
 */
namespace SyvaTro.SharedCalculator.Golf {

public enum BallType {
  Premium,
  PremiumHard,
  PremiumSoft,
  LimitedDistanceHard,
  LimitedDistanceSoft,
  Floater,
  Hard,
  Medium,
  Soft,
  Tennis,
  HammerMen,
  ShotPutMen,
  TMB30
}

}
