/*
 * Hang-time tags Low, Mid and High, sent to native code as 0, 1 and 2.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {

public enum HangTimeTag {
  Low,
  Mid,
  High
}

}
