// Stand-in for Windows' audio session API (WASAPI) and the sound card behind it, which these
// machines lack. The playback device is a file of Key=Value lines named by the environment
// variable WASAPI_DEVICE (see speakers.ini); without that file there is no playback device.
namespace Valvinex {
    using System;
    using System.Collections.Generic;
    using System.IO;

    public static class Wasapi {
        const uint STATUS_SUCCESS = 0;
        const uint AUDCLNT_E_BUFFER_SIZE_NOT_ALIGNED = 0x88890019;
        const uint AUDCLNT_E_UNSUPPORTED_FORMAT = 0x88890008;
        const uint E_NOTFOUND = 0x80070490;

        /// <summary>
        /// Reads the device file, or returns null when WASAPI_DEVICE is unset or names no file.
        /// </summary>
        private static Dictionary<string, string> ReadDevice() {
            string FileName = Environment.GetEnvironmentVariable("WASAPI_DEVICE");
            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName)) {
                return null;
            }
            Dictionary<string, string> Device = new Dictionary<string, string>();
            foreach (string Line in File.ReadAllLines(FileName)) {
                int i = Line.IndexOf('=');
                if (i > 0) {
                    Device[Line.Substring(0, i).Trim()] = Line.Substring(i + 1).Trim();
                }
            }
            return Device;
        }

        private static string Value(Dictionary<string, string> Device, string Key) {
            string s;
            if (Device != null && Device.TryGetValue(Key, out s)) {
                return s;
            }
            return string.Empty;
        }

        private static int Number(string s) {
            int n;
            int.TryParse(s, out n);
            return n;
        }

        public static uint GetDeviceInfo(out string DeviceDescription, out string DriverDescription, out string Enumerator) {
            Dictionary<string, string> Device = ReadDevice();
            DeviceDescription = Value(Device, "Description");
            DriverDescription = Value(Device, "Driver");
            Enumerator = Value(Device, "Enumerator");
            return Device == null ? E_NOTFOUND : STATUS_SUCCESS;
        }

        public static uint GetCapability(out int IsEventModeSupported, out int FormFactor) {
            Dictionary<string, string> Device = ReadDevice();
            IsEventModeSupported = Number(Value(Device, "EventMode"));
            FormFactor = Number(Value(Device, "FormFactor"));
            return Device == null ? E_NOTFOUND : STATUS_SUCCESS;
        }

        /// <summary>
        /// The shared-mode mix format, from the key Format as "rate bits channels".
        /// </summary>
        public static uint GetCurrentFormat(out int SamplesPerSec, out int BitsPerSample, out int Channels) {
            Dictionary<string, string> Device = ReadDevice();
            string[] Format = (Value(Device, "Format") + "  ").Split(' ');
            SamplesPerSec = Number(Format[0]);
            BitsPerSample = Number(Format[1]);
            Channels = Number(Format[2]);
            return Device == null ? E_NOTFOUND : STATUS_SUCCESS;
        }

        /// <summary>
        /// Answers whether the card plays the format in exclusive mode, from the lists of
        /// "rate/bits" entries under the keys Supported and NotAligned.
        /// </summary>
        public static uint CheckSoundCardFormat(int SamplingFrequency, int Bitdepth) {
            Dictionary<string, string> Device = ReadDevice();
            if (Device == null) {
                return E_NOTFOUND;
            }
            string Format = SamplingFrequency.ToString() + '/' + Bitdepth.ToString();
            if (Array.IndexOf(Value(Device, "Supported").Split(' '), Format) >= 0) {
                return STATUS_SUCCESS;
            }
            if (Array.IndexOf(Value(Device, "NotAligned").Split(' '), Format) >= 0) {
                return AUDCLNT_E_BUFFER_SIZE_NOT_ALIGNED;
            }
            return AUDCLNT_E_UNSUPPORTED_FORMAT;
        }
    }
}
