/*
 * Builds the budget edit form in code, binding every control to binding-context properties by
 * name.
 */
using Xamarin.Forms;

namespace Obleza.Views.ItemEdition
{
	public partial class BudgetEditionPage : Obleza.Helpers.InitializableContentPage
	{
		/// <summary>
		/// Grid children share one cell, so the indicators overlay the form.
		/// </summary>
		private void InitializeComponent()
		{
			this.SetBinding(TitleProperty, "Title");

			var grid = new Grid();
			grid.SetBinding(View.MarginProperty, "GridMargin");

			var form = new StackLayout();

			var startDatePicker = new DatePicker();
			startDatePicker.SetBinding(DatePicker.DateProperty, "StartDate");
			form.Children.Add(startDatePicker);

			var frequencyPicker = new Picker();
			frequencyPicker.SetBinding(Picker.ItemsSourceProperty, "FrequencyTypes");
			frequencyPicker.SetBinding(Picker.SelectedItemProperty, "Frequency");
			form.Children.Add(frequencyPicker);

			var frequencyDaysEntry = new Entry { Keyboard = Keyboard.Numeric };
			frequencyDaysEntry.SetBinding(Entry.TextProperty, "FrequencyDaysString");
			form.Children.Add(frequencyDaysEntry);

			var frequencyDaysErrorsLabel = new Label { TextColor = Color.Red };
			frequencyDaysErrorsLabel.SetBinding(Label.TextProperty, "FrequencyDaysErrors");
			form.Children.Add(frequencyDaysErrorsLabel);

			var categoryLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			var selectCategoryTap = new TapGestureRecognizer();
			selectCategoryTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectCategoryCommand");
			categoryLayout.GestureRecognizers.Add(selectCategoryTap);

			var categoryImage = new Image();
			categoryImage.SetBinding(Image.SourceProperty, "Category.Image");
			categoryLayout.Children.Add(categoryImage);

			var categoryTexts = new StackLayout();
			var parentCategoryLabel = new Label();
			parentCategoryLabel.SetBinding(Label.TextProperty, "Category.ParentCategoryName");
			categoryTexts.Children.Add(parentCategoryLabel);
			var categoryNameLabel = new Label();
			categoryNameLabel.SetBinding(Label.TextProperty, "Category.Name");
			categoryTexts.Children.Add(categoryNameLabel);
			categoryLayout.Children.Add(categoryTexts);

			var addCategoryButton = new Button { Text = "+" };
			addCategoryButton.SetBinding(Button.CommandProperty, "AddCategoryCommand");
			categoryLayout.Children.Add(addCategoryButton);
			form.Children.Add(categoryLayout);

			var categoryErrorsLabel = new Label { TextColor = Color.Red };
			categoryErrorsLabel.SetBinding(Label.TextProperty, "CategoryErrors");
			form.Children.Add(categoryErrorsLabel);

			var amountEntry = new Entry { Keyboard = Keyboard.Numeric };
			amountEntry.SetBinding(Entry.TextProperty, "AmountString");
			form.Children.Add(amountEntry);

			var amountErrorsLabel = new Label { TextColor = Color.Red };
			amountErrorsLabel.SetBinding(Label.TextProperty, "AmountErrors");
			form.Children.Add(amountErrorsLabel);

			var addMoreSwitch = new Switch();
			addMoreSwitch.SetBinding(Switch.IsToggledProperty, "AddMore");
			form.Children.Add(addMoreSwitch);

			var buttons = new StackLayout { Orientation = StackOrientation.Horizontal };
			var cancelButton = new Button { Text = "Cancel" };
			cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
			buttons.Children.Add(cancelButton);
			var saveButton = new Button { Text = "Save" };
			saveButton.SetBinding(Button.CommandProperty, "SaveCommand");
			buttons.Children.Add(saveButton);
			form.Children.Add(buttons);

			grid.Children.Add(new ScrollView { Content = form });

			var busyIndicator = new ActivityIndicator();
			busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
			busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
			grid.Children.Add(busyIndicator);

			var syncIndicator = new ActivityIndicator();
			syncIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsSyncing");
			syncIndicator.SetBinding(IsVisibleProperty, "IsSyncing");
			grid.Children.Add(syncIndicator);

			Content = grid;
		}
	}
}
