/*
 * Three field kinds: NFL is 0, College is 1 and HighSchool is 2.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {

public enum FieldType {
  NFL,
  College,
  HighSchool
}

}
