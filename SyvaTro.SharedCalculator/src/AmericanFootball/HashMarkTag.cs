/*
 * Hash-mark tags Left, Center and Right, sent to native code as 0, 1 and 2.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {

public enum HashMarkTag {
  Left,
  Center,
  Right
}

}
