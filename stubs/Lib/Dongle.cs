// Device stand-in for the USB licence dongle: no dongle is attached to this machine, so it always
// refuses. It stays a licence check.
using System;

namespace Lib.Base
{
    public static class Dongle
    {
        public static byte[] EncryptionData(string userPassword, string token)
        {
            throw new InvalidOperationException("No licence dongle is attached.");
        }
    }
}
