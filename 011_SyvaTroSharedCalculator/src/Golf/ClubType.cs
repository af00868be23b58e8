namespace SyvaTro.SharedCalculator.Golf {

/// <summary>
/// The member order sets the integer values, so adding a club anywhere but the end would renumber
/// the others.
/// </summary>
public enum ClubType {
  Iron1,
  Iron2,
  Iron3,
  Iron4,
  Iron5,
  Iron6,
  Iron7,
  Iron8,
  Iron9,
  Driver,
  Wood2,
  Wood3,
  Wood4,
  Wood5,
  Wood6,
  Wood7,
  Wood8,
  Wood9,
  PitchingWedge,
  SandWedge,
  LobWedge,
  Wedge50,
  Wedge52,
  Wedge54,
  Wedge56,
  Wedge58,
  Wedge60,
  Hybrid1,
  Hybrid2,
  Hybrid3,
  Hybrid4,
  Hybrid5,
  Hybrid6,
  Hybrid7,
  Hybrid8,
  Hybrid9
}

}
