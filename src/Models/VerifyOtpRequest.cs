/*
 * Carries an OTP together with the device and app details sent with it. PhoneNumber, DeviceName,
 * AppVersion and Email may be null. When unset, Otp, DeviceType and AppType stay empty strings and
 * DeviceId stays Guid.Empty.
 */
using System;
using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class VerifyOtpRequest
    {
        [DataMember(Order = 1)]
        public string? PhoneNumber { get; set; }

        [DataMember(Order = 2)]
        public string Otp { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public Guid DeviceId { get; set; }

        [DataMember(Order = 4)]
        public string? DeviceName { get; set; }

        [DataMember(Order = 5)]
        public string DeviceType { get; set; } = string.Empty;

        [DataMember(Order = 6)]
        public string? AppVersion { get; set; }

        [DataMember(Order = 7)]
        public string AppType { get; set; } = string.Empty;

        [DataMember(Order = 8)]
        public string? Email { get; set; }
    }
}
