using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using VelbeDor.Models;
using VelbeDor.Services.Uart;

namespace VelbeDor.Views.Setting
{
    /// <summary>
    /// What the setting dialogs share: the mask over their owner and the port of a receiver locked for them.
    /// </summary>
    public static class DialogHelper
    {
        /// <summary>
        /// Shows <paramref name="dialog"/> centred over <paramref name="owner"/>, which stays dimmed and
        /// disabled until the dialog hides or closes.
        /// </summary>
        public static void ShowWithMask(this Window dialog, Window owner)
        {
            var content = owner.Content as UIElement;
            AdornerLayer layer = content == null ? null : AdornerLayer.GetAdornerLayer(content);
            Mask mask = layer == null ? null : new Mask(content);
            layer?.Add(mask);
            owner.IsEnabled = false;

            EventHandler done = null;
            DependencyPropertyChangedEventHandler hidden = (s, e) => { if (!dialog.IsVisible) done(s, EventArgs.Empty); };
            done = (s, e) =>
            {
                dialog.Closed -= done;
                dialog.IsVisibleChanged -= hidden;
                layer?.Remove(mask);
                owner.IsEnabled = true;
                owner.Activate();
            };
            dialog.Closed += done;
            dialog.IsVisibleChanged += hidden;

            dialog.Owner = owner;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // A dialog shown before keeps its place; centre it again.
            if (dialog.IsLoaded)
            {
                dialog.Left = owner.Left + (owner.ActualWidth - dialog.ActualWidth) / 2;
                dialog.Top = owner.Top + (owner.ActualHeight - dialog.ActualHeight) / 2;
            }
            dialog.Show();
        }

        /// <summary>
        /// Asks the receiver, locked by the caller, for its state about once a second until it reports a
        /// linked glove (true), or <paramref name="seconds"/> pass, the port fails or
        /// <paramref name="token"/> is cancelled (false). Lines of the first second, before the receiver
        /// has acted on the command just sent to it, do not count.
        /// </summary>
        public static Task<bool> WaitForGlove(DeviceModel device, int seconds, CancellationToken token)
        {
            return Task.Run(() =>
            {
                byte[] info = UartProtocol.Frame(UartProtocol.CmdInfo);
                DateTime start = DateTime.Now, poll = start;
                try
                {
                    while ((DateTime.Now - start).TotalSeconds < seconds && !token.IsCancellationRequested)
                    {
                        if (DateTime.Now >= poll)
                        {
                            device.serialPort.Write(info, 0, info.Length);
                            poll = poll.AddSeconds(1);
                        }
                        Dictionary<string, string> report;
                        try
                        {
                            report = UartProtocol.ParseReport(device.serialPort.ReadLine());
                        }
                        catch (TimeoutException)
                        {
                            continue;
                        }
                        if ((DateTime.Now - start).TotalSeconds >= 1 && report != null && report.ContainsKey("link")
                            && UartProtocol.Number(report, "link") >= (int)HandConnectStatus.Unknown
                            && report.TryGetValue("glove", out string glove) && glove != UartProtocol.NoGlove)
                            return true;
                    }
                }
                catch (Exception)
                {
                }
                return false;
            });
        }

        /// <summary>
        /// Hands the port back to the device's reader and asks the receiver for its state, so the reader
        /// catches up with what the dialog read in its place.
        /// </summary>
        public static void Unlock(DeviceModel device)
        {
            device.isLock = false;
            try
            {
                byte[] info = UartProtocol.Frame(UartProtocol.CmdInfo);
                device.serialPort?.Write(info, 0, info.Length);
            }
            catch (Exception)
            {
            }
        }

        private class Mask : Adorner
        {
            public Mask(UIElement element) : base(element)
            {
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)), null, new Rect(RenderSize));
            }
        }
    }
}
