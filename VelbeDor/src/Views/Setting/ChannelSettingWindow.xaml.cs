using System.ComponentModel;
using System.Threading;
using System.Windows;
using VelbeDor.Models;

namespace VelbeDor.Views.Setting
{
    /// <summary>
    /// Pairs a receiver with a glove. Created once by the firmware page and shown again for each
    /// pairing, so closing only hides it.
    /// </summary>
    public partial class ChannelSettingWindow : Window
    {
        /// <summary>True from Init until the receiver reports a glove, the time limit passes or the window closes.</summary>
        public bool _isPairing;

        private DeviceModel _device;
        private CancellationTokenSource _pairing;

        public ChannelSettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pairs <paramref name="device"/>, already in pairing mode, on <paramref name="channel"/> (the
        /// glove's channel read over USB; 0 while none was read, and the receiver keeps its own). Shows
        /// Grid_MatchSucceed once the receiver reports a glove, Grid_MatchFailed after 30 s.
        /// </summary>
        public async void Init(DeviceModel device, short channel)
        {
            _device = device;
            device.isLock = true;
            if (channel > 0)
                device.Pc2Mcu_SetChannel(channel);
            _isPairing = true;
            var pairing = _pairing = new CancellationTokenSource();
            bool paired = await DialogHelper.WaitForGlove(device, 30, pairing.Token);
            if (pairing.IsCancellationRequested)
                return;
            _isPairing = false;
            (paired ? Grid_MatchSucceed : Grid_MatchFailed).Visibility = Visibility.Visible;
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>Ends the pairing and gives the receiver back to its reader.</summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
            _pairing?.Cancel();
            _isPairing = false;
            if (_device != null)
                DialogHelper.Unlock(_device);
        }
    }
}
