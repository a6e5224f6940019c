// Stand-in for Ookii.Dialogs.Wpf's TaskDialog: a small WPF window built in code that shows the texts and
// one button per TaskDialogButton, and returns the button pressed (closing it returns the Cancel button;
// without one, as in the original, it only closes through a button). FooterIcon is kept but not drawn.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Ookii.Dialogs.Wpf
{
    public enum ButtonType { Ok, Yes, No, Cancel }

    public enum TaskDialogIcon { Error, Information }

    /// <summary>
    /// Empty in this stub, unlike the library's HyperlinkClickedEventArgs, which carries the Href
    /// of the clicked link, so handlers here cannot tell which link was clicked.
    /// </summary>
    public class HyperlinkClickedEventArgs : EventArgs
    {
    }

    public class TaskDialogButton
    {
        internal readonly ButtonType? Type;

        public TaskDialogButton() { }

        /// <summary>
        /// A button made from text keeps Type null here, where the library marks it as a custom
        /// button.
        /// </summary>
        public TaskDialogButton(string text) => Text = text;

        public TaskDialogButton(ButtonType type)
        {
            Type = type;
            // Fixed English captions in this stub, while the library leaves the text of standard
            // buttons to Windows, which shows them in the system's language.
            Text = type switch { ButtonType.Ok => "OK", ButtonType.Yes => "Yes", ButtonType.No => "No", _ => "Cancel" };
        }

        public string? Text { get; set; }
    }

    public class TaskDialog : IDisposable
    {
        public string? WindowTitle { get; set; }
        public string? MainInstruction { get; set; }
        public string? Content { get; set; }
        public string? ExpandedInformation { get; set; }
        public string? Footer { get; set; }
        public TaskDialogIcon FooterIcon { get; set; }
        public bool EnableHyperlinks { get; set; }
        public Collection<TaskDialogButton> Buttons { get; } = new Collection<TaskDialogButton>();

        public event EventHandler<HyperlinkClickedEventArgs>? HyperlinkClicked;

        public TaskDialogButton? ShowDialog() => ShowDialog(null);

        public TaskDialogButton? ShowDialog(Window? owner)
        {
            TaskDialogButton? result = null;
            var window = new Window
            {
                Title = WindowTitle ?? "",
                Owner = owner,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                MaxWidth = 560,
            };
            var panel = new StackPanel { Margin = new Thickness(16) };
            if (!string.IsNullOrEmpty(MainInstruction))
            {
                panel.Children.Add(new TextBlock { Text = MainInstruction, FontSize = 16, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) });
            }
            if (!string.IsNullOrEmpty(Content))
            {
                panel.Children.Add(new TextBlock { Text = Content, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) });
            }
            if (!string.IsNullOrEmpty(ExpandedInformation))
            {
                panel.Children.Add(new Expander { Header = "Details", Content = new TextBlock { Text = ExpandedInformation, TextWrapping = TextWrapping.Wrap }, Margin = new Thickness(0, 0, 0, 8) });
            }
            var buttons = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Right };
            foreach (var taskDialogButton in Buttons)
            {
                var button = new Button { Content = taskDialogButton.Text, MinWidth = 80, Margin = new Thickness(8, 8, 0, 0), Padding = new Thickness(8, 2, 8, 2) };
                button.Click += (_, _) => { result = taskDialogButton; window.Close(); };
                buttons.Children.Add(button);
            }
            panel.Children.Add(buttons);
            if (!string.IsNullOrEmpty(Footer))
            {
                panel.Children.Add(FooterText(Footer));
            }
            window.Content = panel;
            window.Closing += (_, e) => e.Cancel = result == null && Buttons.Count > 0 && !Buttons.Any(b => b.Type == ButtonType.Cancel);
            window.ShowDialog();
            if (result == null)
            {
                foreach (var button in Buttons)
                {
                    if (button.Type == ButtonType.Cancel) { return button; }
                }
            }
            return result;
        }

        /// <summary>The footer; with EnableHyperlinks, each &lt;a href="..."&gt;text&lt;/a&gt; becomes a link raising HyperlinkClicked.</summary>
        private TextBlock FooterText(string footer)
        {
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 12, 0, 0) };
            if (!EnableHyperlinks)
            {
                text.Text = footer;
                return text;
            }
            var position = 0;
            foreach (Match match in Regex.Matches(footer, "<a\\s+href=\"[^\"]*\"\\s*>(.*?)</a>", RegexOptions.IgnoreCase))
            {
                text.Inlines.Add(new Run(footer.Substring(position, match.Index - position)));
                var link = new Hyperlink(new Run(match.Groups[1].Value));
                link.Click += (_, _) => HyperlinkClicked?.Invoke(this, new HyperlinkClickedEventArgs());
                text.Inlines.Add(link);
                position = match.Index + match.Length;
            }
            text.Inlines.Add(new Run(footer.Substring(position)));
            return text;
        }

        public void Dispose()
        {
        }
    }
}
