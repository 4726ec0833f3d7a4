/*
 * Builds the transaction editing page in code, with every control bound by property name to
 * TransactionEditionViewModel members, so the page keeps no state of its own and the bindings
 * resolve only if its binding context exposes those members. BuildLayout stacks a scrolling form
 * of date, type, account, category, destination account, loan, amount and remarks inputs, most
 * with a red error label, then puts two account pop-ups over it in the same grid cell.
 * CreateAccountSelector builds those pop-ups, and HideWhenEmpty supplies triggers that hide a
 * panel while its bound value is null. IsTransaction, IsTransfer and IsLoan decide which of the
 * category, destination account and loan sections appear.
 */
using System;
using Obleza.CustomControls;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Xamarin.Forms;

namespace Obleza.Views.ItemEdition
{
	public partial class TransactionEditionPage : InitializableContentPage
	{
		private void BuildLayout()
		{
			this.SetBinding(TitleProperty, nameof(TransactionEditionViewModel.Title));

			var dateSelector = new DatePicker();
			// TwoWay makes a date picked here write back to Date, not just display it.
			dateSelector.SetBinding(DatePicker.DateProperty, nameof(TransactionEditionViewModel.Date), BindingMode.TwoWay);

			var transactionTypeSelector = new Picker();
			transactionTypeSelector.SetBinding(Picker.ItemsSourceProperty, nameof(TransactionEditionViewModel.TransactionTypes));
			// The picker, the label and the button's parameter all bind TransactionType, so a
			// choice made in the picker also shows in the label and is what the button sends.
			transactionTypeSelector.SetBinding(Picker.SelectedItemProperty, nameof(TransactionEditionViewModel.TransactionType), BindingMode.TwoWay);

			var transactionTypeLabel = new Label { VerticalOptions = LayoutOptions.Center };
			transactionTypeLabel.SetBinding(Label.TextProperty, nameof(TransactionEditionViewModel.TransactionType));

			var transactionTypeButton = new Button { Text = "..." };
			transactionTypeButton.SetBinding(Button.CommandProperty, nameof(TransactionEditionViewModel.SelectTransactionTypeCommand));
			// The button passes the current type to SelectTransactionTypeCommand as its parameter.
			transactionTypeButton.SetBinding(Button.CommandParameterProperty, nameof(TransactionEditionViewModel.TransactionType));

			var transactionTypeList = new CollectionView { ItemTemplate = CreateTransactionTypeTemplate() };
			transactionTypeList.SetBinding(ItemsView.ItemsSourceProperty, nameof(TransactionEditionViewModel.TransactionTypes));
			// The type list appears below the panel only while ShowTransactionTypeSelector is
			// true.
			transactionTypeList.SetBinding(IsVisibleProperty, nameof(TransactionEditionViewModel.ShowTransactionTypeSelector));

			var transactionTypePanel = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { transactionTypeSelector, transactionTypeLabel, transactionTypeButton }
			};

