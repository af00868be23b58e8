/*
 * Shot shapes CurveLeft, Straight and CurveRight, numbered 0 to 2.
 */
namespace SyvaTro.SharedCalculator.Golf.Tracy {

public enum ShotShape {
  CurveLeft,
  Straight,
  CurveRight
}

}
