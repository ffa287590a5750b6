/*
 * Drives the preview of an audio attachment. A single toggle command picks pause or play from
 * IsPlaying. Play resolves a local file for Agreement.Path through the media manager and passes it
 * to the player service, while pause stops the player. IsPlaying is the shared state: it is
 * cleared when the player reports it has finished, and set again when the media manager reports a
 * completed status, which starts playback. Destroy detaches the media status handler.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Managers;
using JalreVo.Services;
using Xamarin.Forms;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel.AddOnAttachmentPreviewPagesViewModels
{
    public class AudioPreviewPageViewModel : AttachmentPreviewPageViewModel, IDestructible
    {
        IAudioPlayerService _playerService;
        IMediaManager _mediaManager;

        bool _isPlaying;
        public bool IsPlaying
        {
            get => _isPlaying;
            set
            {
                // An equal value returns early so that PropertyChanged fires only on a real
                // change.
                if (_isPlaying == value)
                    return;

                _isPlaying = value;
                RaisePropertyChanged(nameof(IsPlaying));
            }
        }

        DelegateCommand _playAudioCommand;
        public DelegateCommand PlayAudioCommand
        {
            get => _playAudioCommand;
            set
            {
                // Replacing a command with the same instance raises no notification, so bindings
                // are not rebound needlessly.
                if (Equals(_playAudioCommand, value))
                    return;

                _playAudioCommand = value;
                RaisePropertyChanged(nameof(PlayAudioCommand));
            }
        }

        DelegateCommand _pauseAudioCommand;
        public DelegateCommand PauseAudioCommand
        {
            get => _pauseAudioCommand;
            set
            {
                if (Equals(_pauseAudioCommand, value))
                    return;

                _pauseAudioCommand = value;
                RaisePropertyChanged(nameof(PauseAudioCommand));
            }
        }

        DelegateCommand _handleAudioCommand;
        public DelegateCommand HandleAudioCommand
        {
            get => _handleAudioCommand;
            set
            {
                if (Equals(_handleAudioCommand, value))
                    return;

                _handleAudioCommand = value;
                RaisePropertyChanged(nameof(HandleAudioCommand));
            }
        }
        public AudioPreviewPageViewModel(INavigationService navigationService,
                                         IApiManager apiManager,
                                         IUserDialogs userDialogs,
                                         IPageDialogService pageDialogService,
                                         IAudioPlayerService playerService,
                                         IMediaManager mediaManager) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            _playerService = playerService;
            _mediaManager = mediaManager;

            // When playback ends this clears IsPlaying, so the toggle's next press plays instead
            // of pausing.
            _playerService.OnFinishedPlaying += () =>
            {
                IsPlaying = false;
            };

            // The toggle calls the pause and play commands, which are assigned just below. They
            // are in place before it can run, because it can only run after the constructor
            // returns.
            HandleAudioCommand = new DelegateCommand(() =>
            {
                if (IsPlaying)
                    PauseAudioCommand.Execute();
                else
                    PlayAudioCommand.Execute();
            });

            PauseAudioCommand = new DelegateCommand(PauseAudio);

            PlayAudioCommand = new DelegateCommand(() =>
            {
                // Cleared first so that, if no file path comes back, the view shows nothing
                // playing and no playback starts.
                IsPlaying = false;

                // An empty or null result means no local file is available, and the block below is
                // skipped.
                string filePath = _mediaManager.DownloadIfNeeded(Agreement.Path);

                if (!string.IsNullOrEmpty(filePath))
                {
                    IsPlaying = true;
                    PlayAudio(filePath);
                }
            });

            // This subscription is removed in Destroy; until then the media manager holds a
            // reference to this view model and keeps calling it.
            _mediaManager.MediaStatusChanged += MediaStatusChanged;
        }

        /// <summary>
        /// Runs on any completed media status; it resolves the path again, sets IsPlaying and
        /// plays it.
        /// </summary>
        void MediaStatusChanged(object sender, MediaStatusEventArgs e)
        {
            // Every status other than Completed is ignored.
            if (e.Status == MediaStatus.Completed)
            {
                var filePath = _mediaManager.DownloadIfNeeded(Agreement.Path);
                IsPlaying = true;
                PlayAudio(filePath);
            }
        }

        void PlayAudio(string filePath)
        {
            _playerService.Play(filePath);
        }

        void PauseAudio()
        {
            _playerService.Pause();
            // Cleared after pausing, so the toggle's next press goes through the play command.
            IsPlaying = false;
        }

        /// <summary>
        /// Prism calls this through IDestructible when the page is torn down.
        /// </summary>
        public void Destroy()
        {
            _mediaManager.MediaStatusChanged -= MediaStatusChanged;
        }
    }
}
