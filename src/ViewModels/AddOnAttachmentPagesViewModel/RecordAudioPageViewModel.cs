/*
 * Records an audio clip for an agreement, lets the user play it back, then names and uploads it. A
 * single record command drives the AudioStatus state: None → Recording on the first press,
 * Recording → WaitingToSend on the second (stops and keeps the file), and WaitingToSend → name
 * prompt and upload on the third. A one-second timer updates the elapsed-time text while
 * recording, and the player service plus the media manager's status event handle playback of the
 * recorded file. Destroy detaches the media event and stops a recording that is still running,
 * discarding it.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.AudioRecorder;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalreVo.Helpers;
using JalreVo.Managers;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel
{
    public class RecordAudioPageViewModel : BaseViewModel, INavigatedAware, IDestructible
    {
        private DelegateCommand _recordAudioCommand;
        private DelegateCommand _onCancelRecordCommand;
        private DelegateCommand _onUploadFileCommand;
        private AgreementGetResponse _agreement;
        /// <summary>
        /// Plays and pauses the recorded file; its OnFinishedPlaying event resets IsPlaying.
        /// </summary>
        private IAudioPlayerService _playerService;
        /// <summary>
        /// Raises MediaStatusChanged; on Completed the recorded file is resolved through
        /// DownloadIfNeeded and played.
        /// </summary>
        private IMediaManager _mediaManager;
        private TimeSpan _audioDuration;
        /// <summary>
        /// Recording-flow state read by RecordAudio to decide whether a press starts, stops, or
        /// uploads.
        /// </summary>
        private AudioStatus _audioStatus = AudioStatus.None;
        /// <summary>
        /// Elapsed recording time shown as "mm:ss", reset to "00:00" at each new recording.
        /// </summary>
        private string _timeRecording = "00:00";
        /// <summary>
        /// Created here rather than injected; its FilePath is the file that is played back and
        /// uploaded.
        /// </summary>
        private AudioRecorderService _recorderService;
        private string _text;
        private bool _showPlayAudio;
        private bool _isPlaying;
        private DelegateCommand _pauseAudioCommand;
        private DelegateCommand _handleAudioCommand;
        private DelegateCommand _playAudioCommand;
        public DelegateCommand RecordAudioCommand
        {
            get => _recordAudioCommand;
            set
            {
                if (Equals(_recordAudioCommand, value)) return;
                _recordAudioCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnCancelRecordCommand
        {
            get => _onCancelRecordCommand;
            set
            {
                if (Equals(_onCancelRecordCommand, value)) return;
                _onCancelRecordCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnUploadFileCommand
        {
            get => _onUploadFileCommand;
            set
            {
                if (Equals(_onUploadFileCommand, value)) return;
                _onUploadFileCommand = value;
                RaisePropertyChanged();
            }
        }

        public AgreementGetResponse Agreement
        {
            get => _agreement;
            set
            {
                if (Equals(_agreement, value)) return;
                _agreement = value;
                RaisePropertyChanged();
            }
        }

        public AudioStatus AudioStatus
        {
            get => _audioStatus;
            set
            {
                if (_audioStatus == value)
                    return;

                _audioStatus = value;
                RaisePropertyChanged();
            }
        }

        public string TimeRecording
        {
            get => _timeRecording;
            set
            {
                if (string.Equals(_timeRecording, value, StringComparison.Ordinal)) return;
                _timeRecording = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Elapsed time as a TimeSpan, updated each timer tick alongside TimeRecording.
        /// </summary>
        public TimeSpan AudioDuration
        {
            get => _audioDuration;
            set
            {
                if (TimeSpan.Equals(_audioDuration, value)) return;
                _audioDuration = value;
                RaisePropertyChanged();
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal)) return;
                _text = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Turned on when a recording stops and off by the cancel command.
        /// </summary>
        public bool ShowPlayAudio
        {
            get => _showPlayAudio;
            set
            {
                if (_showPlayAudio == value)
                    return;

                _showPlayAudio = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Tracks whether playback is running, so HandleAudioCommand can toggle between play and
        /// pause.
        /// </summary>
        public bool IsPlaying
        {
            get => _isPlaying;
            set
            {
                if (_isPlaying == value)
                    return;

                _isPlaying = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand PauseAudioCommand
        {
            get => _pauseAudioCommand;
            set
            {
                if (Equals(_pauseAudioCommand, value)) return;
                _pauseAudioCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand HandleAudioCommand
        {
            get => _handleAudioCommand;
            set
            {
                if (Equals(_handleAudioCommand, value)) return;
                _handleAudioCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand PlayAudioCommand
        {
            get => _playAudioCommand;
            set
            {
                if (Equals(_playAudioCommand, value)) return;
                _playAudioCommand = value;
                RaisePropertyChanged();
            }
        }

        public RecordAudioPageViewModel(
            INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService,
            IMediaManager mediaManager,
            IAudioPlayerService playerService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("User Navigated to Add Agreement Audio Attachment Page");

            RecordAudioCommand = new DelegateCommand(async () => await RecordAudio());
            // Cancel pauses any playback first, then hides the player and returns to None so the
            // next record press starts a new recording.
            OnCancelRecordCommand = new DelegateCommand(() =>
            {
                if (IsPlaying)
                {
                    PauseAudioCommand.Execute();
                }

                ShowPlayAudio = false;
                AudioStatus = AudioStatus.None;
            });
            // The upload task runs inside RunSafe from the base view model; RecordAudio triggers
            // this command after collecting a name.
            OnUploadFileCommand = new DelegateCommand(async () => await RunSafe(OnUploadFileAsync()));
            _playerService = playerService;
            _mediaManager = mediaManager;
            // Silence doesn't stop the recording, but the 60-minute total timeout does; the tick
            // timer in RecordAudio also stops itself at minute 60.
            _recorderService = new AudioRecorderService
            {
                StopRecordingOnSilence = false,
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromMinutes(60)
            };

            // Needs _playerService and _mediaManager assigned above, since it subscribes to their
            // events.
            SetPlayAudioOptions();
        }

        /// <summary>
        /// Wires the playback commands and the player and media events. PauseAudioCommand and
        /// PlayAudioCommand are created after HandleAudioCommand but are only read when the handler
        /// runs, by which point they exist.
        /// </summary>
        private void SetPlayAudioOptions()
        {
            _playerService.OnFinishedPlaying += () =>
            {
                IsPlaying = false;
            };

            // Play/pause toggle: pauses if audio is playing, otherwise starts playback.
            HandleAudioCommand = new DelegateCommand(() =>
            {
                if (IsPlaying)
                {
                    PauseAudioCommand.Execute();
                    return;
                }

                PlayAudioCommand.Execute();
            });

            PauseAudioCommand = new DelegateCommand(PauseAudio);

            PlayAudioCommand = new DelegateCommand(() =>
            {
                // IsPlaying is set false and then true so PropertyChanged fires for true even if
                // the flag had not been cleared, for example when playback is started again.
                IsPlaying = false;
                PlayAudio(_recorderService.FilePath);
                IsPlaying = true;
            });

            _mediaManager.MediaStatusChanged += MediaStatusChanged;
        }

        /// <summary>
        /// Only Completed triggers playback, of the recorder's file resolved through
        /// DownloadIfNeeded; Failed and other statuses do nothing.
        /// </summary>
        private void MediaStatusChanged(object sender, MediaStatusEventArgs e)
        {
            string filePath = "";

            switch (e.Status)
            {
                case MediaStatus.Failed:
                    break;
                case MediaStatus.Completed:
                    filePath = _mediaManager.DownloadIfNeeded(_recorderService.FilePath);
                    PlayAudio(filePath);
                    break;
            }
        }

        /// <summary>
        /// Playback errors are caught and shown as a 3-second toast instead of being thrown to the
        /// caller.
        /// </summary>
        private void PlayAudio(string filePath)
        {
            try
            {
                _playerService.Play(filePath);
            }
            catch (Exception e)
            {
                AcrPageDialog.Toast(AppResources.UnableToPlayAudio ?? "", TimeSpan.FromSeconds(3));
            }
        }

        /// <summary>
        /// Pauses the player and clears IsPlaying so the toggle next plays again.
        /// </summary>
        private void PauseAudio()
        {
            _playerService.Pause();
            IsPlaying = false;
        }

        /// <summary>
        /// Unsubscribes from the media manager's event and, if still recording, stops with false;
        /// the returned task is discarded, so Destroy doesn't wait for the stop to finish.
        /// </summary>
        public void Destroy()
        {
            _mediaManager.MediaStatusChanged -= MediaStatusChanged;
            if (_recorderService.IsRecording)
            {
                _ = _recorderService.StopRecording(false);
            }
        }

        /// <summary>
        /// Handles every press of the record button. It first obtains microphone permission, then
        /// either uploads (WaitingToSend), starts a recording, or stops the current one, depending
        /// on AudioStatus and whether the recorder is running. Any exception is logged to App
        /// Center Crashes and shown as an error alert.
        /// </summary>
        private async Task RecordAudio()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Microphone>();
                if (status != PermissionStatus.Granted)
                {
                    // A permission request is made only when the current status isn't already
                    // Granted.
                    status = await Permissions.RequestAsync<Permissions.Microphone>();
                }

                if (status == PermissionStatus.Granted)
                {
                    // A finished recording waits here; the third press asks for a name, and a
                    // cancelled prompt or empty name keeps the file for a later try.
                    if (AudioStatus == AudioStatus.WaitingToSend)
                    {
                        var prompt =
                            await AcrPageDialog.PromptAsync("", AppResources.InsertName, AppResources.Ok, AppResources.Cancel);
                        if (prompt.Ok && !string.IsNullOrEmpty(prompt.Text))
                        {
                            Text = prompt.Text;
                            OnUploadFileCommand.Execute();
                        }
                    }
                    else
                    {
                        if (!_recorderService.IsRecording)
                        {
                            await _recorderService.StartRecording();
                            AudioStatus = AudioStatus.Recording;

                            // These counters are captured by the timer callback and live only for
                            // this recording.
                            int minute = 0;
                            int second = 0;
                            TimeRecording = "00:00";

                            // Runs every second on the UI timer while the callback returns true.
                            // Example: after 75 ticks while recording, second reaches 60 on tick
                            // 60 (minute becomes 1, second 0), then 15 more ticks give "01:15".
                            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                            {
                                // Stops the timer once an hour has been counted, in line with the
                                // recorder's 60-minute timeout.
                                if (minute == 60)
                                    return false;

                                // Counts and updates the text only while recording; the tick that
                                // sees recording stopped leaves the text as it was.
                                if (_recorderService.IsRecording)
                                {
                                    second++;
                                    if (second == 60)
                                    {
                                        minute++;
                                        second = 0;
                                    }

                                    // Pads single digits with a leading zero, e.g. minute 3 and
                                    // second 7 give "03:07".
                                    var minuteText = minute >= 10 ? $"{minute}" : $"0{minute}";
                                    var secondText = second >= 10 ? $"{second}" : $"0{second}";

                                    TimeRecording = minuteText + ":" + secondText;
                                }

                                AudioDuration = TimeSpan.FromMinutes(minute) + TimeSpan.FromSeconds(second);

                                // Returning false once recording has stopped ends the timer after
                                // that tick.
                                return _recorderService.IsRecording;
                            });
                        }
                        else
                        {
                            // The UI switches to waiting-to-send before the stop finishes, so the
                            // play controls appear right away.
                            ShowPlayAudio = true;
                            AudioStatus = AudioStatus.WaitingToSend;
                            // Passing true keeps the recorded file, unlike the false used in
                            // Destroy.
                            await _recorderService.StopRecording(true);

                            // A null FilePath means no file was produced, so the state falls back
                            // to None and the next press starts a fresh recording.
                            if (_recorderService.FilePath == null)
                            {
                                AudioStatus = AudioStatus.None;
                                return;
                            }
                        }
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    // An Unknown status skips this block; other non-granted results show a
                    // rejection alert, and only iOS offers a jump to settings.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        var goToSetting = await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected,
                            AppResources.PermissionRejectedContent, AppResources.Enabled, AppResources.Cancel);
                        if (goToSetting)
                        {
                            AppInfo.ShowSettingsUI();
                        }
                    }
                    else
                    {
                        await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected, AppResources.PermissionRejectedContent, AppResources.Ok);
                    }
                }
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.UnableToRecordAudio, "OK");
            }
        }

        /// <summary>
        /// Uploads the recorder's file as an Audio attachment with the name in Text; on a non-null
        /// response it goes back and shows a toast. Unlike the image page, it has no local catch
        /// and relies on RunSafe.
        /// </summary>
        private async Task OnUploadFileAsync()
        {
            // Agreement must already be set by OnNavigatedTo, since its Id is read here.
            var response = await _apiManager.UploadAgrementAttachment(Agreement.Id, Text,
                AgreementAttachmentType.Audio, _recorderService.FilePath);
            if (response != null)
            {
                await NavigationService.GoBackAsync();
                AcrPageDialog.Toast($"{AgreementAttachmentType.File} {AppResources.Uploaded}",
                    TimeSpan.FromSeconds(3));
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                // A value that isn't an AgreementGetResponse becomes null through the as cast;
                // without the key, Agreement is left unchanged.
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }
        }
    }
}
