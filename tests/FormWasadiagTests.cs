/*
 * Exercises formWasadiag through its controls, found by name, the way a user would. xUnit builds a
 * new instance for each test, so each test gets its own shown form and its own empty temporary
 * device file, and Dispose removes both and clears WASAPI_DEVICE. RunTest is the shared driver: it
 * points WASAPI_DEVICE at a file or at nothing, clicks Test, waits until the button is enabled
 * again, then returns the log's texts. The theory writes device files whose format lists decide
 * each grid cell and the closing verdict.
 */
namespace Valvinex.Tests {
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    public class FormWasadiagTests : IDisposable {
        // Every format of the grid, as "rate/bits".
        static readonly string[] Formats = (from Rate in new[] { 44100, 48000, 88200, 96000, 176400, 192000, 352800, 384000 }
                                            from Bits in new[] { 16, 24, 32 }
                                            select Rate + "/" + Bits).ToArray();

        readonly formWasadiag Form = new formWasadiag();
        /// <summary>
        /// GetTempFileName creates the file empty, so it exists even in tests that never write it
        /// and Dispose can always delete it.
        /// </summary>
        readonly string DeviceFile = Path.GetTempFileName();

        public FormWasadiagTests() {
            Form.Show();
            // Pumps pending messages so the form finishes showing before any test reads its
            // controls.
            Application.DoEvents();
        }

        public void Dispose() {
            Form.Dispose();
            File.Delete(DeviceFile);
            Environment.SetEnvironmentVariable("WASAPI_DEVICE", null);
        }

        Control Find(string Name) {
            // Controls[Name] searches only the form's direct children and gives null for an
            // unknown name.
            return Form.Controls[Name];
        }

        string[] LogLines() {
            return ((ListView)Find("listLog")).Items.Cast<ListViewItem>().Select(Item => Item.Text).ToArray();
        }

        /// <summary>
        /// Clicks Test with the device file WASAPI_DEVICE names, or none, and lets the timers
        /// run until Test is enabled again.
        /// </summary>
        string[] RunTest(string DeviceName) {
            // Passing null removes the variable, so no device file is found.
            Environment.SetEnvironmentVariable("WASAPI_DEVICE", DeviceName);
            ((Button)Find("btnTest")).PerformClick();
            // The loop pumps messages because the form's work runs on this UI thread; the 10 ms
            // sleep keeps it from spinning, and the 30 second limit ends a hung run, which the
            // assert below then reports.
            DateTime Limit = DateTime.Now.AddSeconds(30);
            while (!Find("btnTest").Enabled && DateTime.Now < Limit) {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(Find("btnTest").Enabled);
            return LogLines();
        }

        [Fact]
        public void Start_OpensWindowWithIconAndConfiguredSkin() {
            Assert.Equal("Wasapi diagnostic", Form.Text);
            Assert.NotNull(Form.Icon);
            // Colours are compared by ToArgb because Color equality also weighs whether a colour
            // is named.
            Assert.Equal(ColorTranslator.FromHtml("#102030").ToArgb(), Find("BorderLeft").BackColor.ToArgb());
            Assert.Equal(ColorTranslator.FromHtml("#405060").ToArgb(), Find("BorderBottom").BackColor.ToArgb());
        }

        [Theory]
        // 384000 rejected at all three depths is cleared, so the card stays perfect.
        [InlineData("", "384000/16 384000/24 384000/32", "This sound card is perfect for audiophile use.")]
        [InlineData("192000/32", "48000/24", "This sound card is suitable for audiophile use with minor restrictions.")]
        [InlineData("", "96000/16", "This sound card is suitable for audiophile use, with significant restrictions.")]
        [InlineData("44100/16", "", "This sound card is not suitable for an audiophile use.")]
        public void Test_LogsDeviceFormatsAndVerdict(string NotAligned, string Unsupported, string Verdict) {
            // Every grid format named in neither list is supported; for the second row that leaves
            // 22 of the 24. Splitting an empty list yields one empty string, which matches no
            // format.
            string[] Supported = Formats.Where(Format => !(NotAligned + " " + Unsupported).Split(' ').Contains(Format)).ToArray();
            File.WriteAllLines(DeviceFile, new[] {
                "Description=Test DAC", "Driver=Test driver", "Enumerator=USB", "EventMode=1", "FormFactor=5",
                "Format=48000 24 2", "Supported=" + string.Join(" ", Supported), "NotAligned=" + NotAligned });

            string[] Log = RunTest(DeviceFile);

            Assert.Contains("Playback device description: Test DAC", Log);
            Assert.Contains("Driver description: Test driver", Log);
            Assert.Contains("Form factor: Headset", Log);
            Assert.Contains("Supports event mode: TRUE", Log);
            Assert.Contains("Current format: 24bit, 48000Hz, 2 channels", Log);
            Assert.Contains(Log, Line => Line.StartsWith("Operating system: Windows "));
            Assert.Contains(Log, Line => Line.StartsWith("Installed memory: ") && Line.EndsWith("GB"));
            // 24 is 8 rates times 3 depths, one result line per format.
            Assert.Equal(24, Log.Count(Line => Line.Contains("bit: ")));
            // Each format has its log line and its grid cell: green, yellow when not aligned, red.
            foreach (string Format in Formats) {
                string[] RateBits = Format.Split('/');
                // PadLeft(6) right-aligns the rate, so 44100/16 expects " 44100 16bit: SUCCESS".
                string Line = RateBits[0].PadLeft(6) + " " + RateBits[1] + "bit: SUCCESS";
                Color Cell = Color.FromArgb(0, 224, 62);
                // The not-aligned list is checked first, so a format named in both lists would
                // expect yellow.
                if (NotAligned.Split(' ').Contains(Format)) {
                    Line = Line.Replace("SUCCESS", "Buffer size need alignment (playable with quality reduction)");
                    Cell = Color.FromArgb(235, 178, 21);
                } else if (Unsupported.Split(' ').Contains(Format)) {
                    Line = Line.Replace("SUCCESS", "Unsupported format");
                    Cell = Color.FromArgb(242, 56, 56);
                }
                Assert.Contains(Line, Log);
                // Label names hold the rate in kHz by integer division, so 44100/16 is label4416
                // and 176400/24 is label17624.
                Assert.Equal(Cell.ToArgb(), Find("label" + int.Parse(RateBits[0]) / 1000 + RateBits[1]).BackColor.ToArgb());
            }
            Assert.Equal(Verdict, Log.Last());
            Assert.Equal("Test DAC", Find("txtInfo").Text);
            Assert.True(Find("btnToClipboard").Enabled);
        }

        [Fact]
        public void Test_WithoutDevice_LogsErrorAndEnablesButtons() {
            string[] Log = RunTest(null);

            Assert.Equal("No audio output device is installed.", Log[0]);
            // 0x80070490 is the code Wasapi returns when it finds no device file.
            Assert.Equal("Error: 0x80070490", Log.Last());
            Assert.True(Find("btnToClipboard").Enabled);
        }

        [Fact]
        public void CopyResult_PutsLogOnClipboardInCrlfLines() {
            string[] Log = RunTest(null);

            ((Button)Find("btnToClipboard")).PerformClick();

            // The clipboard text must open with a CRLF, then carry each log line followed by its
            // own CRLF.
            Assert.Equal("\r\n" + string.Concat(Log.Select(Line => Line + "\r\n")), Clipboard.GetText());
        }

        [Fact]
        public void Close_ClosesWindow() {
            ((Button)Find("buttonClose")).PerformClick();

            Assert.True(Form.IsDisposed);
        }
    }
}
