/*
 * Backs the login screen, which accepts the stored password or a fingerprint scan and then
 * navigates to the balances route. Failed checks set flags that the view binds to for its error
 * messages. Initialize does its work only once per instance. It records whether fingerprint
 * hardware is usable, then prompts for a fingerprint when that login is enabled and a password
 * exists, or skips login entirely when no password is set. A recovery path reveals the stored
 * password once the security answer matches.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Resources;
using Obleza.Services;
using Obleza.Views;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Obleza.Helpers;
using Plugin.Fingerprint.Dialog;
using Obleza.ViewModels.Base;

namespace Obleza.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        bool _isFingerprintAvailable;
        string _password;
        string _answer;
        bool _isLoading;
        bool _isInitialized;
        bool _isRecoveryVisible;
        bool _isIncorrectPassword;
        bool _isIncorrectAnswer;
        bool _showRecoveryPassword;
        string _recoveryPassword;

        protected override string PageName => "Login";

        #region Properties
        public bool IsFingerPrintAvailable
        {
            get { return _isFingerprintAvailable; }
            set
            {
                SetProperty(ref _isFingerprintAvailable, value);
            }
        }

        public string Question => SettingsService.Question;

        public bool IsRecoveryVisible
        {
            get { return _isRecoveryVisible; }
            set
            {
                SetProperty(ref _isRecoveryVisible, value);
            }
        }

        public bool IsIncorrectPassword
        {
            get { return _isIncorrectPassword; }
            set
            {
                SetProperty(ref _isIncorrectPassword, value);
            }
        }

        public bool IsIncorrectAnswer
        {
            get { return _isIncorrectAnswer; }
            set
            {
                SetProperty(ref _isIncorrectAnswer, value);
            }
        }

        public bool ShowRecoveryPassword
        {
            get { return _showRecoveryPassword; }
            set
            {
                SetProperty(ref _showRecoveryPassword, value);
            }
        }

        public string RecoveryPassword
        {
            get { return _recoveryPassword; }
            set
            {
                SetProperty(ref _recoveryPassword, value);
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
                // Editing the password clears the error flag, so the incorrect-password message
                // hides as soon as the user types again.
                IsIncorrectPassword = false;
            }
        }
        public string Answer
        {
            get { return _answer; }
            set
            {
                SetProperty(ref _answer, value);
                // Same rule for the recovery answer: any edit hides the incorrect-answer message.
                IsIncorrectAnswer = false;
            }
        }
        #endregion

        #region Commands
        ICommand loginCommand;
        /// <summary>
        /// Each command is built on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public ICommand LoginCommand => loginCommand ?? (loginCommand = new AsyncCommand(DoLogin));

        ICommand fingerprintLoginCommand;
        public ICommand FingerprintLoginCommand => fingerprintLoginCommand ?? (fingerprintLoginCommand = new AsyncCommand(DoFingerprintLogin));

        ICommand showRecoveryCommand;
        public ICommand ShowRecoveryCommand => showRecoveryCommand ?? (showRecoveryCommand = new Command(DoShowRecovery));

        ICommand recoverCommand;
        public ICommand RecoverCommand => recoverCommand ?? (recoverCommand = new Command(DoRecover));

        async Task DoLogin()
        {
            // This is a plain equality check with the stored password; on a mismatch the user
            // stays on the page with IsIncorrectPassword set.
            if (Password == SettingsService.Password)
            {
                await Task.Delay(100);
                await Shell.Current.GoToAsync("//BalancesPage");
            }
            else
            {
                IsIncorrectPassword = true;
            }
        }

        async Task DoFingerprintLogin()
        {
            IsBusy = true;
            await Task.Delay(20);
            try
            {
                var message = AppResources.TouchSensorString;
                // On UWP the prompt uses a different resource string, and every other platform
                // keeps the touch-sensor text.
                if (Device.RuntimePlatform == Device.UWP)
                {
                    message = AppResources.LoginFingerprintString;
                }
                var config = new AuthenticationRequestConfiguration(AppResources.LoginString, message);
                var result = await CrossFingerprint.Current.AuthenticateAsync(config);
                // A cancelled or failed scan leaves the user on the page, and no error flag is set
                // for it.
                if (result.Authenticated)
                {
                    await Task.Delay(100);
                    await Shell.Current.GoToAsync("//BalancesPage");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // This runs whether authentication succeeds, fails or throws, so the busy
                // indicator is always cleared; exceptions from the plugin are caught and
                // discarded.
                IsBusy = false;
            }
        }

        void DoShowRecovery()
        {
            IsRecoveryVisible = true;
            // Loads the stored password into RecoveryPassword when the section opens; DoRecover
            // only decides ShowRecoveryPassword.
            RecoveryPassword = SettingsService.Password;
        }

        void DoRecover()
        {
            // Compares against the backing field, which holds the last value set through Answer.
            if (SettingsService.Answer == _answer)
            {
                ShowRecoveryPassword = true;
            }
            else
            {
                IsIncorrectAnswer = true;
            }
        }
        #endregion

        public override async Task Initialize()
        {
            if (!_isInitialized)
            {
                IsFingerPrintAvailable = await CrossFingerprint.Current.IsAvailableAsync();
                ((AsyncCommand)FingerprintLoginCommand).RaiseCanExecuteChanged();
                // Set before the fingerprint prompt is awaited, so a second Initialize call while
                // the dialog is open does nothing.
                _isInitialized = true;
                if (SettingsService.IsFingerprintEnabled && SettingsService.IsPasswordSet)
                {
                    await Task.Yield();
                    await DoFingerprintLogin();
                }
                else if (!SettingsService.IsPasswordSet)
                {
                    // With no password configured there is nothing to check, so the app goes
                    // straight to balances.
                    await Shell.Current.GoToAsync("//BalancesPage");
                }
            }
        }
    }
}
