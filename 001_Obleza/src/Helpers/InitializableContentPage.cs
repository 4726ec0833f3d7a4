/*
 * Base page that registers itself as GlobalData.CurrentPage each time it appears, so toasts go to
 * the visible page. If its binding context implements IInitializableViewModel, the view model's
 * Initialize runs with IsBusy set, and its Finalize runs when the page disappears.
 */
using Obleza.Contracts.Interfaces;
using Serilog;
using System;
using Xamarin.Forms;

namespace Obleza.Helpers
{
    public class InitializableContentPage : ContentPage
    {
        IInitializableViewModel vm;

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            GlobalData.CurrentPage = this;

            vm = BindingContext as IInitializableViewModel;
            if (vm != null)
            {
                vm.IsBusy = true;

                try
                {
                    await vm.Initialize();
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message);
                }
                finally
                {
                    // OnDisappearing can clear vm while Initialize is still being awaited, so the
                    // field is checked again before IsBusy is reset.
                    if (vm != null)
                    {
                        vm.IsBusy = false;
                    }
                }
            }
        }

        protected async override void OnDisappearing()
        {
            base.OnDisappearing();

            if (vm != null)
            {
                await vm.Finalize();
                vm = null;
            }
        }
    }
}
