/*
 * Six field-goal outcomes, numbered 0 for Good through 5 for WideRight.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {

public enum FieldGoalOutputResult {
  Good,
  HitPost,
  PostDetectorFailed,
  Short,
  WideLeft,
  WideRight
}

}
