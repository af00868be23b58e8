/*
 * Six log levels numbered 0 to 5, from Trace up to Fatal.
 */
namespace SyvaTro.SharedCalculator {

public enum LogLevel {
  Trace,
  Debug,
  Info,
  Warn,
  Error,
  Fatal
}

}
