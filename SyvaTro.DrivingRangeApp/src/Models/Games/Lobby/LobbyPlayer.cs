/*
 * Bindable lobby entry for one player. It copies id, name and color from a GamePlayer and routes
 * its commands to the owning GamesPlayerTabViewModel. Deleting, renaming on loss of focus and
 * choosing a color each run a parent command, so the parent must not be null.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Models.Games.Lobby
{
    public class LobbyPlayer : MvxNotifyPropertyChanged
    {
        private readonly GamesPlayerTabViewModel _parent;

        private string _playerId;
        private string _name;
        private Color _color;
        private bool _showDeleteState;
        private bool _hasAcceptedInvitation;

        public bool CanSelectColor { get; set; } = true;

        public LobbyPlayer(GamePlayer player, GamesPlayerTabViewModel parent, bool canSelectColor, bool deletable = true)
        {
            // The values are assigned through the notifying setters, so Name is upper-cased from
            // the start; player.Name must not be null.
            PlayerId = player.PlayerId;
            Name = player.Name;
            Color = player.Color;
            _parent = parent;
            CanSelectColor = canSelectColor;
            Deleteable = deletable;

            DeletePlayerCommand = new MvxCommand(DeletePlayer);
            SelectColorCommand = new MvxCommand(OnSelectColorCommand);
            FocusChangedCommand = new MvxCommand<bool>(OnFocusChanged);
        }

        public bool Deleteable { get; set; }
        public bool ShowDeleteGesture { get; set; }
        public bool HasShownDeleteGesture { get; set; }
        
        public string PlayerId
        {
            get => _playerId;
            set => SetProperty(ref _playerId, value);
        }

        public string Name
        {
            get => _name;
            // The name is stored upper-cased with the current culture, and null throws. Comparison
            // happens after upper-casing, so setting "abc" while "ABC" is held raises nothing.
            set => SetProperty(ref _name, value.ToUpper());
        }

        public Color Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        public bool DeleteStateActive
        {
            get => _showDeleteState;
            set => SetProperty(ref _showDeleteState, value);
        }

        public bool HasAcceptedInvitation
        {
            get => _hasAcceptedInvitation;
            set => SetProperty(ref _hasAcceptedInvitation, value);
        }

        private void DeletePlayer()
        {
            // A non-deletable player ignores the command; otherwise the parent removes the player
            // by PlayerId.
            if (Deleteable)
                _parent.DeletePlayer.Execute(PlayerId);
        }

        public IMvxCommand DeletePlayerCommand { get; private set; }
        public IMvxCommand SelectColorCommand { get; private set; }
        public IMvxCommand FocusChangedCommand { get; private set; }

        private void OnFocusChanged(bool hasFocus)
        {
            // Only losing focus triggers the update, so the parent receives the already
            // upper-cased name after editing ends.
            if (!hasFocus)
                _parent.UpdatePlayerName.Execute(this);
        }

        private void OnSelectColorCommand()
        {
            if (_parent.ShowColorSelectionMenuCommand.CanExecute(null))
            {
                // This is set before Execute so the parent's color menu knows which player it is
                // editing; when CanExecute is false, nothing changes.
                _parent.UpdatingPlayer = this;
                _parent.ShowColorSelectionMenuCommand.Execute(null);
            }
        }
    }
}
