using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using VelbeDor.Interfaces;
using VelbeDor.Models;
using VelbeDor.Services;
using VelbeDor.Setting;
using VelbeDor.Views.Setting;

namespace VelbeDor.Views.Controller
{
    /// <summary>
    /// ControllerWindow's constructor and fields: the settings window with its six pages.
    /// </summary>
    public partial class ControllerWindow : Window
    {
        private readonly CalibrationManager _CalibrationManager;
        private readonly IDeviceManager _DeviceManager;
        private List<DeviceModel> _deviceModels;
        private readonly ILogger _logger = NullLogger<ControllerWindow>.Instance;

        // VR offsets as the boxes show them, in Custom slot order: right X/Y/Z position, X/Y/Z
        // degrees, then the same for the left hand.
        private readonly List<float> VivePlan = new List<float> { 0.00f, 0.03f, 0.05f, 0f, 0f, 0f, 0.00f, 0.03f, 0.05f, 0f, 0f, 0f };
        private readonly List<float> TundraPlan = new List<float> { 0.00f, 0.02f, 0.04f, 0f, 0f, 0f, 0.00f, 0.02f, 0.04f, 0f, 0f, 0f };
        private readonly List<float> QuestPlan = new List<float> { 0.00f, 0.00f, 0.08f, 0f, 0f, 0f, 0.00f, 0.00f, 0.08f, 0f, 0f, 0f };
        private readonly List<float> UTKPlan = new List<float> { 0.00f, 0.02f, 0.03f, 0f, 0f, 0f, 0.00f, 0.02f, 0.03f, 0f, 0f, 0f };
        private readonly List<float> Custom = new List<float>(new float[12]);

        // What Save posts to the driver: Z position and Y rotation with the driver's sign.
        private float Right_x_offset_position, Right_y_offset_position, Right_z_offset_position;
        private float Right_x_offset_degrees, Right_y_offset_degrees, Right_z_offset_degrees;
        private float Left_x_offset_position, Left_y_offset_position, Left_z_offset_position;
        private float Left_x_offset_degrees, Left_y_offset_degrees, Left_z_offset_degrees;

        private readonly ImageSource JoyActiveImg = LoadIcon("joystick-active.png"), JoyDefaultImg = LoadIcon("joystick-default.png");
        private readonly ImageSource ABtnActiveImg = LoadIcon("a-button-active.png"), ABtnDefaultImg = LoadIcon("a-button-default.png");
        private readonly ImageSource BBtnActiveImg = LoadIcon("b-button-active.png"), BBtnDefaultImg = LoadIcon("b-button-default.png");
        private readonly ImageSource BtnActiveImg = LoadIcon("button-active.png"), BtnDefaultImg = LoadIcon("button-default.png");
        private readonly Brush ActiveColor = new SolidColorBrush(Color.FromRgb(0x24, 0xCD, 0x81));
        private readonly Brush DefaultColor = new SolidColorBrush(Color.FromRgb(0x6F, 0x6F, 0x6F));

        private bool _isInitializing;
        // True until VRSetting_Show has loaded the saved plan, so no selection made before it saves.
        private bool _isPlanSelectionInitializing = true;
        private bool _isLeftChannelProgrammaticallyChanged;
        private bool _isRightChannelProgrammaticallyChanged;

        private DateTime _lastVersionCheck;
        private System.Threading.Timer _Timer;
        private readonly System.Threading.Timer _GloveDataTimer;
        private Version targetVersion_Receiver, targetVersion_Left, targetVersion_Right;
        private Dictionary<string, SerialPort> GlovePort;
        private string Glove_Port_Name_L, Glove_Port_Name_R;
        private short Glove_Channel_L, Glove_Channel_R;

        private FirmwareUpdateSubWindow _FirmwareUpdateSubWindow;
        private ChannelSettingWindow _ChannelSettingWindow;
        private ChannelChangeWindow _ChannelChangeWindow;
        private HandSettingWindow _HandSettingWindow;
        private readonly Window _aboutUs;

        /// <summary>The app's three language dictionaries, as merged by App.</summary>
        private readonly List<ResourceDictionary> DictionaryList;
        private TextBox Current, CurrentBox;

