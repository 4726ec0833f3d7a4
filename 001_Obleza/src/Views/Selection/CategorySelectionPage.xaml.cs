namespace Obleza.Views.Selection
{
  using Helpers;

  using ViewModels.Base;
  using Xamarin.CommunityToolkit.Extensions;
  using Xamarin.Forms.Xaml;

using XF = Xamarin.Forms;

  /// <summary>Page to display a bindable picker.</summary>
  #pragma warning disable CA1724 // Type name conflicts with namespace name
  public partial class CategorySelectionPage : InitializableContentPage
  #pragma warning restore CA1724 // Type name conflicts with namespace name
  {
    /// <summary>Initializes a new instance of the <see cref="CategorySelectionPage" /> class.</summary>
    public CategorySelectionPage()
    {
      this.InitializeComponent();

      this.transactionTypesView.ItemTemplate = this.CreateTransactionTypeTemplate();
      this.categoriesView.GroupHeaderTemplate = new XF::DataTemplate(() => new CategoryGroupHeaderTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
      this.categoriesView.ItemTemplate = new XF::DataTemplate(() => new CategoryItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
    }

    /// <inheritdoc />
    protected override void OnAppearing()
    {
      base.OnAppearing();

// Matches only "Focus" messages sent by an ItemsViewModelBase with a FocusMessage; any such view
// model triggers it, not only this page's.
XF::MessagingCenter.Subscribe<ItemsViewModelBase, Contracts.Messages.FocusMessage>(this, "Focus", this.OnFocusMessage);
        }

    /// <inheritdoc />
    protected override void OnDisappearing()
    {
      base.OnDisappearing();

// Must match Subscribe's type arguments and name, or the hidden page still receives focus
// requests.
XF::MessagingCenter.Unsubscribe<ItemsViewModelBase, Contracts.Messages.FocusMessage>(this, "Focus");

        }

    /// <summary>Called when a focus message is received.</summary>
    /// <param name="viewModel">The view model that triggered the message.</param>
    /// <param name="message">The message details.</param>
    private void OnFocusMessage(ItemsViewModelBase viewModel, Contracts.Messages.FocusMessage message)
    {
// Sender and message contents are ignored.
this.FilterEntry.Focus();
    }
  }
}
