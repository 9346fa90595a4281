/*
 * Request parameter pairing the inherited MessageId with an integer Index; ToString prints both,
 * as in "MessageId:<guid>, Index:2".
 */
using System;
using Core.Model;

namespace Core.ClientService.DataContract
{
    [System.Serializable]
    public class TranslateFileParam : MessageParam
    {
        public int Index { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}, Index:{2}", "MessageId", MessageId, Index);
        }
    }
}
