// Stand-in for Xamarin.Forms.Platform.Android (FormsAppCompatActivity): the activity that hosts a
// Xamarin.Forms application; LoadApplication hands it to the no-renderer platform and starts it,
// and stopping the activity puts the application to sleep.
namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            NoRendererPlatform.Load(application);
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }
    }
}
