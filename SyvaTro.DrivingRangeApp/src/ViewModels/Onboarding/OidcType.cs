namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    /// <summary>
    /// Which browser login the login screen runs, and where it goes on success.
    /// </summary>
    public enum OidcType
    {
        SignIn,
        Register,
        /// <summary>
        /// The profile tab's register button; the same flow as Register.
        /// </summary>
        SignUp = Register,
        OnboardingLogin,
        OnboardingRegister
    }
}
