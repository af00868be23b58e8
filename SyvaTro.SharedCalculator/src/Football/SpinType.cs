/*
 * Spin kinds numbered 1 to 7, so the default value 0 is no named member.
 */
namespace SyvaTro.SharedCalculator.Football {

public enum SpinType {
  Knuckleball = 1,
  Invalid = 2,
  TopSpin = 3,
  TopSideSpin = 4,
  SideSpin = 5,
  BackSideSpin = 6,
  BackSpin = 7
}

}
