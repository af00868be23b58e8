/*
 * Immutable wrapper that accepts a pin only after trimming it and checking that it parses as an
 * int and is exactly six characters long.
 */
namespace SyvaTro.DrivingRangeApp.Models.Pin;

using System;

/// <summary>
/// Pin Model
/// </summary>
public struct PinModel
{
    private const int PinLength = 6;

    /// <summary>
    /// Initialize PinModel
    /// </summary>
    /// <param name="pinCode">Pin code</param>
    public PinModel(string pinCode)
    {
        if (string.IsNullOrEmpty(pinCode))
        {
            throw new ArgumentNullException(nameof(pinCode));
        }

        var pin = pinCode.Trim();

        // Parsing runs before the length check, so " 123456 " trims and passes, while a
        // whitespace-only input trims to empty and fails here with the numeric message.
        if (!int.TryParse(pin, out _))
        {
            throw new ArgumentOutOfRangeException(nameof(pinCode), "Pin code can only be numeric");
        }

        if (pin.Length != PinLength)
        {
            throw new ArgumentOutOfRangeException(nameof(pinCode), $"Pin code should be {PinLength} long");
        }

        this.PinCode = pin;
    }

    /// <summary>
    /// Pin code
    /// </summary>
    public string PinCode { get; }
}
