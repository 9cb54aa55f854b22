using System.Linq;
using VelbeDor.Services.Uart;
using Xunit;

namespace VelbeDor.Tests
{
    public class FirmwareFramesTests
    {
        private static byte[] Joined(byte[] frame) =>
            Enumerable.Range(0, (frame.Length - 5) / 2).Select(i => (byte)(frame[4 + 2 * i] << 4 | frame[5 + 2 * i])).ToArray();

        [Fact]
        public void FirmwareFrames_CarryLengthImageAndSumInValidFrames()
        {
            byte[] image = Enumerable.Range(0, 130).Select(i => (byte)(255 - i)).ToArray();

            var frames = UartProtocol.FirmwareFrames(image, 1);

            Assert.Equal(new byte[] { 0x09, 0x0A, 0x0A, 0x0A, 0x0B }, frames.Select(f => f[2]));
            Assert.All(frames, f =>
            {
                Assert.Equal(new byte[] { 0x44, 0x59 }, f.Take(2));
                Assert.Equal(1, f[3]);
                Assert.Equal(0xFF, f[^1]);
                Assert.DoesNotContain((byte)0xFF, f.Take(f.Length - 1));
            });
            Assert.Equal(new byte[] { 0, 0, 0, 130 }, Joined(frames[0]));
            Assert.Equal(image, frames.Skip(1).Take(3).SelectMany(Joined));
            int sum = image.Sum(b => b);
            Assert.Equal(new byte[] { 0, 0, (byte)(sum >> 8), (byte)sum }, Joined(frames[4]));
        }
    }
}
