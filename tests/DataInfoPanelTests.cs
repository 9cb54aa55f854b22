using MostreamHD;
using UnityEngine;
using UnityEngine.UI;
using VelbeDor.Services;
using VelbeDor.Setting;
using Xunit;

namespace VelbeDor.Tests
{
    /// <summary>The panel reads shared state (language, calibration status), so these run alone.</summary>
    [CollectionDefinition("Engine part", DisableParallelization = true)]
    public class EnginePartCollection
    {
    }

    /// <summary>DataInfoPanel in the example's scene, opened by the panel stack, run by the frame loop.</summary>
    [Collection("Engine part")]
    public class DataInfoPanelTests
    {
        private readonly Scene _scene = new Scene();
        private readonly CalibrationManager _cm = SingleTon<CalibrationManager>.Instance;

        public DataInfoPanelTests()
        {
            OSCManager.LanguageIndex = "1";
            _cm.SetCalibrationStatus(ECalibrationStatus.NotCalibrated);
        }

        private string Label(string row, int child) => _scene.Cell(row, child).GetComponent<Text>().text;

        private float Bar(string row, int child) => _scene.Cell(row, child).GetComponent<Slider>().value;

        [Fact]
        public void OpensOnCaptureViewWithBothHands()
        {
            _scene.Left.conindex3 = 10;
            _scene.Right.conindex3 = 20;
            _scene.RunFrames(1);
            Assert.False(_scene.DataInfoPage.activeSelf);
            Assert.Equal("10°", Label("DataIndexL", 1));
            Assert.Equal("20°", Label("DataIndexR", 1));
        }

        [Fact]
        public void DataViewOpensOnlyWhenCalibrated()
        {
            _scene.RunFrames(1);
            _cm.SetCalibrationStatus(ECalibrationStatus.Ready);
            _scene.BtnDataPage.onClick.Invoke();
            Assert.False(_scene.DataInfoPage.activeSelf);

            _cm.SetCalibrationStatus(ECalibrationStatus.Calibrated);
            _scene.BtnDataPage.onClick.Invoke();
            Assert.True(_scene.DataInfoPage.activeSelf);
            Assert.Equal(Color.gray, _scene.BtnCapturePage.colors.normalColor);
            Assert.Equal(Color.white, _scene.BtnDataPage.colors.normalColor);

            _scene.BtnCapturePage.onClick.Invoke();
            Assert.False(_scene.DataInfoPage.activeSelf);
            Assert.Equal(Color.white, _scene.BtnCapturePage.colors.normalColor);
            Assert.Equal(Color.gray, _scene.BtnDataPage.colors.normalColor);
        }

        [Fact]
        public void AnglesShowAsWholeDegreesAndSliderFills()
        {
            _scene.Left.conthumb3 = -3.7f;
            _scene.Left.conthumb11 = 80;
            _scene.Left.conthumb22 = -12;
            _scene.Right.conthumb3 = 95;
            _scene.Right.conmiddle11 = -15;
            _scene.RunFrames(1);
            Assert.Equal("-3°", Label("DataThumbL", 1));
            Assert.Equal(3.7f, Bar("DataThumbL", 0));
            Assert.Equal(20, Bar("DataThumbL", 10));
            Assert.Equal(new[] { 12f, 0f }, new[] { Bar("DataThumbL", 6), Bar("DataThumbL", 7) });
            Assert.Equal("95°", Label("DataThumbR", 1));
            Assert.Equal(80, Bar("DataThumbR", 0));
            // The right hand fills the other slider of each spread pair than the left.
            Assert.Equal(new[] { 0f, 15f }, new[] { Bar("DataMiddleR", 6), Bar("DataMiddleR", 7) });
        }

        [Theory]
        [InlineData("0", "捕捉", "左手", "拇指")]
        [InlineData("1", "Hand", "Left Hand", "Thumb")]
        [InlineData("2", "トラッキング", "左手", "親指")]
        public void LabelsFollowLanguage(string language, string capture, string leftHand, string thumb)
        {
            _scene.RunFrames(1);
            OSCManager.LanguageIndex = language;
            _scene.RunFrames(1);
            Assert.Equal(capture, _scene.BtnCapturePage.GetComponentInChildren<Text>().text);
            Assert.Equal(leftHand, _scene.DataInfoPage.transform.Find("EquipBar").GetChild(1).GetComponent<Text>().text);
            Assert.Equal(thumb, _scene.DataInfoPage.transform.Find("HeaderBar").GetComponentsInChildren<Text>(true)[5].text);
        }

        [Fact]
        public void HandControllersFetchedAgainAboutOnceASecond()
        {
            var other = new Scene();
            other.Left.conindex3 = 42;
            _scene.RunFrames(1);
            _scene.Root.transform.GetComponent<HandView>().HandObjs = other.Root.transform.GetComponent<HandView>().HandObjs;
            _scene.RunFrames(30);
            Assert.Equal("0°", Label("DataIndexL", 1));
            _scene.RunFrames(32);
            Assert.Equal("42°", Label("DataIndexL", 1));
        }

        [Fact]
        public void ClosingRemovesClickHandlers()
        {
            _scene.RunFrames(1);
            _cm.SetCalibrationStatus(ECalibrationStatus.Calibrated);
            _scene.Stack.Pop();
            _scene.BtnDataPage.onClick.Invoke();
            Assert.False(_scene.DataInfoPage.activeSelf);
        }
    }
}
