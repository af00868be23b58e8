/*
 * Five surface kinds numbered 0 to 4, with Fairway first and Flat last.
 */
namespace SyvaTro.SharedCalculator.Golf {

public enum SurfaceType {
  Fairway,
  Rough,
  Green,
  Bunker,
  Flat
}

}
