/*
 * Edits the app password together with its recovery question and answer, loading them from
 * SettingsService and writing them back on save. Changing Password re-validates the confirmation,
 * the question and the answer, because their checks depend on the password, and it raises
 * IsPasswordSet. Saving with an empty password clears all three settings and the set flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Base;
using Obleza.Validation;

namespace Obleza.ViewModels.ItemEdition
{
    public class PasswordEditionViewModel : ItemEditionViewModel
    {
        private string _password;
        private string _question;
        private string _answer;
        private string _passwordBis;

        protected override string PageName => "PasswordEdit";

        public string Password
        {
            get { return _password; }
            set 
            { 
                SetProperty(ref _password, value);
                OnPropertyChanged(nameof(IsPasswordSet));

                // The confirmation, question and answer are re-validated here with their current
                // values, since their rules depend on the password just stored.
                ValidateProperty(Question, nameof(Question));
                OnPropertyChanged(nameof(QuestionErrors));

                ValidateProperty(Answer, nameof(Answer));
                OnPropertyChanged(nameof(AnswerErrors));

                ValidateProperty(PasswordBis, nameof(PasswordBis));
                OnPropertyChanged(nameof(PasswordBisErrors));
            }
        }

        [PasswordBisValidator(ErrorMessageResourceName = nameof(AppResources.PasswordMismatchString), ErrorMessageResourceType = typeof(AppResources))]
        public string PasswordBis
        {
            get { return _passwordBis; }
            // Validation runs on the incoming value before it is stored, and the errors property
            // is raised afterwards so the view shows the new result. Question and Answer use the
            // same order.
            set { ValidateProperty(value, nameof(PasswordBis)); SetProperty(ref _passwordBis, value); OnPropertyChanged(nameof(PasswordBisErrors)); }
        }

        public string PasswordBisErrors
        {
            get { return GetErrorsString(nameof(PasswordBis)); }
        }

        public bool IsPasswordSet
        {
            // Derived from the password rather than stored, which is why the Password setter
            // raises it.
            get { return !string.IsNullOrEmpty(_password); }
        }

        [RequiredWhenPasswordSetValidator(ErrorMessageResourceName = nameof(AppResources.QuestionRequiredString), ErrorMessageResourceType = typeof(AppResources))]
        public string Question
        {
            get { return _question; }
            set { ValidateProperty(value, nameof(Question)); SetProperty(ref _question, value); OnPropertyChanged(nameof(QuestionErrors)); }
        }

        public string QuestionErrors
        {
            get { return GetErrorsString(nameof(Question)); }
        }

        [RequiredWhenPasswordSetValidator(ErrorMessageResourceName = nameof(AppResources.AnswerRequiredString), ErrorMessageResourceType = typeof(AppResources))]
        public string Answer
        {
            get { return _answer; }
            set { ValidateProperty(value, nameof(Answer)); SetProperty(ref _answer, value); OnPropertyChanged(nameof(AnswerErrors)); }
        }

        public string AnswerErrors
        {
            get { return GetErrorsString(nameof(Answer)); }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Password is assigned first, so the setters that follow validate against the loaded
            // password.
            this.Password = SettingsService.Password;
            this.PasswordBis = SettingsService.Password;
            this.Question = SettingsService.Question;
            this.Answer = SettingsService.Answer;
        }

        protected override async Task<int> DoSave()
        {
            await base.DoSave();

            // A non-empty password stores all three values and sets the flag; otherwise everything
            // is cleared, so no question or answer is left behind without a password.
            if (!string.IsNullOrEmpty(this.Password))
            {
                SettingsService.Password = this.Password;
                SettingsService.Question = this.Question;
                SettingsService.Answer = this.Answer;
                SettingsService.IsPasswordSet = true;
            }
            else
            {
                SettingsService.Password = string.Empty;
                SettingsService.Question = string.Empty;
                SettingsService.Answer = string.Empty;
                SettingsService.IsPasswordSet = false;
            }

            // The base result is ignored and 0 is always returned.
            return 0;
        }
    }
}
