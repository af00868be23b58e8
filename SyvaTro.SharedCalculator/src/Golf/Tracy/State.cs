/*
 * Three processing states numbered 0 to 2, from STATE_MORE_DATA to STATE_OUTPUT_READY.
 */
namespace SyvaTro.SharedCalculator.Golf.Tracy {

public enum State {
  STATE_MORE_DATA,
  STATE_READY_TO_PROCESS,
  STATE_OUTPUT_READY
}

}
