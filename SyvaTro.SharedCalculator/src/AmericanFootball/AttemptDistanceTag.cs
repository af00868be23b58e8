/*
 * Four attempt-distance tags, numbered 0 to 3 in declaration order.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {

public enum AttemptDistanceTag {
  AD20,
  AD30,
  AD40,
  AD50
}

}