        public ControllerWindow(CalibrationManager calibrationManager, IDeviceManager deviceManager)
        {
            InitializeComponent();
            // Set after InitializeComponent: the handlers the markup raises while loading find no
            // manager and so change no saved value.
            _CalibrationManager = calibrationManager;
            _DeviceManager = deviceManager;
            DictionaryList = Application.Current.Resources.MergedDictionaries
                .Where(d => d.Source != null && d.Source.OriginalString.StartsWith("/Languages/")).ToList();
            _aboutUs = new AboutWindow();
            FirmwareSetting_Constructor();

            _isInitializing = true;
            InitSettingValues();
            _isInitializing = false;
            foreach (var slider in new[] { SliderArrange_LTP, SliderArrange_LTrg, SliderArrange_LGrp, SliderArrange_RTP, SliderArrange_RTrg, SliderArrange_RGrp })
            {
                slider.StartValueChanged += OnStartValueChanged;
                slider.EndValueChanged += OnEndValueChanged;
            }
            MouseDown += Input_LostFocus;
            Loaded += async (s, e) =>
            {
                VRSetting_Show();
                GeneralSetting_Load();
                InPage = true;
                await GeneralSetting_ShowAsync();
            };
            _GloveDataTimer = new System.Threading.Timer(StartGloveDataGet, null, 0, 16);
        }

        /// <summary>
        /// Shows the saved general settings. Runs before InPage is set, so the selection handlers
        /// save nothing; an output saved as on is checked, which checks its address and starts it.
        /// </summary>
        private void GeneralSetting_Load()
        {
            int.TryParse(OSCManager.LanguageIndex, out int language);
            LanguageSelection.SelectedIndex = language;
            SteamSelection.SelectedIndex = ConfigurationManager.AppSettings["IsSteamOpen"] == "false" ? 1 : 0;
            StreamSelection.SelectedIndex = ConfigurationManager.AppSettings["Controller_Priority"] == "true" ? 1 : 0;
            VMC_IP.Text = ConfigurationManager.AppSettings["VMC_IP"];
            VMC_Port.Text = ConfigurationManager.AppSettings["VMC_Port"];
            OSC_IP.Text = ConfigurationManager.AppSettings["OSC_IP"];
            OSC_Port.Text = ConfigurationManager.AppSettings["OSC_Port"];
            VMC_Check.IsChecked = ConfigurationManager.AppSettings["VMC_Enable"] == "true";
            OSC_Check.IsChecked = ConfigurationManager.AppSettings["OSC_Enable"] == "true";
        }

        private static ImageSource LoadIcon(string name)
        {
            return new BitmapImage(new Uri("pack://application:,,,/Icons/" + name));
        }

        /// <summary>
        /// Shows a plan in the twelve boxes and the offset fields. The plan holds the boxes' values,
        /// so the sign flips Save applies to Z position and Y rotation are undone here.
        /// </summary>
        private void SetCurrentProgramme(List<float> plan)
        {
            Right_x_offset_position = plan[0];
            Right_y_offset_position = plan[1];
            Right_z_offset_position = -plan[2];
            Right_x_offset_degrees = plan[3];
            Right_y_offset_degrees = -plan[4];
            Right_z_offset_degrees = plan[5];
            Left_x_offset_position = plan[6];
            Left_y_offset_position = plan[7];
            Left_z_offset_position = -plan[8];
            Left_x_offset_degrees = plan[9];
            Left_y_offset_degrees = -plan[10];
            Left_z_offset_degrees = plan[11];
            var boxes = new[] { RXPos, RYPos, RZPos, RXDeg, RYDeg, RZDeg, LXPos, LYPos, LZPos, LXDeg, LYDeg, LZDeg };
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Text = plan[i].ToString("F2", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Closing hides, so HandSettingWindow can show this window again.</summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Pasted text passes only when it is all digits, as NumberValidationTextBox lets typed text.
        /// </summary>
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            string text = e.DataObject.GetData(DataFormats.UnicodeText) as string;
            if (string.IsNullOrEmpty(text) || !text.All(char.IsDigit))
            {
                e.CancelCommand();
            }
        }
    }
}
