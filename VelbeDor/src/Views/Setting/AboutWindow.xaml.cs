using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace VelbeDor.Views.Setting
{
    /// <summary>
    /// The app's name and version. The general settings page shows the same instance on every click,
    /// so closing only hides it.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            AssemblyName app = typeof(AboutWindow).Assembly.GetName();
            Title = Text_AppName.Text = app.Name;
            Text_Version.Text = $"V{app.Version.ToString(3)}";
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
