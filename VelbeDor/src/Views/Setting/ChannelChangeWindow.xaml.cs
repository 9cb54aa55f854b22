using System.ComponentModel;
using System.Threading;
using System.Windows;
using VelbeDor.Models;

namespace VelbeDor.Views.Setting
{
    /// <summary>
    /// Shown while a receiver changes its channel. The firmware page keeps one and shows it again for
    /// each change, so closing only hides it.
    /// </summary>
    public partial class ChannelChangeWindow : Window
    {
        private DeviceModel _device;

        public ChannelChangeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows over <paramref name="owner"/> until <paramref name="device"/>, locked by the caller after
        /// the change, reports its glove again or 10 s pass.
        /// </summary>
        public async void ShowWithMask(Window owner, DeviceModel device)
        {
            _device = device;
            DialogHelper.ShowWithMask(this, owner);
            await DialogHelper.WaitForGlove(device, 10, CancellationToken.None);
            if (IsVisible)
                Close();
        }

        /// <summary>Gives the receiver back to its reader.</summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
            DialogHelper.Unlock(_device);
        }
    }
}
