/*
 * Serializable result pairing a session id with a user encryption type and dongle credentials. The
 * four-argument constructor sets every property in order. The parameterless one leaves them all at
 * their type defaults for callers that set properties afterwards.
 */
using System;
using Core.Model;

namespace Core.ClientService.DataContract
{
    [System.Serializable]
    public class UserTypeResult
    {
        public Guid SessionId { get; set; }
        public UserEncryptionType Type { get; set; }
        public string DongleToken { get; set; }
        public string DongleUserPassword { get; set; }

        public UserTypeResult(Guid sessionId, UserEncryptionType type, string dongleToken, string dongleUserPassword)
        {
            SessionId = sessionId;
            Type = type;
            DongleToken = dongleToken;
            DongleUserPassword = dongleUserPassword;
        }

        public UserTypeResult()
        {
        }
    }
}