			var accountImage = new Image { WidthRequest = 32, HeightRequest = 32 };
			// These nested paths read through Account, so the image and name come out empty while
			// Account is null.
			accountImage.SetBinding(Image.SourceProperty, "Account.Image");
			var accountName = new Label { VerticalOptions = LayoutOptions.Center };
			accountName.SetBinding(Label.TextProperty, "Account.Name");
			var accountPanel = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { accountImage, accountName }
			};
			// Hiding the whole panel when Account is null avoids an empty image-and-label row.
			accountPanel.Triggers.Add(HideWhenEmpty(typeof(StackLayout), nameof(TransactionEditionViewModel.Account)));
			var selectAccountGesture = new TapGestureRecognizer();
			selectAccountGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TransactionEditionViewModel.SelectAccountCommand));
			var accountSelection = new StackLayout { Padding = new Thickness(0, 10), Children = { accountPanel } };
			// The tap gesture goes on the outer selection layout, not on accountPanel, so the
			// vertical padding of 10 still takes taps while the panel is hidden and no account is
			// chosen yet.
			accountSelection.GestureRecognizers.Add(selectAccountGesture);

			var accountErrors = new Label { TextColor = Color.Red };
			accountErrors.SetBinding(Label.TextProperty, nameof(TransactionEditionViewModel.AccountErrors));

			var categoryImage = new Image { WidthRequest = 32, HeightRequest = 32 };
			categoryImage.SetBinding(Image.SourceProperty, "Category.Image");
			var parentCategoryName = new Label { FontSize = 12 };
			parentCategoryName.SetBinding(Label.TextProperty, "Category.ParentCategoryName");
			// Only a null ParentCategoryName hides the label, because the trigger compares against
			// null; an empty string keeps it visible.
			parentCategoryName.Triggers.Add(HideWhenEmpty(typeof(Label), "Category.ParentCategoryName"));
			var categoryName = new Label();
			categoryName.SetBinding(Label.TextProperty, "Category.Name");
			var categoryPanel = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					categoryImage,
					new StackLayout { Spacing = 0, Children = { parentCategoryName, categoryName } }
				}
			};
			categoryPanel.Triggers.Add(HideWhenEmpty(typeof(StackLayout), nameof(TransactionEditionViewModel.Category)));
			var selectCategoryGesture = new TapGestureRecognizer();
			selectCategoryGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TransactionEditionViewModel.SelectCategoryCommand));
			var addCategoryButton = new Button { Text = "+" };
			addCategoryButton.SetBinding(Button.CommandProperty, nameof(TransactionEditionViewModel.AddCategoryCommand));
			var categorySelection = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0, 10),
				Children = { categoryPanel, addCategoryButton }
			};
			categorySelection.GestureRecognizers.Add(selectCategoryGesture);

			var categoryErrors = new Label { TextColor = Color.Red };
			categoryErrors.SetBinding(Label.TextProperty, nameof(TransactionEditionViewModel.CategoryErrors));

			var categorySection = new StackLayout { Children = { categorySelection, categoryErrors } };
			// The category row, its add button and its errors show only while IsTransaction is
			// true.
			categorySection.SetBinding(IsVisibleProperty, nameof(TransactionEditionViewModel.IsTransaction));

			var destinationAccountImage = new Image { WidthRequest = 32, HeightRequest = 32 };
			destinationAccountImage.SetBinding(Image.SourceProperty, "DestinationAccount.Image");
			// Only the image is shown for the destination account, and it is hidden while
			// DestinationAccount is null.
			destinationAccountImage.Triggers.Add(HideWhenEmpty(typeof(Image), nameof(TransactionEditionViewModel.DestinationAccount)));
			var selectDestinationAccountGesture = new TapGestureRecognizer();
			selectDestinationAccountGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TransactionEditionViewModel.SelectDestinationAccountCommand));
			var destinationAccountSection = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0, 10),
				Children = { destinationAccountImage }
			};
			destinationAccountSection.GestureRecognizers.Add(selectDestinationAccountGesture);
			var destinationAccountErrors = new Label { TextColor = Color.Red };
			destinationAccountErrors.SetBinding(Label.TextProperty, nameof(TransactionEditionViewModel.DestinationAccountErrors));
			// The error label sits inside the horizontal section, beside the image, so it is
			// hidden together with the section when IsTransfer is false.
			destinationAccountSection.Children.Add(destinationAccountErrors);
			destinationAccountSection.SetBinding(IsVisibleProperty, nameof(TransactionEditionViewModel.IsTransfer));

			// Loans scroll horizontally. Each item gets a fresh LoanItemTemplate built with the
			// page as its parent value, and the two-way SelectedItem binding makes picking a loan
			// set Recurring, whose LoanName is then shown above the list.
			var loanList = new CollectionView
			{
				SelectionMode = SelectionMode.Single,
				ItemsLayout = LinearItemsLayout.Horizontal,
				ItemTemplate = new DataTemplate(() => new LoanItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate())
			};
			loanList.SetBinding(ItemsView.ItemsSourceProperty, nameof(TransactionEditionViewModel.Loans));
			loanList.SetBinding(SelectableItemsView.SelectedItemProperty, nameof(TransactionEditionViewModel.Recurring), BindingMode.TwoWay);
			var loanName = new Label();
			loanName.SetBinding(Label.TextProperty, "Recurring.LoanName");
			var loanErrors = new Label { TextColor = Color.Red };
			loanErrors.SetBinding(Label.TextProperty, nameof(TransactionEditionViewModel.RecurringErrors));
			var loanSection = new StackLayout { Children = { loanName, loanList, loanErrors } };
			loanSection.SetBinding(IsVisibleProperty, nameof(TransactionEditionViewModel.IsLoan));

			var amountEntry = new CurrencyEntryView();
			// The amount travels as text both ways. AmountErrors shows whatever the view model
			// reports about it.
			amountEntry.SetBinding(CurrencyEntryView.TextProperty, nameof(TransactionEditionViewModel.AmountString), BindingMode.TwoWay);
			var amountErrors = new Label { TextColor = Color.Red };
			amountErrors.SetBinding(Label.TextProperty, nameof(TransactionEditionViewModel.AmountErrors));

			var remarksEntry = new Entry { Placeholder = AppResources.RemarksString };
			remarksEntry.SetBinding(Entry.TextProperty, nameof(TransactionEditionViewModel.Remarks), BindingMode.TwoWay);

			var saveButton = new Button { Text = AppResources.SaveString };
			saveButton.SetBinding(Button.CommandProperty, nameof(TransactionEditionViewModel.SaveCommand));
			var cancelButton = new Button { Text = AppResources.CancelString };
			cancelButton.SetBinding(Button.CommandProperty, nameof(TransactionEditionViewModel.CancelCommand));
			var buttons = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
				Children = { cancelButton, saveButton }
			};

			// The order of these children is the vertical order on screen, with the buttons last.
			var form = new ScrollView
			{
				Content = new StackLayout
				{
					Padding = new Thickness(10),
					Children =
					{
						dateSelector,
						transactionTypePanel,
						transactionTypeList,
						accountSelection,
						accountErrors,
						categorySection,
						destinationAccountSection,
						loanSection,
						amountEntry,
						amountErrors,
						remarksEntry,
						buttons
					}
				}
			};

			// CreateAccountItemView is passed as a factory, so each item gets its own view.
			var accountList = new CollectionView
			{
				SelectionMode = SelectionMode.Single,
				ItemTemplate = new DataTemplate(CreateAccountItemView)
			};
			accountList.SetBinding(ItemsView.ItemsSourceProperty, nameof(TransactionEditionViewModel.Accounts));
			// Selecting an account sets Account two-way, which fills and reveals accountPanel
			// through its trigger.
			accountList.SetBinding(SelectableItemsView.SelectedItemProperty, nameof(TransactionEditionViewModel.Account), BindingMode.TwoWay);

			var accountSelector = CreateAccountSelector(accountList, nameof(TransactionEditionViewModel.ShowAccountSelector));

			// The template is looked up in the page's Resources while BuildLayout runs, so
			// SourceDataTemplate has to be there by then.
			var destinationAccountList = new CollectionView { ItemTemplate = (DataTemplate)Resources["SourceDataTemplate"] };
			destinationAccountList.SetBinding(ItemsView.ItemsSourceProperty, nameof(TransactionEditionViewModel.DestinationAccounts));
			var destinationAccountSelector = CreateAccountSelector(destinationAccountList, nameof(TransactionEditionViewModel.ShowDestinationAccountSelector));

			// All children share the single grid cell, and the selectors are added after the form
			// so they draw on top of it. Each acts as a pop-up over the form while its Show...
			// flag is true.
			var grid = new Grid { Children = { form, accountSelector, destinationAccountSelector } };
			grid.SetBinding(View.MarginProperty, nameof(TransactionEditionViewModel.GridMargin));

			// Setting Content replaces anything the page showed before.
			Content = grid;
		}

		// The account pop-up: its add and close buttons above the given list, shown while showPath is true.
		private static StackLayout CreateAccountSelector(CollectionView list, string showPath)
		{
			var closeButton = new Button { Text = "X" };
			// Neither button passes a parameter, so both pop-ups fire the same
			// CloseSelectAccountCommand and AddAccountCommand.
			closeButton.SetBinding(Button.CommandProperty, nameof(TransactionEditionViewModel.CloseSelectAccountCommand));
			var addButton = new Button { Text = "+" };
			addButton.SetBinding(Button.CommandProperty, nameof(TransactionEditionViewModel.AddAccountCommand));
			// The opaque white background keeps the form in the shared grid cell from showing
			// through the pop-up.
			var selector = new StackLayout
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(10),
				Children =
				{
					new StackLayout
					{
						// The horizontal row aligned to the end puts the add and close buttons at
						// the top right, above the list.
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.End,
						Children = { addButton, closeButton }
					},
					list
				}
			};
			// The caller supplies the flag path, so one builder serves both the account and the
			// destination account pop-ups.
			selector.SetBinding(IsVisibleProperty, showPath);
			return selector;
		}

		/// <summary>
		/// Returns a trigger that sets IsVisible to false while the value at path is null. When the
		/// value turns non-null the setter is undone and visibility goes back to its previous
		/// value. targetType must match the type of the element the trigger is added to.
		/// </summary>
		private static DataTrigger HideWhenEmpty(Type targetType, string path)
		{
			return new DataTrigger(targetType)
			{
				Binding = new Binding(path),
				Value = null,
				Setters = { new Setter { Property = IsVisibleProperty, Value = false } }
			};
		}
	}
}
