// Stand-in for Xamarin.CommunityToolkit: Popup<T>, a popup whose Result completes when it is
// dismissed.
using System.Threading.Tasks;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public abstract class Popup<T> : BasePopup
    {
        private readonly TaskCompletionSource<T> _result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task<T> Result => _result.Task;

        /// <summary>
        /// Only completes Result here; the toolkit also raises Dismissed.
        /// </summary>
        public void Dismiss(T result)
        {
            _result.TrySetResult(result);
        }

        protected override void LightDismiss()
        {
            _result.TrySetResult(GetLightDismissResult());
        }

        protected virtual T GetLightDismissResult()
        {
            return default;
        }
    }
}
