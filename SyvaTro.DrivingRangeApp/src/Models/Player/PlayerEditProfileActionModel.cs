namespace SyvaTro.DrivingRangeApp.Models.Player;

using MvvmCross.Commands;
using MvvmCross.ViewModels;

/// <summary>
/// Base action model.
/// </summary>
public class PlayerEditProfileBaseActionModel : MvxNotifyPropertyChanged, IPlayerEditProfileActionModel
{
    /// <summary>
    /// Both fields go through SetProperty, so bindings are notified when the text or the command is
    /// replaced after construction.
    /// </summary>
    private string _text;
    private IMvxAsyncCommand _actionCommand;

    /// <summary>
    /// Action text.
    /// </summary>
    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    /// <summary>
    /// The <see cref="MvxAsyncCommand"/> to be executed when the action triggered.
    /// </summary>
    public IMvxAsyncCommand ActionCommand
    {
        // This may be null until it is assigned. A view binding to it has no command until then.
        get => _actionCommand;
        set => SetProperty(ref _actionCommand, value);
    }
}

/// <summary>
/// View model class for PlayerEditProfileActionView.
/// </summary>
public class PlayerEditProfileActionModel
{
    /// <summary>
    /// Action model with list.
    /// </summary>
    public class ListViewModel : PlayerEditProfileBaseActionModel
    {
    }

    /// <summary>
    /// Action model with button.
    /// </summary>
    public class ButtonViewModel : PlayerEditProfileBaseActionModel
    {
    }

    /// <summary>
    /// Action model with label.
    /// </summary>
    public class LabelViewModel : PlayerEditProfileBaseActionModel
    {
    }
}
