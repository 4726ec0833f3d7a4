/*
 * Builds, in code, the visual tree for one reminder cell: a two-row grid whose top row stacks a
 * rounded frame, a category icon and a small warning icon, and whose bottom row holds a thin
 * colored strip. The grid's size follows the width of `wrap` through a converter that
 * GetStaticResource looks up by key. Data triggers bound to the current item recolor the frame,
 * swap the icon and reveal the warning icon. LoadDataTemplate returns the finished grid as an
 * object.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    public partial class CalendarDayItem
    {
        /// <summary>
        /// Looks a key up first in this control's own resources, then in the application's. If
        /// neither has it, the final indexer on application resources throws for the missing key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // && binds tighter than ||, so a null Resources skips straight to the application
            // lookup, which reuses the same out variable.
            if (Resources != null && Resources.TryGetValue(key, out var value) || Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private object LoadDataTemplate()
        {
            // Row 0 takes the remaining (star) height, and row 1 sizes to its content. Zero row
            // spacing keeps the strip flush under the images.
            var imageGrid = new Grid
            {
                StyleId = "imageGrid",
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition {Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")}
                }
            };
            // Width and height both follow wrap's Width, so the cell resizes whenever wrap does.
            // Only the height passes "4" as a converter parameter, so the two can differ.
            imageGrid.SetBinding(WidthRequestProperty, new Binding
            {
                Path = "Width",
                Converter = (IValueConverter)GetStaticResource("halfWidthConverter"),
                Source = wrap
            });
            imageGrid.SetBinding(HeightRequestProperty, new Binding
            {
                Path = "Width",
                Converter = (IValueConverter)GetStaticResource("halfWidthConverter"),
                ConverterParameter = "4",
                Source = wrap
            });

            // The frame is added first, so the images added later into the same row draw on top of
            // it. Its background is set only by the IsPaid and IsOverdue triggers, with no other
            // default here.
            var frame = new Frame
            {
                CornerRadius = 4f,
                Padding = new Thickness(0),
                Margin = new Thickness(1),
                HasShadow = false,
                Triggers =
                {
                    new DataTrigger(typeof(Frame))
                    {
                        Binding = new Binding
                        {
                            Path = "IsPaid"
                        },
                        Value = "True",
                        Setters =
                        {
                            new Setter
                            {
                                Property = BackgroundColorProperty,
                                Value = GetStaticResource("RecurringPaidColor")
                            }
                        }
                    },
                    new DataTrigger(typeof(Frame))
                    {
                        Binding = new Binding
                        {
                            Path = "IsOverdue"
                        },
                        Value = "True",
                        Setters =
                        {
                            new Setter
                            {
                                Property = BackgroundColorProperty,
                                Value = GetStaticResource("RecurringOverdueColor")
                            }
                        }
                    }
                }
            };
            // The frame, the category icon and the warning icon all share row 0 and overlap.
            Grid.SetRow(frame, 0);
            imageGrid.Children.Add(frame);

            var categoryImage = new SvgCachedImage
            {
                Margin = new Thickness(1),
                Aspect = Aspect.AspectFit,
                Triggers =
                {
                    new DataTrigger(typeof(SvgCachedImage))
                    {
                        // For loan reminders this trigger sets the same Source property that the
                        // CategoryImage binding below also sets.
                        Binding = new Binding
                        {
                            Path = "RecurringType"
                        },
                        Value = RecurringType.Loan,
                        Setters =
                        {
                            new Setter
                            {
                                Property = CachedImage.SourceProperty,
                                Value = ((IMarkupExtension)new ImageExtension { Source = "Items.loan" }).ProvideValue(null)
                            }
                        }
                    }
                }
            };
            // Every item without the loan trigger shows the image named by its CategoryImage.
            categoryImage.SetBinding(CachedImage.SourceProperty, new Binding
            {
                Path = "CategoryImage"
            });
            Grid.SetRow(categoryImage, 0);
            imageGrid.Children.Add(categoryImage);

            // The warning icon is hidden by default and sits in the bottom-right corner of the top
            // row, over the category icon.
            var overdueImage = new SvgCachedImage
            {
                Margin = new Thickness(2),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Source = (ImageSource)(string)((IMarkupExtension)new ImageExtension { Source = "Tools.overdue" }).ProvideValue(null),
                IsVisible = false,
                Triggers =
                {
                    new DataTrigger(typeof(SvgCachedImage))
                    {
                        // Reveals the warning icon only when the bound IsEnoughBalance equals
                        // "False".
                        Binding = new Binding
                        {
                            Path = "IsEnoughBalance"
                        },
                        Value = "False",
                        Setters =
                        {
                            new Setter
                            {
                                Property = VisualElement.IsVisibleProperty,
                                Value = new VisualElement.VisibilityConverter().ConvertFromInvariantString("True")
                            }
                        }
                    }
                }
            };
            // Width and height use the same binding on imageGrid's Width, so the icon stays square
            // and scales with the cell.
            overdueImage.SetBinding(WidthRequestProperty, new Binding
            {
                Path = "Width",
                Converter = (IValueConverter)GetStaticResource("halfWidthConverter"),
                Source = imageGrid
            });
            overdueImage.SetBinding(HeightRequestProperty, new Binding
            {
                Path = "Width",
                Converter = (IValueConverter)GetStaticResource("halfWidthConverter"),
                Source = imageGrid
            });
            Grid.SetRow(overdueImage, 0);
            imageGrid.Children.Add(overdueImage);

            // Row 1 is Auto, so its height comes from this strip alone: 2 plus 1 margin above and
            // 1 below, giving 4.
            var typeStrip = new BoxView
            {
                Margin = new Thickness(1),
                HeightRequest = 2
            };
            // The strip's color comes from the item's TransactionType through a converter taken
            // from resources.
            typeStrip.SetBinding(BackgroundColorProperty, new Binding
            {
                Path = "TransactionType",
                Converter = (IValueConverter)GetStaticResource("TransactionTypeToColorConverter")
            });
            Grid.SetRow(typeStrip, 1);
            imageGrid.Children.Add(typeStrip);

            return imageGrid;
        }
    }
}
